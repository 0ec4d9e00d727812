/*
 * Client side of a team flag, with synced team, radius and state, a view transform and a UI
 * anchor. A change to the state field raises onChangeState. Event 0 moves the view to the position
 * sent with the event and passes the avatar named as owner to onAttachToItem.
 */
using System.Collections;

using UnityEngine;
using MMO.Common;
using MMO.Common.Mathv;

using MMO.Common.World.SceneObjectTypes;

namespace MMO.Client.Unity.World.Objects
{
    public class TeamFlag : SceneObjectWrapper
    {
        [SynchProperty]
        public int teamId;
        [SynchProperty]
        public float radius;
        [SynchProperty]
        public int state;

        public Transform m_view;

        public Transform m_uiAnchore;

        public System.Action<Item> onAttachToItem;
        public System.Action onChangeState;

        protected override void OnPropertyChanged(string strName)
        {
            if (strName == "state")
            {
                if (onChangeState != null) onChangeState();
            }
        }

        public override void HandleEvent(int iEventId, Hashtable param)
        {
            if (iEventId == 0) // Коснулись флага
            {
                Vec3 fpos = param[MMO.Common.World.SceneObjectTypes.TeamFlag.Pos] as Vec3;
                // Both keys must be present: fpos is used without a null check, and hostId.Value
                // throws if the owner entry is not an int.
                int? hostId = param[MMO.Common.World.SceneObjectTypes.TeamFlag.Owner] as int?;

                m_view.position = new Vector3(fpos.x, fpos.y, fpos.z);
                Item item = null;
                // A negative owner id, or an avatar that cannot be found, leaves item null, and
                // listeners receive that null.
                if(hostId.Value >= 0) NetGame.Instance.TryGetItem(EItemType.Avatar, hostId.Value, out item);
                if(onAttachToItem != null) onAttachToItem(item);
            }
        }
    }
}
