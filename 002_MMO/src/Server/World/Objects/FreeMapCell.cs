/*
 * Scene object type with no fields or behaviour beyond what SceneObjectWrapper provides.
 */
namespace MMO.Server.World.Objects
{
    using System;
    using UnityEngine;
    using MMO.Client.Unity;
    using MMO.Client.Unity.Items;
    using MMO.Client.Unity.World.Objects;
    using MMO.Common.World;

    using Random = UnityEngine.Random;

    public class FreeMapCell : SceneObjectWrapper
    {

    }
}
