/*
 * Plain serializable records that Unity's inspector fills in: a name or tag tied to a prefab or a
 * sprite, and id-to-sprite pairs.
 */
using System;
using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// A prefab that Factory.InstanceObject creates by name.
    /// </summary>
    [Serializable]
    public class ObjectInfo
    {
        /// <summary>
        /// Game passes this name to the factory, for example "ForeignPlayer" for another player's
        /// avatar.
        /// </summary>
        public string m_strName;
        public Transform m_prefab;
    }

    [Serializable]
    public struct EmojiInfo
    {
        /// <summary>
        /// Compared with EmojiItemView.m_emoji, the string that a tapped emoji button sends to the
        /// server.
        /// </summary>
        public string m_tag;
        public Sprite m_sprite;
        public bool m_visible2Enamy;
    }

    [Serializable]
    public class BoxInfo
    {
    }

    [Serializable]
    public class GradeInfo
    {
    }

    [Serializable]
    public class CustomItem
    {
        public int id;
        public Sprite sprite;
    }

    [Serializable]
    public class Bundle
    {
        public int id;
        public Sprite sprite;
    }

    [Serializable]
    public class Vehicle
    {
        public int id;
        public Sprite sprite;
    }
}
