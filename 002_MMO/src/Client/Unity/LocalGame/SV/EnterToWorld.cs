/*
 * Local-server handler for entering the world that answers with a fixed spawn, world bounds and
 * equipment, then pushes the events that populate the client. It sends an avatar subscription,
 * then the local avatar's properties, then one weapon-type item per bonus generator in the loaded
 * Unity scene that picks a bonus, and finally a property change on avatar item 0. Every event goes
 * through the peer's SendEvent2Client, and bonus items are also registered with the peer.
 */
using MMO.Client.Unity;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using MMO.Server.World.Objects;
using System;
using System.Collections.Generic;

namespace MMO.Client.Unity.LocalGame.SV
{
    public class EnterToWorld : MMO.Common.Operations.EnterToWorld
    {
        internal PeerLocalServer SvPeer
        {
            get;
            set;        
        }

        public EnterToWorld(PeerLocalServer peer)
        {
            SvPeer = peer;
        }

        public override IOperationHandler CreateHandler()
        {
            return new Handler(SvPeer);
        }

        public class Handler : SvBaseOperationHandler<Request, Response, PeerLocalServer>
        {
            internal Handler(PeerLocalServer peer):
                base(peer)
            {

            }

            public override EOpRet OnStart()
            {
                // Fixed id of the local player's item; the properties event below uses the same
                // id.
                Response.m_itemId = 31;

                Response.m_fPositionX = 123.8056f;
                Response.m_fPositionY = 33.6f;
                Response.m_fPositionZ = 240.2679f;
                Response.m_strWorldName = "local";
                
                // Corners lie at ±100000 on every axis, and tiles are 20 units on each side.
                Response.m_fBottomRightX = -100000f;
                Response.m_fBottomRightY = 100000f;
                Response.m_fBottomRightZ = -100000f;
                Response.m_fTopLeftX = 100000f;
                Response.m_fTopLeftY = -100000f;
                Response.m_fTopLeftZ = 100000f;
                Response.m_fTileDimensionsX = 20f;
                Response.m_fTileDimensionsY = 20f;
                Response.m_fTileDimensionsZ = 20f;

                Response.m_equip = new Dictionary<int, ItemEquipmentSlotInfo>();
                // Slot 0 gets weapon 57 with 30 loaded and 180 stored bullets and all upgrades at
                // 0.
                var eq = new ItemEquipmentSlotInfo()
                {
                    m_count = 1,
                    m_itemInstanceId = 1000,
                    m_params = new ItemEquipmentWeaponParams()
                    {
                        m_armoredBullets = 30,
                        m_storageBullets = 180
                    },
                    m_upgrades = new ItemEquipmentSlotUpgrades()
                    {
                        m_ammo = 0,
                        m_damage = 0,
                        m_fireRate = 0,
                        m_range = 0,
                        m_reload = 0
                    },
                    m_weaponId = 57
                };
                Response.m_equip.Add(0, eq);
                // The client indexes weapons by slot position and fires slots 0 and 7 (super weapon).
                for (int slot = 1; slot < 7; ++slot)
                    Response.m_equip.Add(slot, new ItemEquipmentSlotInfo());
                // Slot 7 gets weapon 14 with 3 loaded and 12 stored bullets; slots 1 to 6 get
                // default infos, so the dictionary holds keys 0 to 7.
                Response.m_equip.Add(7, new ItemEquipmentSlotInfo() { m_count = 1, m_itemInstanceId = 1001, m_weaponId = 14,
                    m_params = new ItemEquipmentWeaponParams() { m_armoredBullets = 3, m_storageBullets = 12 }, m_upgrades = new ItemEquipmentSlotUpgrades() });

                //
                // Subscribe items
                //

                ItemSubscribed playerEvt = new ItemSubscribed();

                // This subscription uses item id 0, not the m_itemId of 31 returned in the
                // response.
                playerEvt.m_interestAreaId = 0;
                playerEvt.m_itemId = 0;
                playerEvt.m_itemType = (byte)EItemType.Avatar;
                playerEvt.m_positionX = 0;
                playerEvt.m_positionY = 0;
                playerEvt.m_positionZ = 0;
                playerEvt.m_rotation = 0;
                playerEvt.m_propertiesRevision = -1;
                playerEvt.m_avatarsItemId = 1;

                playerEvt.m_replication = new ItemReplicationSnapshot();
                playerEvt.m_replication.m_state = (byte)EItemStates.Idle;

                Peer.SendEvent2Client(playerEvt);

                //
                // Set selfie properties
                //

                var props = new ItemProperties();
                // Properties target the response item id 31 with revision 0, and each stat is
                // paired with a ".max" entry.
                props.m_itemId = Response.m_itemId;
                props.m_itemType = (byte)EItemType.Avatar;
                props.m_revisionId = 0;
                props.m_properties = new ItemCustomProperties();
                props.m_properties.SetInt("vehicleId", 0);
                props.m_properties.SetInt("parId", -1);
                props.m_properties.SetInt("hatId", -1);

                props.m_properties.SetInt("hp", 400);
                props.m_properties.SetInt("hp.max", 400);

                props.m_properties.SetInt("move_speed", 10);
                props.m_properties.SetInt("move_speed.max", 100);

                props.m_properties.SetInt("damage_mult", 1000);
                props.m_properties.SetInt("damage_mult.max", 1000);

                props.m_properties.SetInt("damage", 1000);
                props.m_properties.SetInt("damage.max", 1000);

                props.m_properties.SetInt("attack_cd", 10000);
                props.m_properties.SetInt("attack_cd.max", 10000);

                props.m_properties.SetInt("arm_h", 0);
                props.m_properties.SetInt("arm_h.max", 0);

                props.m_properties.SetInt("arm_b", 0);
                props.m_properties.SetInt("arm_b.max", 0);

                Peer.SendEvent2Client(props);

                // spawn bonuses
                var bonusGens = UnityEngine.Object.FindObjectsOfType<BonusGenerator>();
                // Only generators whose GenRandomBonus leaves a non-negative bonusId produce an
                // item.
                foreach(var gen in bonusGens)
                {
                    gen.GenRandomBonus();
                    if (gen.bonusId < 0)
                        continue;

                    // The bonus record supplies the weapon id placed in the replication snapshot
                    // below.
                    var bonus = StaticData.Bonuses.BonusDb.m_bonuses[gen.bonusId];

                    var bst = new ItemSubscribed();

                    bst.m_interestAreaId = 0;
                    bst.m_itemId = Peer.NextItemId;
                    bst.m_itemType = (byte)EItemType.Weapon;
                    bst.m_positionX = gen.Pos.x;
                    bst.m_positionY = gen.Pos.y;
                    bst.m_positionZ = gen.Pos.z;
                    bst.m_rotation = gen.RotEuler.y;
                    bst.m_propertiesRevision = -1;
                    bst.m_avatarsItemId = Peer.NextItemId;

                    bst.m_replication = new ItemReplicationSnapshot();
                    bst.m_replication.m_state = (byte)EItemStates.Idle;
                    bst.m_replication.m_weaponId = bonus.m_recordWeapon.id.Value;

                    // The item is registered on the peer before the client is told about it.
                    Peer.AddSvItem(bst);

                    Peer.SendEvent2Client(bst);
                }


                // Sent after all bonuses; it sets "$weapon_0" to 14 on avatar item 0 and takes a
                // NextItemId value as its revision.
                ItemPropertiesChanged propEvt = new ItemPropertiesChanged();
                propEvt.m_itemId = 0;
                propEvt.m_itemType = (byte)EItemType.Avatar;
                propEvt.m_revisionId = Peer.NextItemId;
                propEvt.m_newValues = new ItemCustomProperties();
                propEvt.m_newValues.SetInt("$weapon_0", 14);

                Peer.SendEvent2Client(propEvt);
                
                return EOpRet.SUCCESS;
            }
        }

        internal static int s_itemId = 0;
    }
}
