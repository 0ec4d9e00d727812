using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Weapon;
using Core.Weapon.Bullets;
using ExitGames.Client.Photon;
using LevelObjects;
using MMO.Client.Unity;
using MMO.Client.Unity.Weapon;
using MMO.Common.NetData;
using MMO.Common.Operations;
using Sql2Cs;
using StaticData;
using UnityEngine;
using Utils.Joystick;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Weapons, bullets, aim helpers and movement in the offline battle that AppEntry starts;
    /// then the game server's peer is swapped for a double that keeps what the client sends.
    /// </summary>
    public class WeaponsAndMovementTests : GameTest
    {
        class RecordingPeer : Peer
        {
            public readonly List<(EType op, Dictionary<byte, object> data)> Sent = new List<(EType, Dictionary<byte, object>)>();
            public RecordingPeer(IPhotonPeerListener listener) : base(listener, ConnectionProtocol.Udp, false) { }
            public override bool Connect(string serverAddress, string applicationName) => true;
            public override void Service() { }
            public override bool OpCustom(byte code, Dictionary<byte, object> data, bool reliable) { Sent.Add(((EType)code, data)); return true; }
        }

        static readonly EWeaponState[] FireThenIdle = { EWeaponState.FIRE, EWeaponState.IDLE };
        readonly Player m_player;
        readonly RecordingPeer m_sv;
        readonly GameObject m_shelf;

        public WeaponsAndMovementTests()
        {
            AddWeapon(901, 2, ",'bullets_count':30"); // ray
            AddWeapon(902, 5, ",'bullets_per_attack':3,'bullets_spawn_delay':0.05,'cooldown':10"); // client bullets
            AddWeapon(903, 1, ",'bullets_count':1"); // a bomb
            AddWeapon(904, 1, ",'shoot_delay':0.5"); // charged
            AddWeapon(905, 5, ",'cooldown':10"); // one client bullet
            AddWeapon(906, (int)EWeaponType.Throwing, "");
            m_player = StartSession();
            m_sv = new RecordingPeer(Game.Instance.NetGame);
            Game.Instance.NetGame.Init(m_sv, 0, null);
            m_shelf = new GameObject("Prefabs");
            m_shelf.SetActive(false);
        }

        static void AddWeapon(int id, int type, string more)
        {
            StaticDb.Instance.weapon[id] = JSON.Deserialize<weapon>("{'id':" + id + ",'weapon_type_id':" + type
                + ",'cooldown':0.1,'reload_time':1,'bullets_per_attack':1,'bullets_spawn_delay':0,'bullets_count':0,'energy_cost':0,"
                + "'bullet_id':5,'scatter':0,'scatter_in_move':0,'weapon_slot_type_id':0,'shoot_delay':0,'can_move':1,'show_in_game':0" + more + "}");
        }

        List<T> Sent<T>(EType op) where T : OperationData, new()
            => m_sv.Sent.Where(s => s.op == op).Select(s => { var r = new T(); r.From(s.data); return r; }).ToList();

        List<TryAttack.Request> Attacks() => Sent<TryAttack.Request>(EType.TryAttack);
        List<EWeaponState> States() => Sent<Cl2Sv_ChangeWeaponState.Request>(EType.Cl2Sv_ChangeWeaponState).Select(r => (EWeaponState)r.m_state).ToList();

        // A component on an inactive shelf: a prefab that only its copies bring to life.
        T Prefab<T>(string name = "Prefab") where T : Component
        {
            var go = new GameObject(name);
            go.transform.parent = m_shelf.transform;
            return go.AddComponent<T>();
        }

        WeaponController MakeWeapon(int id, EWeaponShootType type, ItemView owner, System.Action<WeaponController> setup = null, int slot = 0)
        {
            var wc = new GameObject("Weapon").AddComponent<WeaponController>();
            wc.m_shootType = type;
            wc.m_viewPref = Resources.Load<WeaponView>("Weapons/CannonView");
            setup?.Invoke(wc);
            wc.Init(new BaseWeapon(id, owner.Item), owner.View.GetWeaponSlot(slot), owner);
            return wc;
        }

        // An enemy avatar (team 2) as the server announces it, its 2x2x2 body centred on pos.
        static ForeignPlayer SpawnEnemy(int id, Vector3 pos)
        {
            Send(new ItemSubscribed { m_itemId = id, m_positionX = pos.x, m_positionY = pos.y - 1, m_positionZ = pos.z, m_replication = new ItemReplicationSnapshot() });
            var props = new ItemProperties { m_itemId = id, m_properties = new ItemCustomProperties() };
            foreach (var p in new[] { ("vehicleId", 0), ("team", 2), ("hp", 100), ("hp.max", 100) })
                props.m_properties.SetInt(p.Item1, p.Item2);
            Send(props);
            return Object.FindObjectsOfType<ForeignPlayer>().Single(p => p.Item.Id == id);
        }

        static BoxCollider Box(Vector3 pos, Vector3 size, int layer = 0)
        {
            var box = new GameObject("Box") { layer = layer }.AddComponent<BoxCollider>();
            box.transform.position = pos;
            box.size = size;
            return box;
        }

        static WeaponViewEffect Shot => Resources.Load<WeaponViewEffect>("Effects/Shot");

        // The player's main gun, set up by the player on its slot, fires on the stick's release.
        [Fact]
        public void MainGun_OnStickRelease_SendsFireAttackFromItsViewThenIdle()
        {
            var gun = m_player.WeaponControllers[0];
            Joystick.GetJoystick("attack").OnPointerUp();
            Host.Frame();

            Assert.Same(m_player.View.GetWeaponSlot(0).transform, gun.View.transform.parent);
            Assert.Equal(FireThenIdle, States());
            var attack = Assert.Single(Attacks()).m_paramsBullet;
            Assert.Equal(gun.View.m_bulletSpawnPoint.position.z, attack.m_spawnPos.z, 3);
            Assert.Equal(-1, attack.m_itemTargetId);
            // The cannon aims along its -right; the shot leaves along the aim.
            Vector3 dir = new Vector3(attack.m_spawnDir.x, attack.m_spawnDir.y, attack.m_spawnDir.z);
            Assert.True(Vector3.Angle(-m_player.View.m_cannon.right, dir) < 3f);
        }

        // The mortar (shoot delay 0.3 s) sends one shell after its delay on a release of the super stick.
        [Fact]
        public void Mortar_OnSuperStickRelease_FiresOneShellAfterItsDelay()
        {
            Joystick.GetJoystick("super_attack").OnPointerUp();
            Host.Frame();
            Assert.Empty(Attacks());
            Host.RunFrames(30);

            Assert.Single(Attacks());
            Assert.Equal(FireThenIdle, States());
        }

        [Theory]
        [InlineData(57, true)]   // reloading
        [InlineData(906, false)] // a throwing weapon
        public void BeginFire_WhileReloadingOrThrowing_IsRefused(int weaponId, bool reload)
        {
            var wc = MakeWeapon(weaponId, EWeaponShootType.BULLET, m_player);
            if (reload)
                wc.BaseWeapon.ChangeState(EWeaponState.RELOAD, 0);
            wc.BeginFire();
            Host.Frame();

            Assert.False(wc.IsInFire);
            Assert.Empty(States());
            Assert.Empty(Attacks());
        }

        [Fact]
        public void EndFire_BeforeShootDelay_KeepsChargingUnlessServerEndsIt()
        {
            var wc = MakeWeapon(904, EWeaponShootType.BULLET, m_player);
            wc.BeginFire();
            Host.RunFrames(5);
            wc.EndFire();
            Assert.True(wc.IsInFire);
            Assert.Empty(Attacks());

            wc.EndFire(true);
            Assert.False(wc.IsInFire);
            Assert.Equal(FireThenIdle, States());
        }

        // A ray weapon traces to the enemy, clips its beam there and reports the target.
        [Fact]
        public void RayWeapon_HitsEnemy_ClipsBeamAndReportsTarget()
        {
            var wc = MakeWeapon(901, EWeaponShootType.RAY, m_player, w => { w.m_fireEffect = Shot; w.m_firstPersonShooterMode = true; });
            wc.Equipped(m_player.View.GetWeaponSlot(0).transform, 1 << 10);
            var enemy = SpawnEnemy(501, wc.BulletSpawnPoint.position + wc.BulletSpawnPoint.forward * 10);
            wc.BeginFire();
            Host.Frame();

            Assert.InRange(wc.ActiveFireEffects[0].MaxDist, 8.5f, 9.5f);
            Assert.Equal(enemy.Item.Id, Assert.Single(Attacks()).m_paramsRay.m_itemTargetId);
        }

        // A one-shot weapon ends its fire after its shot, fire effect or not.
        [Fact]
        public void OneShotRay_WithoutEffect_EndsAfterItsShot()
        {
            var wc = MakeWeapon(901, EWeaponShootType.RAY, m_player, w => w.m_oneShoot = true);
            wc.BeginFire();
            Host.RunFrames(20);

            Assert.False(wc.IsInFire);
            Assert.Single(Attacks());
            Assert.Equal(FireThenIdle, States());
        }

        // One client-bullet attack queues bullets_per_attack bullets, spawned bullets_spawn_delay apart;
        // the fire ends once they are out, also in a slot that shows no weapon (Slot1).
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void ClientBulletWeapon_SpawnsQueuedBulletsSpacedByDelay(int slot)
        {
            var wc = MakeWeapon(902, EWeaponShootType.CLIENT_BULLET, m_player, w => w.m_bulletPref = Prefab<BaseBullet>(), slot);
            wc.BeginFire();
            var counts = new List<int>();
            for (int i = 0; i < 12; i++)
            {
                Host.Frame();
                wc.EndFire();
                counts.Add(Object.FindObjectsOfType<BaseBullet>().Length);
            }

            Assert.Equal(new[] { 0, 1, 1, 1, 2, 2, 2, 3, 3, 3, 3, 3 }, counts);
            Assert.True(Assert.Single(Attacks()).m_paramsClietBullet.m_isSpawnBullet);
            Assert.Equal(FireThenIdle, States());
        }

        // One shot of a consumable weapon spends one of the account's items.
        [Fact]
        public void OneShoot_ConsumableWeapon_ConsumesItemAndAttacks()
        {
            var rc = Reseption.RcClient.Instance.Rc;
            var rcPeer = new RecordingPeer(rc);
            rc.Init(rcPeer);
            rc.Items.Add(JSON.Deserialize<item>("{'weapon_id':903,'count':2}"));
            MakeWeapon(903, EWeaponShootType.BULLET, m_player).OneShoot();

            var consume = new Cl2Rc_ConsumeWeapon.Request();
            consume.From(Assert.Single(rcPeer.Sent, s => s.op == EType.Cl2Rc_ConsumeWeapon).data);
            Assert.Equal(903, consume.m_weaponId);
            Assert.Single(Attacks());
        }

        // A remote weapon replays the server's state change: it fires (sending nothing) and stops.
        [Fact]
        public void RemoteWeapon_ReplaysServerStateChange()
        {
            var wc = MakeWeapon(57, EWeaponShootType.BULLET, SpawnEnemy(502, new Vector3(500, 5, 500)));
            wc.BaseWeapon.ChangeState(EWeaponState.FIRE, 0.7f);
            Assert.True(wc.IsInFire);
            Assert.Equal(0.7f, wc.AttackPower);

            wc.BaseWeapon.ChangeState(EWeaponState.IDLE, 0);
            Assert.False(wc.IsInFire);
            Assert.Empty(States());
            Assert.Empty(Attacks());
        }


        T Fire<T>(T pref, Vector3 start, WeaponController owner = null, float power = 0) where T : BaseBullet
        {
            var bullet = Object.Instantiate(pref, start, Quaternion.identity);
            bullet.Init(owner ?? m_player.WeaponControllers[0], power);
            return bullet;
        }

        // A straight shot reports the player it hits and the one in its splash, in one request.
        [Fact]
        public void SimpleBullet_ReportsDirectAndSplashTargetsOnce()
        {
            Vector3 start = new Vector3(500, 5, 500);
            var hit = SpawnEnemy(503, start + new Vector3(0, 0, 10));
            var splash = SpawnEnemy(504, start + new Vector3(1.8f, 0, 10));
            var pref = Prefab<SimpleBullet>();
            pref.m_mask = 1 << 10;
            var bullet = Fire(pref, start);
            Host.RunFrames(30);

            Assert.True(bullet == null);
            var sent = Assert.Single(Attacks()).m_paramsClietBullet;
            Assert.False(sent.m_isSpawnBullet);
            Assert.Equal(new[] { hit.Item.Id, splash.Item.Id }, sent.m_targets);
        }

        // A straight shot that ends its life beside a player reports it from its splash.
        [Fact]
        public void SimpleBullet_AtLifeEnd_ReportsSplashTargets()
        {
            Vector3 start = new Vector3(500, 5, 500);
            var near = SpawnEnemy(505, start + new Vector3(1.8f, 0, 20.5f));
            var pref = Prefab<SimpleBullet>();
            pref.m_mask = 1 << 10;
            var bullet = Fire(pref, start);
            Host.RunFrames(30);

            Assert.True(bullet == null);
            Assert.Equal(new[] { near.Item.Id }, Assert.Single(Attacks()).m_paramsClietBullet.m_targets);
        }

        // Attack power 0 lobs at 85 degrees, 1 at 45; the shell faces its path.
        [Theory]
        [InlineData(0f, 85f)]
        [InlineData(1f, 45f)]
        public void ParabolicBullet_LobsByAttackPower(float power, float angle)
        {
            Vector3 start = new Vector3(500, 50, 500);
            var bullet = Fire(Prefab<ParabolicBullet>(), start, m_player.WeaponControllers[7], power); // bullet 8: speed 15
            Host.Frame();
            float t0 = Time.time;
            Host.RunFrames(25);

            float t = Time.time - t0, a = angle * Mathf.Deg2Rad;
            Vector3 expected = start + new Vector3(0, 15 * t * Mathf.Sin(a) - 4.9f * t * t, 15 * t * Mathf.Cos(a));
            Assert.True((bullet.transform.position - expected).magnitude < 0.01f);
            Vector3 velocity = new Vector3(0, 15 * Mathf.Sin(a) - 9.8f * t, 15 * Mathf.Cos(a));
            Assert.True(Vector3.Angle(bullet.transform.forward, velocity) < 5f);
        }

        // A ricochet bounces off a wall and reports the player on its way back.
        [Fact]
        public void RicochetBullet_BouncesOffWallAndReportsPlayer()
        {
            Vector3 start = new Vector3(500, 5, 500);
            Box(start + new Vector3(0, 0, 7), new Vector3(20, 20, 4));
            var enemy = SpawnEnemy(505, start - new Vector3(0, 0, 3));
            var pref = Prefab<RicochetBullet>();
            pref.m_maskWalls = 1;
            pref.m_maskPlayers = 1 << 10;
            var bullet = Fire(pref, start);
            Host.RunFrames(30);

            Assert.True(bullet == null);
            Assert.Equal(new[] { enemy.Item.Id }, Assert.Single(Attacks()).m_paramsClietBullet.m_targets);
        }

        // A ray bullet re-casts every frame: full beam while clear, then clipped at the player it reports.
        [Fact]
        public void SimpleRay_RecastsEachFrameAndReportsHit()
        {
            var pref = Prefab<SimpleRay>();
            pref.m_mask = 1 << 10;
            var wc = MakeWeapon(905, EWeaponShootType.CLIENT_BULLET, m_player, w => { w.m_fireEffect = Shot; w.m_bulletPref = pref; });
            wc.BeginFire();
            Host.RunFrames(3);
            Assert.Equal(20f, wc.ActiveFireEffects[0].MaxDist);

            var enemy = SpawnEnemy(507, wc.BulletSpawnPoint.position + wc.BulletSpawnPoint.forward * 6);
            Host.Frame();
            Assert.InRange(wc.ActiveFireEffects[0].MaxDist, 4.5f, 5.5f);
            Assert.Equal(new[] { enemy.Item.Id }, Attacks().Last().m_paramsClietBullet.m_targets);
            Assert.Empty(Object.FindObjectsOfType<SimpleRay>());
        }

        // The array hands its owner and power to its bullets, puts them on their spawn points and goes.
        [Fact]
        public void SimpleBulletsArray_PlacesItsBullets()
        {
            var pref = Prefab<SimpleBulletsArray>();
            BaseBullet b0 = Prefab<BaseBullet>("B0"), b1 = Prefab<BaseBullet>("B1");
            var spawn = new GameObject("S0").transform;
            foreach (var t in new[] { b0.transform, b1.transform, spawn })
                t.SetParent(pref.transform, false);
            spawn.localPosition = new Vector3(2, 0, 0);
            b1.transform.localPosition = new Vector3(0, 1, 0);
            pref.m_bullets = new[] { new SimpleBulletsArray.BulletSpawnInfo { m_bullet = b0, m_spawn = spawn }, new SimpleBulletsArray.BulletSpawnInfo { m_bullet = b1 } };
            Fire(pref, new Vector3(10, 0, 10), null, 0.5f);
            Host.Frame();

            var bullets = Object.FindObjectsOfType<BaseBullet>();
            Assert.Equal(2, bullets.Length);
            Assert.Equal(new Vector3(12, 0, 10), bullets.Single(b => b.name == "B0").transform.position);
            Assert.Equal(new Vector3(10, 1, 10), bullets.Single(b => b.name == "B1").transform.position);
            Assert.All(bullets, b => Assert.Equal(0.5f, b.AttackPower));
        }

        // At the end of its life (bullet 5: 0.5 s) a bullet explodes, its effect spawned, and is gone.
        [Fact]
        public void BaseBullet_AtLifeEnd_ExplodesAndCleansUp()
        {
            var pref = Prefab<BaseBullet>();
            pref.m_explosionEffect = Prefab<Utils.ObjectInPool>("Boom").transform;
            pref.m_trailEffect = pref.gameObject.AddComponent<ParticleSystem>(); // a trail and no view effect
            var bullet = Fire(pref, new Vector3(10, 0, 10));
            Host.RunFrames(24);
            Assert.False(bullet == null);

            Host.RunFrames(3);
            Assert.True(bullet == null);
            Assert.Contains(Object.FindObjectsOfType<Utils.ObjectInPool>(), o => o.name.StartsWith("Boom"));
        }


        // The straight guide ends at the first wall along the muzzle, or at full range.
        [Fact]
        public void LineRenderHelper_ShowsLineToFirstHit()
        {
            var gun = m_player.WeaponControllers[0];
            var helper = new GameObject("Guide").AddComponent<LineRenderHelper>();
            var line = new GameObject("Line").AddComponent<LineRenderer>();
            helper.m_render = new[] { line };
            helper.m_mask = 1;
            line.transform.position = gun.BulletSpawnPoint.position;
            line.positionCount = 2;

            helper.Show(gun);
            Assert.Equal(new Vector3(-20, 0, 0), line.GetPosition(1));
            Box(gun.BulletSpawnPoint.position + gun.BulletSpawnPoint.forward * 8.5f, Vector3.one);
            helper.Show(gun);
            Assert.Equal(-8f, line.GetPosition(1).x, 3);
        }

        // The lob guide follows the arc of the stick's power down to the ground and marks the blast there.
        [Fact]
        public void ParabolicLineHelper_ShowsArcAndExplosionRadius()
        {
            Box(new Vector3(1000, -0.5f, 1000), new Vector3(200, 1, 200));
            var helper = new GameObject("Guide").AddComponent<ParabolicLineHelper>();
            helper.transform.position = new Vector3(1000, 1, 1000);
            helper.m_render = new GameObject("Line").AddComponent<LineRenderer>();
            helper.m_explosionRange = new GameObject("Range").transform;
            helper.m_mask = 1;
            Joystick.SetValue("super_attack", new Vector4(0, 0, 1, 1));
            helper.Show(m_player.WeaponControllers[7]); // bullet 8: speed 15, radius 3

            // 45 degrees at 15 from 1 up: lands after 2.25 s, 23.9 away.
            Vector3 landed = helper.m_explosionRange.position;
            Assert.Equal(0f, landed.y, 3);
            Assert.InRange(new Vector3(landed.x - 1000, 0, landed.z - 1000).magnitude, 23f, 25f);
            Assert.Equal(landed, helper.m_render.GetPosition(helper.m_render.positionCount - 1));
            Assert.Equal(new Vector3(0.6f, 1, 0.6f), helper.m_explosionRange.localScale);
        }

        // The targeting module decides whether the weapon may fire and where its bullets start.
        [Theory]
        [InlineData("base", false)]
        [InlineData("mine", true)]
        [InlineData("missile", false)]
        public void Targeting_AnswersCanFireAndSpawnPoint(string module, bool canFire)
        {
            TargeringModule pref = module == "mine" ? Prefab<MinePlaceTargeting>() : module == "missile" ? Prefab<SelfTargetMissile>() : Prefab<TargeringModule>();
            var wc = MakeWeapon(57, EWeaponShootType.BULLET, m_player, w => w.m_targetingPref = pref);
            Assert.Equal(canFire, wc.IsCanFire());
            wc.Attack();
            Host.Frame();

            Assert.Equal(canFire ? 1 : 0, Attacks().Count);
            if (canFire)
                Assert.Equal(m_player.transform.position.z, Attacks()[0].m_paramsBullet.m_spawnPos.z, 3);
        }


        // While driving and turning the gun, Move goes every 0.1 s at most, Look every 0.2 s; a jump goes at once.
        [Fact]
        public void PlayerMovement_ThrottlesMoveAndLook_SendsJump()
        {
            Input.SetAxis("Vertical", 1f);
            for (int i = 0; i < 28; i++)
            {
                Joystick.SetValue("attack", new Vector4(Mathf.Cos(i * 0.3f), Mathf.Sin(i * 0.3f), 0, 1));
                Host.Frame(0.03f);
            }
            Assert.Equal(7, Sent<Move.Request>(EType.Move).Count);
            Assert.Equal(4, Sent<LookToPoint.Request>(EType.LookToPoint).Count);

            Input.SetAxis("Vertical", 0f);
            float y = m_player.transform.position.y;
            Joystick.SetValue("jump", new Vector4(1, 0, 0, 0));
            Host.RunFrames(20);
            Assert.Single(Sent<Cl2Sv_Jump.Request>(EType.Cl2Sv_Jump));
            Assert.True(m_player.transform.position.y > y + 1);
        }

        [Fact]
        public void PlayerMovement_MovesUnanswered_StopsMovingAfterTwentyLost()
        {
            Input.SetAxis("Vertical", 1f);
            Host.RunFrames(150, 0.03f);
            Vector3 pos = m_player.transform.position;
            Host.RunFrames(20, 0.03f);

            Assert.Equal(21, Sent<Move.Request>(EType.Move).Count);
            Assert.True(m_player.MovementCtrl.NetworkProblems);
            Assert.Equal(pos, m_player.transform.position);
        }

        // A remote vehicle glides to the positions the server sends.
        [Fact]
        public void ForeignMovement_MovesTowardServerPosition()
        {
            Vector3 start = new Vector3(500, 5, 500), target = start + new Vector3(5, 0, 0);
            var enemy = SpawnEnemy(506, start);
            Send(new ItemMoved { m_itemId = 506, m_position = new MMO.Common.Mathv.Vec3(target.x, target.y, target.z), m_dt = 0.1f });
            Host.RunFrames(5);
            float halfway = enemy.transform.position.x;
            Host.RunFrames(100);

            Assert.InRange(halfway, start.x + 0.5f, target.x - 0.5f);
            Assert.True((enemy.transform.position - target).magnitude < 0.05f);
        }

        // 5 units up, a vehicle falls with gravity (parachute: 45 % of it); in fly mode the lift,
        // full below 10 units and none at 14, holds it at 11.38 over the ground.
        [Theory]
        [InlineData(false, false, 10, -9.81f * 0.2f)]
        [InlineData(true, false, 10, -9.81f * 0.45f * 0.2f)]
        [InlineData(false, true, 300, 11.384f - 5)]
        public void VehicleMovement_InAir_FallsOrHovers(bool parachute, bool fly, int frames, float dy)
        {
            m_player.transform.position += new Vector3(0, 5, 0);
            m_player.SetParachuteMode(parachute);
            m_player.MovementCtrl.FlyMode = fly;
            float y = m_player.transform.position.y;
            Host.RunFrames(frames);

            Assert.Equal(y + dy, m_player.transform.position.y, 2);
        }
    }
}
