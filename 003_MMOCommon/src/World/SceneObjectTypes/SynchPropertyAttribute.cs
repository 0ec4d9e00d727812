using System;

namespace MMO.Common.World.SceneObjectTypes
{
    /// <summary>
    /// Marks a public field of a scene object as synced between server and client.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SynchPropertyAttribute : Attribute
    {
    }
}
