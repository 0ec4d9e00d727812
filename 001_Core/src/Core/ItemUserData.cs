/*
 * Stores a Transform reference for an item's Unity object.
 */
using UnityEngine;

using MMO.Common;

namespace Core
{
	public class ItemUserData
	{
		public Transform m_unityObject;
	}
}
