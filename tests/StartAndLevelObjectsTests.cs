/*
 * Drives an offline game session end to end and checks the Unity objects built for the local
 * player, foreign avatars, world weapons, energy objects, interactors and the podium. Each test
 * starts a session, feeds server messages through Send and advances the engine with Host.Frame or
 * Host.RunFrames before asserting. Console output is captured for each test instance, so
 * assertions can search it for "[Exception]", "[Error]" or specific messages. Tests that swap
 * shared factory tables or static database rows put the originals back in finally blocks. The
 * tests address the local avatar as item 31 and the added foreign avatar as item 500.
 */
using System;
using System.IO;
using Core;
using LevelObjects;
using MMO.Client.Unity.Items;
using MMO.Common;
using MMO.Common.Mathv;
using MMO.Common.NetData;
using Reseption;
using UnityEngine;
using Utils.Joystick;
using Xunit;

namespace Tests
{
    /// <summary>The start (AppEntry, Game) and the level objects, on the offline session the example runs.</summary>
    public class StartAndLevelObjectsTests : GameTest, IDisposable
    {
        /// <summary>
        /// Receives everything written to Console while the test runs; Log returns the whole buffer
        /// as one string.
        /// </summary>
        private readonly StringWriter m_log = new StringWriter();
        /// <summary>
        /// Read at field initialisation, which runs before the constructor redirects Console, so
        /// this holds the writer that was active before the test and Dispose can put it back.
        /// </summary>
        private readonly TextWriter m_console = Console.Out;

        public StartAndLevelObjectsTests()
        {
            Console.SetOut(m_log);
        }

        /// <summary>
        /// xUnit calls Dispose after each test, so the redirection never outlives the instance that
        /// made it.
        /// </summary>
        public void Dispose()
        {
            Console.SetOut(m_console);
        }

        private string Log { get { return m_log.ToString(); } }

        /// <summary>
        /// Converts a Unity vector to the network Vec3 component by component, for messages that
        /// carry positions.
        /// </summary>
        private static Vec3 V(Vector3 v)
        {
            return new Vec3(v.x, v.y, v.z);
        }

        /// <summary>
        /// One weapon of the given id, with 3 armoured and 9 stored bullets and no upgrades.
        /// </summary>
        private static ItemEquipmentSlotInfo Slot(int weaponId)
        {
            return new ItemEquipmentSlotInfo { m_count = 1, m_weaponId = weaponId, m_params = new ItemEquipmentWeaponParams { m_armoredBullets = 3, m_storageBullets = 9 }, m_upgrades = new ItemEquipmentSlotUpgrades() };
        }

        /// <summary>An enemy avatar (team 1) subscribed at pos, its weapon 57 active, then its properties.</summary>
        private static ForeignPlayer AddForeign(Vector3 pos)
        {
            // Slot 0 is subscribed empty and gets weapon 57 only from the ItemChangeWeaponInSlot
            // message that follows.
            Send(new ItemSubscribed { m_itemId = 500, m_itemType = (byte)EItemType.Avatar, m_positionX = pos.x, m_positionY = pos.y, m_positionZ = pos.z, m_avatarsItemId = 500, m_replication = new ItemReplicationSnapshot(),
                m_equip = new System.Collections.Generic.Dictionary<int, ItemEquipmentSlotInfo> { { 0, new ItemEquipmentSlotInfo() } } });
            // The item is fetched right after subscription; its UserData is read at the end to
            // reach the Unity object bound to it.
            var item = (ForeignItem)Game.Instance.NetGame.Items[EItemType.Avatar][500];
            Send(new ItemChangeWeaponInSlot(500, 0, Slot(57)));
            var props = new ItemProperties { m_itemId = 500, m_itemType = (byte)EItemType.Avatar, m_properties = new ItemCustomProperties() };
            // Integer properties go through SetInt: hp 300 of hp.max 400, team 1 and "$wpn_atv"
            // set to the same 57 as slot 0.
            foreach (var p in new[] { ("vehicleId", 0), ("hp", 300), ("hp.max", 400), ("team", 1), ("$wpn_atv", 57) })
                props.m_properties.SetInt(p.Item1, p.Item2);
            // The name is a string, so it is written straight into m_values instead of through
            // SetInt.
            props.m_properties.m_values["name"] = "Foe";
            Send(props);
            Host.Frame();
            // m_unityObject is the transform the item is bound to, and the ForeignPlayer component
            // sits on it.
            return ((ItemUserData)item.UserData).m_unityObject.GetComponent<ForeignPlayer>();
        }

        [Fact]
        public void AppEntry_OnEmptyScene_LogsInEntersWorldAndBuildsLocalPlayer()
        {
            Player player = StartSession();
            Host.RunFrames(50);

            // The token shows the offline login path ran. The next two asserts check that the
            // NetGame avatar, the Player's item and the item's bound transform all refer to the
            // same objects.
            Assert.Equal("LOCAL_GAME", RcClient.Instance.Rc.Token);
            Assert.Same(Game.Instance.NetGame.Avatar, player.Item);
            Assert.Same(player.transform, ((ItemUserData)player.Item.UserData).m_unityObject);
            Assert.Equal("Tank(Clone)", player.View.name);
            Assert.Equal(57, player.WeaponControllers[0].Id);
            Assert.Equal(14, player.WeaponControllers[7].Id);
            // 1 means full health at start. In the hp test, hp 100 gives 0.25, which puts the
            // maximum at 400.
            Assert.Equal(1f, player.HpProgress);
            Assert.DoesNotContain("[Exception]", Log);
            Assert.DoesNotContain("[Error]", Log);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Player_KeyboardOrMoveStick_DrivesSendsMovesAndCameraFollows(bool keyboard)
        {
            Player player = StartSession();
            float z = player.transform.position.z;
            if (keyboard)
                Input.SetAxis("Vertical", 1f);
            else
                Joystick.SetValue("move", new Vector4(0, 1, 1, 1));

            // AppEntry's update takes the replies first, so a Move sent in this frame is still counted as lost.
            int sent = 0;
            // Summing the flag over 50 frames counts the frames that ended with a Move still
            // unanswered. That is taken as the number of Moves sent, and it must fall between 5
            // and 15.
            for (int i = 0; i < 50; i++)
            {
                Host.Frame();
                sent += Game.Instance.NetGame.LostMoveFrame;
            }

            // One second at the server's move_speed 10.
            Assert.InRange(player.transform.position.z - z, 7.5f, 12.5f);
            Assert.InRange(sent, 5, 15);
            // The camera keeps 160 units behind the player on z, compared to 3 decimal places.
            Assert.Equal(player.transform.position.z - 160f, Player.ActiveCamera.transform.position.z, 3);
        }

        [Fact]
        public void Player_JumpButton_LiftsOffAndPlaysJumpSound()
        {
            Player player = StartSession();
            float y = player.transform.position.y;

            // x = 1 on the jump stick presses it. Fifteen frames later the body must be more than
            // 1 unit higher and a jump clip assigned.
            Joystick.SetValue("jump", new Vector4(1, 0, 0, 0));
            Host.RunFrames(15);

            Assert.True(player.transform.position.y > y + 1f);
            Assert.NotNull(player.m_jumpSounds.Audio.clip);
            Assert.DoesNotContain("[Exception]", Log);
        }

        [Fact]
        public void Player_HpProperty_UpdatesProgressAndLabel()
        {
            Player player = StartSession();

            // hp 100 against the maximum of 400 gives a progress of 0.25, while the label shows
            // the raw value "100".
            var changed = new ItemPropertiesChanged { m_itemId = 31, m_itemType = (byte)EItemType.Avatar, m_newValues = new ItemCustomProperties() };
            changed.m_newValues.SetInt("hp", 100);
            Send(changed);

            Assert.Equal(0.25f, player.HpProgress);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<UI.ObjectLable>(), l => l.m_hpValue.text == "100");

            // Props sets a single property on item 31; MoveSpeed follows the new move_speed of 30
            // at once.
            Props(31, "move_speed", 30);
            Assert.Equal(30f, player.MoveSpeed);
        }

        // A hat hides the Slot5 default; taking it off (hatId 0) shows the default again.
        [Fact]
        public void Player_HatOnThenOff_RestoresSlot5Default()
        {
            Player player = StartSession();
            Transform slot5 = player.View.GetWeaponSlot(StaticData.EWeaponSlotType.Slot5).transform;
            // This child stands in for the default content of Slot5, and its activeSelf shows
            // whether it is hidden.
            var standard = new GameObject("Standard");
            standard.transform.SetParent(slot5, false);
            HatView[] hats = Factory.Instance.m_hats;
            // Index 0 is null, so hatId 0 means no hat, and index 1 is a bare HatView that is put
            // on.
            Factory.Instance.m_hats = new[] { null, new GameObject("Hat").AddComponent<HatView>() };
            try
            {
                Props(31, "hatId", 1);
                Assert.False(standard.activeSelf);
                Props(31, "hatId", 0);
                Assert.True(standard.activeSelf);
            }
            finally
            {
                // The factory table is shared, so the original is restored even if an assert
                // fails.
                Factory.Instance.m_hats = hats;
            }
        }

        // A team that is not an int is refused.
        [Fact]
        public void Player_TeamPropertyNotInt_IsLoggedAsInvalid()
        {
            Player player = StartSession();

            // Calls ChangeProperties directly with a string where an int is expected; the refusal
            // only appears as an error in the log.
            player.Item.ChangeProperties(new System.Collections.Hashtable { { "team", "red" } });

            Assert.Contains("[Error] Invalid type", Log);
        }

        [Fact]
        public void Player_DeathThenRespawn_DropsAndRebuildsBodyAndWeapons()
        {
            Player player = StartSession();
            bool deathReported = false;
            Game.Instance.OnLocalPlayerDeath += () => deathReported = true;

            Send(new ItemChangeState { m_itemId = 31, m_itemType = (byte)EItemType.Avatar, m_state = (byte)EItemStates.Death });
            // 160 frames let the death sequence finish: the event fired, slot 0 emptied, the view
            // hidden and exactly one HideDeath effect spawned.
            Host.RunFrames(160);

            Assert.True(deathReported);
            Assert.Null(player.WeaponControllers[0]);
            Assert.False(player.View.gameObject.activeSelf);
            Assert.Equal(1, Count("HideDeath(Clone)"));

            Send(new ItemChangeState { m_itemId = 31, m_itemType = (byte)EItemType.Avatar, m_state = (byte)EItemStates.Hide });
            // Hide disables the CharacterController as soon as it is sent, with no frame in
            // between.
            Assert.False(player.GetComponent<CharacterController>().enabled);
            // Shields are counted before Idle, so the later assert measures exactly one new
            // RespShield from the respawn.
            int shields = Count("RespShield(Clone)");
            Send(new ItemChangeState { m_itemId = 31, m_itemType = (byte)EItemType.Avatar, m_state = (byte)EItemStates.Idle });
            Host.Frame();

            Assert.True(player.View.gameObject.activeSelf);
            Assert.True(player.GetComponent<CharacterController>().enabled);
            Assert.Equal(57, player.WeaponControllers[0].Id);
            Assert.Equal(shields + 1, Count("RespShield(Clone)"));
            Assert.DoesNotContain("[Exception]", Log);
        }

        [Fact]
        public void ForeignPlayer_FollowsMoveLookJump_EquipsWeaponInEnemyColour()
        {
            Player player = StartSession();
            // The foe is placed 60 units ahead of the player along z.
            ForeignPlayer foe = AddForeign(player.transform.position + new Vector3(0, 0, 60));
            Vector3 target = foe.transform.position + new Vector3(10, 0, 0);

            // With m_dt 0.5 the move should be done well within the 50 frames. The foe must end
            // within 0.5 units of a target 10 units along x, and its cannon within 5 degrees of +x
            // after looking at (1, 0, 0).
            Send(new ItemMoved { m_itemId = 500, m_itemType = (byte)EItemType.Avatar, m_position = V(target), m_dt = 0.5f });
            Send(new ItemLookToPoint { m_itemId = 500, m_itemType = (byte)EItemType.Avatar, m_point = new Vec3(1, 0, 0) });
            Send(new ItemJump { m_itemId = 500, m_itemType = (byte)EItemType.Avatar });
            Host.RunFrames(50);

            Assert.True(Vector3.Distance(foe.transform.position, target) < 0.5f);
            Assert.True(Vector3.Angle(foe.View.m_cannon.forward, Vector3.right) < 5f);
            Assert.Equal(57, foe.ActiveWeapon.Id);
            Assert.True(foe.ActiveWeapon.IsEquipped);
            // The selection circle of this team-1 avatar takes Factory's enemy colour.
            Assert.Equal(Factory.Instance.m_enemyTeamColor, foe.m_circle.material.color);
            Assert.DoesNotContain("[Exception]", Log);

            // The item is kept before destruction; removing the avatar must clear both weapon
            // delegates on it.
            var item = (AvatarItem)foe.Item;
            Send(new ItemDestroyed { m_itemId = 500, m_itemType = (byte)EItemType.Avatar });
            Host.Frame();
            Assert.Null(item.onChangeWeapon);
            Assert.Null(item.onChangeActiveWeapon);
        }

        [Fact]
        public void ForeignPlayer_InCover_HiddenUnlessAnEnemyIsNear()
        {
            Player player = StartSession();
            ForeignPlayer foe = AddForeign(player.transform.position + new Vector3(0, 0, 60));

            // Entering cover 60 units away hides the body renderer and the circle. Teleporting the
            // foe to 10 units from the player shows both again.
            foe.OnEnterToHideArea();
            Host.Frame();
            Assert.False(foe.View.m_bodyRenderer.enabled);
            Assert.False(foe.m_circle.gameObject.activeSelf);

            Send(new ItemTeleport { m_itemId = 500, m_itemType = (byte)EItemType.Avatar, m_position = V(player.transform.position + new Vector3(0, 0, 10)) });
            Host.Frame();
            Assert.True(foe.View.m_bodyRenderer.enabled);
            Assert.True(foe.m_circle.gameObject.activeSelf);
        }

        [Fact]
        public void ForeignPlayer_DeathHideIdle_PlaysDeathVisualsAndRestores()
        {
            Player player = StartSession();
            ForeignPlayer foe = AddForeign(player.transform.position + new Vector3(0, 0, 60));

            Send(new ItemChangeState { m_itemId = 500, m_itemType = (byte)EItemType.Avatar, m_state = (byte)EItemStates.Death });
            Host.Frame();
            // Death spawns one Dead effect and hides the circle at once. The view stays visible
            // until the 160 frames have run.
            Assert.Equal(1, Count("Dead(Clone)"));
            Assert.False(foe.m_circle.gameObject.activeSelf);
            Assert.True(foe.View.gameObject.activeSelf);
            Host.RunFrames(160);
            Assert.False(foe.View.gameObject.activeSelf);

            Send(new ItemChangeState { m_itemId = 500, m_itemType = (byte)EItemType.Avatar, m_state = (byte)EItemStates.Hide });
            Host.Frame();
            Assert.False(foe.GetComponent<CharacterController>().enabled);
            // Hide empties slot 0; Idle then rebuilds it with weapon 57 and makes it the active
            // weapon.
            Assert.Null(foe.WeaponControllers[0]);

            Send(new ItemChangeState { m_itemId = 500, m_itemType = (byte)EItemType.Avatar, m_state = (byte)EItemStates.Idle });
            Host.Frame();
            Assert.True(foe.View.gameObject.activeSelf);
            Assert.True(foe.m_circle.gameObject.activeSelf);
            Assert.True(foe.GetComponent<CharacterController>().enabled);
            Assert.Equal(57, foe.WeaponControllers[0].Id);
            Assert.Same(foe.WeaponControllers[0], foe.ActiveWeapon);
            Assert.DoesNotContain("[Exception]", Log);
        }

        // Without teams the first five on the podium stand, the rest lie dead.
        [Theory]
        [InlineData(4, false)]
        [InlineData(5, true)]
        public void FinalPos_NoTeams_FirstFiveStandRestLieDead(int placedBefore, bool dead)
        {
            Player player = StartSession();
            FinalPos podium = UnityEngine.Object.Instantiate(Factory.Instance.m_finalPosPref);
            // Without teams, Add places ids in order. With 4 ids before it, the player is fifth
            // and stands; with 5 before it, the player is sixth and its animator's Dead flag is
            // set. Ids 900 and up belong to no item.
            podium.SetTeamMove(false);
            for (int i = 0; i < placedBefore; i++)
                podium.Add(900 + i, true);

            podium.Add(player.Item.Id, true);

            Assert.Equal(dead, player.View.m_animator.GetBool("Dead"));
        }

        // The gun released without aim turns to an enemy in cover only when it is near enough to be seen.
        [Theory]
        [InlineData(10f, true)]
        [InlineData(40f, false)]
        public void Player_AttackRelease_AimsAtEnemyInCoverOnlyWhenSeen(float distance, bool aimed)
        {
            Player player = StartSession();
            ForeignPlayer foe = AddForeign(player.transform.position + new Vector3(distance, 0, 0));
            foe.OnEnterToHideArea();

            // Releases the attack stick with no drag. The cannon's -right axis is read as its aim,
            // and the foe counts as aimed at within 5 degrees: it is 10 units away in one case and
            // 40 in the other.
            Joystick.GetJoystick("attack").OnPointerUp();

            Vector3 toFoe = foe.transform.position - player.transform.position;
            Assert.Equal(aimed, Vector3.Angle(-player.View.m_cannon.right, toFoe) < 5f);
        }

        [Fact]
        public void WorldWeapon_InTriggerRange_IsListedAndDroppedOnExitAndRemoval()
        {
            Player player = StartSession();
            Vector3 pos = player.transform.position;
            // A weapon item with weapon id 57 is placed on the player. Two frames let its trigger
            // register, and then it is the single pickup listed.
            Send(new ItemSubscribed { m_itemId = 600, m_itemType = (byte)EItemType.Weapon, m_positionX = pos.x, m_positionY = pos.y, m_positionZ = pos.z, m_avatarsItemId = 600, m_replication = new ItemReplicationSnapshot { m_weaponId = 57 } });
            Host.RunFrames(2);
            var weapon = Assert.Single(player.ActivePickUpBonuses);

            // Moving the player 20 units along z leaves the trigger and empties the list; moving
            // back lists the weapon again.
            Send(new ItemTeleport { m_itemId = 31, m_itemType = (byte)EItemType.Avatar, m_position = V(pos + new Vector3(0, 0, 20)) });
            Host.RunFrames(2);
            Assert.Empty(player.ActivePickUpBonuses);

            Send(new ItemTeleport { m_itemId = 31, m_itemType = (byte)EItemType.Avatar, m_position = V(pos) });
            Host.RunFrames(2);
            Assert.Single(player.ActivePickUpBonuses);
            Send(new ItemDestroyed { m_itemId = 600, m_itemType = (byte)EItemType.Weapon });
            Host.Frame();
            Assert.Empty(player.ActivePickUpBonuses);
            // Unity's overloaded == reports a destroyed object as null, so this checks that
            // removing the item destroyed its object.
            Assert.True(weapon == null);
        }

        // The local server refuses pickups
        [Fact]
        public void EnergyObject_TouchedByPlayer_SendsPickupRequest()
        {
            Player player = StartSession();
            Vector3 pos = player.transform.position;
            // m_forward carries the landing point, 50 units ahead. The 110 frames cover the
            // flight, and no pickup request may be sent during it.
            Send(new ItemSubscribed { m_itemId = 700, m_itemType = (byte)EItemType.EnergyObject, m_positionX = pos.x, m_positionY = pos.y, m_positionZ = pos.z, m_avatarsItemId = 700, m_replication = new ItemReplicationSnapshot { m_forward = V(pos + new Vector3(0, 0, 50)) } });

            Host.RunFrames(110);
            Assert.DoesNotContain("Unsupported!", Log);

            // It lands at height 0 (the flight ignores the heights), below this map's ground: the player goes to it.
            Transform energy = UnityEngine.Object.FindObjectOfType<LevelObjects.EnergyObject>().transform;
            // The landing point is recorded so the player can later be teleported 1 unit below it,
            // onto the object.
            Vector3 landed = energy.position;
            // The flight has ended: the object stays where it is put.
            energy.position = landed + Vector3.up;
            // Moving the object up 1 and running a frame shows nothing moves it back once the
            // flight is over.
            Host.Frame();
            Assert.Equal(landed + Vector3.up, energy.position);
            Send(new ItemTeleport { m_itemId = 31, m_itemType = (byte)EItemType.Avatar, m_position = V(landed - new Vector3(0, 1, 0)) });
            Host.RunFrames(2);
            // The server's "Unsupported!" reply in the log is the sign that touching the object
            // sent a pickup request.
            Assert.Contains("Unsupported!", Log);
        }

        [Fact]
        public void Interactors_SpawnEffectApplyAndUndoTheirChange()
        {
            Player player = StartSession();
            // The first argument indexes Factory's interactor table, 0 to 3 here. The instance is
            // parented to the player.
            InteractorView jump = Factory.Instance.InstanceInteractor(0, 1, player.transform);
            InteractorView speed = Factory.Instance.InstanceInteractor(1, 2, player.transform);
            InteractorView repair = Factory.Instance.InstanceInteractor(2, 3, player.transform);
            InteractorView shield = Factory.Instance.InstanceInteractor(3, 4, player.transform);
            Host.Frame();

            // One frame is enough for all four to appear, with four Foot effects, fly and
            // parachute mode, and the shield's second effect bone moved under the player's effect
            // bone.
            Assert.Equal(4, Count("Interactor(Clone)"));
            Assert.True(player.MovementCtrl.FlyMode);
            Assert.True(((BaseVehicleMovement)player.MovementCtrl).InParachuteMode);
            Assert.Equal(4, Count("Foot(Clone)"));
            Assert.Equal(player.View.m_effectBone, shield.GetComponent<ShieldInteractorView>().m_effect2Bone.parent);

            foreach (InteractorView view in new[] { jump, speed, repair, shield })
                UnityEngine.Object.Destroy(view.gameObject);
            // After the views are destroyed, 150 frames let each change be undone: fly mode off
            // and no Foot, Glow or Interactor objects left.
            Host.RunFrames(150);

            Assert.False(player.MovementCtrl.FlyMode);
            Assert.Equal(0, Count("Foot(Clone)"));
            Assert.Equal(0, Count("Glow"));
            Assert.Equal(0, Count("Interactor(Clone)"));
            Assert.DoesNotContain("[Exception]", Log);
        }

        // An id past the interactor table makes nothing.
        [Fact]
        public void InstanceInteractor_UnknownId_MakesNothing()
        {
            Player player = StartSession();

            // The table's length is the first index past its end, so the factory returns null.
            Assert.Null(Factory.Instance.InstanceInteractor(Factory.Instance.m_interactors.Length, 1, player.transform));
        }

        // A vehicle without a view of its own (view_id 0) gets the body at its id, else the first.
        [Theory]
        [InlineData(1, "Tank2(Clone)")]
        [InlineData(5, "Tank(Clone)")]
        public void InstanceTankView_ViewIdZero_UsesBodyAtVehicleId(int vehicleId, string body)
        {
            Factory factory = Factory.Instance;
            TankView[] tanks = factory.m_tanks;
            // The clone is renamed "Tank2" so its instance is named "Tank2(Clone)" and can be told
            // from the first body.
            TankView second = UnityEngine.Object.Instantiate(tanks[0]);
            second.name = "Tank2";
            factory.m_tanks = new[] { tanks[0], second };
            // A vehicle row with view_id 0 is added. Id 1 fits the two-entry table and picks the
            // second body; id 5 is past its end and falls back to the first.
            StaticDb.Instance.vehicle[vehicleId] = Sql2Cs.JSON.Deserialize<StaticData.vehicle>("{'id':" + vehicleId + ",'view_id':0}");
            try
            {
                Assert.Equal(body, factory.InstanceTankView(vehicleId, new GameObject("Parent").transform).name);
            }
            finally
            {
                // Both the factory table and the static row are shared, so they are restored and
                // removed whatever the assert does.
                factory.m_tanks = tanks;
                StaticDb.Instance.vehicle.Remove(vehicleId);
            }
        }
    }
}
