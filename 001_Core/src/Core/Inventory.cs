/*
 * Declares an Inventory class in Core; it has no members.
 */
using UnityEngine;

namespace Core
{
	public class Inventory
	{
	}
}
