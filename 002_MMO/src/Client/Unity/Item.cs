/*
 * Keeps the client's copy of one server object: its id, type, position, state, visibility and a
 * table of named properties. NetGame applies server updates to it, and each update raises a
 * delegate that views can subscribe to. Where an update changes state, the new value is stored
 * before the delegate is called, so a handler that reads Position, State, IsVisible or Property
 * already sees the change. Typed accessors such as Team, Xp and AttackSpeed read the table through
 * GetInt, which falls back to a default. Subclasses supply the weapon handling and, where they can
 * send, the movement requests.
 */
using System;
using System.Collections;
using MMO.Common;
using MMO.Common.NetData;
using UnityEngine;

namespace MMO.Client.Unity
{
    /// <summary>
    /// Net object as the client sees it (avatar, bullet, weapon lying in the world, energy object).
    /// NetGame applies the server events to it; the views subscribe to its events.
    /// </summary>
    public abstract class Item
    {
        /// <summary>
        /// Keys in the property table that the typed accessors read. AttackSpeed also reads the key
        /// Property_AttackCd + ".max".
        /// </summary>
        private const string Property_Team = "team";
        private const string Property_Xp = "xp";
        private const string Property_AccountId = "accId";
        private const string Property_Ai = "ai";
        private const string Property_AttackCd = "attack_cd";

        /// <summary>
        /// These delegates are public fields, so they stay null until something subscribes. Every
        /// raiser below checks for null before calling one.
        /// </summary>
        public Action<Item, ItemMoved> Moved;
        public Action<Item, Vector3> LookingTo;
        public Action<EItemStates, EItemStates> StateChanged;
        public Action<Item> Teleported;
        public Action<Item, string, object> PropertyChanged;
        // all the properties arrived at once
        public Action<Item> SetProperty;
        public Action<Item, bool> VisibilityChanged;
        public Action<string> OnShowEmoji;
        public Action<ItemSynchPos> onItemSynchPos;
        public Action onJump;

        public int Id
        {
            get;
            private set;
        }

        public EItemType Type
        {
            get;
            private set;
        }

        public NetGame Game
        {
            get;
            private set;
        }

        public virtual bool IsMine
        {
            get;
            set;
        }

        public EItemStates State
        {
            get;
            private set;
        }

        /// <summary>
        /// SetPosition changes this without raising anything. OnMoved, OnTeleported and OnSynchPos
        /// change it before they call their delegates.
        /// </summary>
        public Vector3 Position
        {
            get;
            private set;
        }

        public bool IsVisible
        {
            get;
            private set;
        }

        /// <summary>
        /// Server properties by name; a missing name reads as null.
        /// </summary>
        public Hashtable Property
        {
            get;
            private set;
        }

        /// <summary>
        /// Whatever the scene hangs on the item (its view).
        /// </summary>
        public object UserData
        {
            get;
            set;
        }

        /// <summary>
        /// -1 while the server has not told the team.
        /// </summary>
        public virtual int Team
        {
            get { return GetInt(Property_Team, -1); }
        }

        public int Xp
        {
            get { return GetInt(Property_Xp, 0); }
        }

        public int AccountId
        {
            get { return GetInt(Property_AccountId, -1); }
        }

        /// <summary>
        /// A player played by the server.
        /// </summary>
        public bool IsAiUser
        {
            get { return GetInt(Property_Ai, 0) != 0; }
        }

        /// <summary>
        /// Per 1000: the attack cooldown against its maximum, 1000 while unknown.
        /// </summary>
        public int AttackSpeed
        {
            get
            {
                // A missing, zero or negative maximum gives 1000, which also avoids dividing by
                // zero.
                int max = GetInt(Property_AttackCd + ".max", 0);
                if (max <= 0)
                    return 1000;
                // Integer arithmetic. With max 2000 and attack_cd 500, the result is 500 * 1000 /
                // 2000 = 250. A missing attack_cd reads as max, which gives 1000.
                return GetInt(Property_AttackCd, max) * 1000 / max;
            }
        }

        protected Item(int id, EItemType type, NetGame game)
        {
            Id = id;
            Type = type;
            Game = game;
            Property = new Hashtable();
            // Because the item starts visible, a first SetVisible(true) changes nothing and raises
            // no VisibilityChanged.
            IsVisible = true;
        }

        #region requests (only the own avatar sends them)

        public virtual bool RequestMove(float movePower, float rotatePower, Vector3 pos)
        {
            // The base versions send nothing and report false. A subclass that can send a request
            // overrides them.
            return false;
        }

        public virtual bool RequestLookToPoint(Vector3 vTargetPos)
        {
            return false;
        }

        public virtual bool RequestJump()
        {
            return false;
        }

        #endregion

        #region weapons

        /// <summary>
        /// Every subclass must implement these, but NetGame routes weapon events only to items
        /// stored as avatars.
        /// </summary>
        public abstract void ChangeWeaponInSlot(ItemChangeWeaponInSlot data);

        public abstract void ChangeWeaponState(ItemWeaponChangeState data);

        public abstract void ChangeWeaponBullets(Sv2Cl_WeaponChangeBulletsCount data);

        #endregion

        #region server updates (called by NetGame)

        public void SetPosition(Vector3 pos)
        {
            Position = pos;
        }

        public void OnMoved(ItemMoved data, Vector3 pos)
        {
            Position = pos;
            if (Moved != null)
                Moved(this, data);
        }

        public void OnTeleported(Vector3 pos)
        {
            Position = pos;
            if (Teleported != null)
                Teleported(this);
        }

        public void OnSynchPos(ItemSynchPos data)
        {
            Position = new Vector3(data.m_x, data.m_y, data.m_z);
            if (onItemSynchPos != null)
                onItemSynchPos(data);
        }

        public void OnLookingTo(Vector3 point)
        {
            if (LookingTo != null)
                LookingTo(this, point);
        }

        public void OnJump()
        {
            if (onJump != null)
                onJump();
        }

        public void OnEmoji(string emoji)
        {
            if (OnShowEmoji != null)
                OnShowEmoji(emoji);
        }

        public void SetState(EItemStates state)
        {
            // Raised even when the state does not change. The arguments are the new state first,
            // then the old one.
            EItemStates old = State;
            State = state;
            if (StateChanged != null)
                StateChanged(state, old);
        }

        public void SetVisible(bool bIsVisible)
        {
            // Only a real change is stored and reported.
            if (IsVisible == bIsVisible)
                return;

            IsVisible = bIsVisible;
            if (VisibilityChanged != null)
                VisibilityChanged(this, bIsVisible);
        }

        /// <summary>
        /// The whole set: replaces the table, then SetProperty.
        /// </summary>
        public void SetProperties(Hashtable properties)
        {
            // Keeps the given table itself rather than a copy. NetGame passes a fresh Hashtable
            // for each event.
            Property = properties;
            if (SetProperty != null)
                SetProperty(this);
        }

        /// <summary>
        /// Changed values: each one is stored and then reported by PropertyChanged.
        /// </summary>
        public void ChangeProperties(Hashtable properties)
        {
            foreach (DictionaryEntry e in properties)
            {
                // Entries are stored and reported one at a time, so a handler sees the entries
                // already applied from this batch but not the ones that come later. A key that is
                // not a string is reported as null.
                Property[e.Key] = e.Value;
                if (PropertyChanged != null)
                    PropertyChanged(this, e.Key as string, e.Value);
            }
        }

        #endregion

        private int GetInt(string strName, int defaultValue)
        {
            // The Hashtable indexer gives null for a missing name. The as int? cast also gives
            // null for a value boxed as any other type, such as a long or a byte, so such a value
            // reads as defaultValue.
            var value = Property[strName] as int?;
            return value ?? defaultValue;
        }
    }
}
