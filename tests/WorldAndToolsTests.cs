/*
 * Exercises the Unity-side world code against a simulated host: tile brushes, scene objects with
 * reflective properties and serialization, client reactions to server events, the object pool,
 * settings, profile callbacks and effect helpers. Each test builds GameObjects with the Make,
 * SceneObject and Prefab helpers, then advances time with Host.Frame or Host.RunFrames so
 * components run their update logic before the asserts. The constructor and Dispose bracket every
 * test. Both reset the screen resolution and the RemoteSettings values. The constructor also
 * builds a NetGame. Dispose restores Host.ResourcesRoot, the TileBrushEx random-tile switch and
 * the profile callbacks, which single tests change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Core;
using LevelObjects;
using LevelObjects.Visual;
using MMO.Client.Unity;
using MMO.Client.Unity.LocalGame;
using MMO.Client.Unity.World.Objects;
using MMO.Client.Unity.World.Rules;
using MMO.Common;
using MMO.Common.Mathv;
using MMO.Common.World;
using MMO.Common.World.Rules;
using MMO.Common.World.SceneObjectTypes;
using MMO.Server.World.Objects;
using StaticData.Bonuses;
using UnityEngine;
using Utils;
using World;
using Xunit;
using TeamFlag = MMO.Client.Unity.World.Objects.TeamFlag;
using AirDropSpawn = MMO.Client.Unity.World.Objects.AirDropSpawn;

namespace Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so the constructor and Dispose run around every
    /// test method.
    /// </summary>
    public class WorldAndToolsTests : GameTest, IDisposable
    {
        /// <summary>
        /// Captured at construction so Dispose can restore the root that the pool test points at a
        /// temporary directory.
        /// </summary>
        private readonly string m_resourcesRoot = Host.ResourcesRoot;

        /// <summary>
        /// Settings are reset before the NetGame is built. The NetGame is not stored in a field;
        /// the tests read NetGame.Instance instead.
        /// </summary>
        public WorldAndToolsTests()
        {
            ResetSettings();
            new NetGame(Game.Instance, Factory.Instance, new NetSettings());
        }

        /// <summary>
        /// Undoes each global change the tests make, because static state such as s_bNoRandomTile
        /// and the registered profile callbacks would otherwise carry over into the next test.
        /// </summary>
        public void Dispose()
        {
            Host.ResourcesRoot = m_resourcesRoot;
            TileBrushEx.s_bNoRandomTile = false;
            // Registers null for both callbacks, replacing those the profiling test installed.
            ClientEnv.Instance.RegisterProfileCallbacks(null, null);
            ResetSettings();
        }

        /// <summary>
        /// Restores the 1920x1080 screen and empties RemoteSettings' private static s_values
        /// dictionary through reflection. Remote overrides such as DefaultCameraSens therefore do
        /// not reach the next test, and the settings test starts from this baseline for its first
        /// quality check.
        /// </summary>
        private static void ResetSettings()
        {
            Screen.SetResolution(1920, 1080, true);
            ((IDictionary)typeof(RemoteSettings).GetField("s_values", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
        }

        /// <summary>
        /// Creates a named GameObject and returns a newly added component of type T. A null parent
        /// leaves the object at the scene root.
        /// </summary>
        private static T Make<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.transform.parent = parent;
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Like Make, but also calls RebuildId so the wrapper gets a new Id before the test uses it
        /// in events, properties or snapshots.
        /// </summary>
        private static T SceneObject<T>(string name, Transform parent = null) where T : SceneObjectWrapper
        {
            T so = Make<T>(name, parent);
            so.RebuildId();
            return so;
        }

        /// <summary>
        /// A bare named transform used as a prefab. Its instances appear under Unity's "(Clone)"
        /// name, which the asserts look up.
        /// </summary>
        private static Transform Prefab(string name) => new GameObject(name).transform;

        // Each brush takes its shape from the four edge neighbours of its own name when the map starts.
        [Theory]
        [InlineData("", ETileState.HOLE, "hole", 0f)]
        [InlineData("U", ETileState.END_UP, "end", 90f)]
        [InlineData("R", ETileState.END_RIGHT, "end", 180f)]
        [InlineData("U D", ETileState.STRAIGHT_UP, "straight", 90f)]
        [InlineData("U R L", ETileState.CROSS_T_UP, "crossT", 180f)]
        [InlineData("U D L", ETileState.CROSS_T_LEFT, "crossT", 90f)]
        [InlineData("R D", ETileState.TURN_RIGHT, "turn", -90f)]
        [InlineData("U L", ETileState.TURN_DOWN, "turn", 90f)]
        [InlineData("U D L R", ETileState.CROSS, "cross", 0f)]
        [InlineData("U D L R UR", ETileState.FILL, "fill", 0f)]
        [InlineData("U* R*", ETileState.HOLE, "hole", 0f)]
        public void TileBrush_ShapeAndRotationFollowNeighbours(string neighbours, ETileState state, string prefab, float rotY)
        {
            var map = Make<Map>("Map");
            // The order matters: indices 0 to 6 are assigned to hole, straight, cross, crossT,
            // fill, end and turn inside Brush.
            Transform[] prefabs = "hole straight cross crossT fill end turn".Split(' ').Select(Prefab).ToArray();
            // Unit steps on the XZ grid: U is +Z, D is -Z, L is -X and R is +X. UR is the
            // diagonal, used only by the FILL row, which has all four edges plus one corner.
            var offsets = new Dictionary<string, Vector3> { { "U", Vector3.forward }, { "D", -Vector3.forward }, { "L", -Vector3.right }, { "R", Vector3.right }, { "UR", new Vector3(1, 0, 1) } };
            TileBrush Brush(string name, Vector3 pos)
            {
                var b = Make<TileBrush>("Brush", map.transform);
                b.transform.position = pos;
                b.m_name = name;
                (b.m_hole, b.m_straight, b.m_cross, b.m_crossT, b.m_fill, b.m_end, b.m_turn) = (prefabs[0], prefabs[1], prefabs[2], prefabs[3], prefabs[4], prefabs[5], prefabs[6]);
                return b;
            }
            TileBrush center = Brush("road", Vector3.zero);
            // A trailing star names the neighbour "wall". In the last row, U* and R* therefore sit
            // beside the centre without matching it, and the centre stays a HOLE.
            foreach (string n in neighbours.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                Brush(n.EndsWith("*") ? "wall" : "road", offsets[n.TrimEnd('*')]);

            // One frame runs the map start. After it, the centre's first child is the spawned
            // view.
            Host.Frame();

            Transform view = center.transform.GetChild(0);
            Assert.Equal((state, prefab + "(Clone)"), (center.State, view.name));
            // Compares where each rotation sends forward instead of comparing quaternions
            // directly, so q and -q both pass. For example, rotY 90 sends forward to +X.
            Assert.True(Quaternion.Euler(0, rotY, 0) * Vector3.forward == view.localRotation * Vector3.forward);
            Assert.False(center.UpdateTile(0, 0, map));
        }

        // A TileBrushEx shows the variant its kept id points at; an id past the family's list falls back to the default.
        [Fact]
        public void TileBrushEx_KeptVariantId_PicksVariantOrFallsBack()
        {
            // Makes the kept m_iVariantId decide the variant; Dispose sets the switch back to
            // false.
            TileBrushEx.s_bNoRandomTile = true;
            var map = Make<Map>("Map");
            Transform end = Prefab("end"), endB = Prefab("endB"), turnB = Prefab("turnB");
            TileBrushEx Brush(Vector3 pos, int id)
            {
                var b = Make<TileBrushEx>("Brush", map.transform);
                b.transform.position = pos;
                b.m_name = "road";
                b.m_end = end;
                // Both brushes share a two-entry list with one END variant and one TURN variant.
                b.m_arVariants = new[] { new VariantTile { type = ETileVariantType.END, tile = endB }, new VariantTile { type = ETileVariantType.TURN, tile = turnB } };
                b.m_iVariantId = id;
                return b;
            }
            // Two road brushes side by side are each other's only neighbour, so both become end
            // pieces. The left one keeps id 1; the right one has id 2, which is past the end of
            // the list.
            TileBrushEx left = Brush(Vector3.zero, 1), right = Brush(Vector3.right, 2);

            Host.Frame();

            // The left piece faces right, and id 1 yields the endB variant.
            Assert.Equal((ETileState.END_RIGHT, "endB(Clone)"), (left.State, left.transform.GetChild(0).name));
            // Id 2 falls back to the plain end prefab and is reset to 0.
            Assert.Equal(("end(Clone)", 0), (right.transform.GetChild(0).name, right.m_iVariantId));
        }

        // In the offline session: the cover tile fades while the own tank is near and counts a
        // foreign tank in its trigger; a bonus generator of the map gets a weapon lying on it; a domination
        // point shows the capturing side relative to the own team.
        [Fact]
        public void OfflineWorld_TileFadesNearOwnTank_CountsForeignCover_BonusLaidOut_PointCaptured()
        {
            // The generator is placed before the session starts, and the weapon is then expected
            // at its position (5,0,7).
            var gen = SceneObject<BonusGenerator>("Bonus");
            gen.transform.position = new Vector3(5, 0, 7);
            Player me = StartSession();
            // Single also requires that exactly one weapon item exists.
            Item weapon = NetGame.Instance.Items[EItemType.Weapon].Values.Single();
            Assert.Equal(new Vector3(5, 0, 7), weapon.Position);
            Assert.Contains(gen.bonusId, BonusDb.m_type2bouse[EBonusType.Weapon]);

            var tile = Make<TransparentTile>("Tile");
            tile.transform.position = me.transform.position;
            // A trigger collider on the tile and a CharacterController, itself a collider, on the
            // foreign tank give the trigger something to detect.
            tile.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            var renderer = tile.gameObject.AddComponent<MeshRenderer>();
            // The renderer starts with the Glass material. m_idleMaterial is the one expected once
            // the own tank is away.
            renderer.sharedMaterial = new Material(Shader.Find("Glass"));
            tile.m_idleMaterial = new Material(Shader.Find("Idle"));
            var foreign = Make<ForeignPlayer>("Foreign");
            foreign.gameObject.AddComponent<CharacterController>();
            foreign.transform.position = tile.transform.position;
            // Fifty frames let the fade settle; with the own tank on the tile, the glass alpha
            // ends at 0.1.
            Host.RunFrames(50);
            Material glass = renderer.material;
            Assert.Equal("Glass", glass.shader.name);
            Assert.Equal(0.1f, glass.GetColor("_FirstColor").a, 3);
            Assert.True(foreign.IsInHideArea);

            // Moving the tile 100 units away leaves both tanks outside it. The renderer switches
            // to the idle material, the glass alpha climbs back to 1 and the foreign tank is no
            // longer counted as hidden.
            tile.transform.position += new Vector3(100, 0, 0);
            Host.RunFrames(50);
            Assert.Same(tile.m_idleMaterial, renderer.material);
            Assert.Equal(1f, glass.GetColor("_FirstColor").a, 3);
            Assert.False(foreign.IsInHideArea);

            var point = SceneObject<DominationPoint>("Point");
            // The children named Init, Friend, Enemy and Capture go, in that order, to
            // m_initPoint, m_frendPoint, m_enamyPoint and m_captureState.
            Transform[] marks = "Init Friend Enemy Capture".Split(' ').Select(n => Make<Transform>(n, point.transform)).ToArray();
            (point.m_initPoint, point.m_frendPoint, point.m_enamyPoint, point.m_captureState) = (marks[0], marks[1], marks[2], marks[3]);
            var mesh = Make<MeshRenderer>("Mesh", point.transform);
            // One frame lets the point initialise before its properties change.
            Host.Frame();
            int team = NetGame.Instance.Avatar.Team;
            // team + 2 differs from the own team, so the point reads as held by the other side:
            // enemy mark on, friend mark off, mesh red.
            point.SetProperty("teamId", team + 2);
            Assert.True(On(marks[2]) && !On(marks[1]) && mesh.material.GetColor("_FirstColor").Equals(Color.red));
            // With teamId 0 the init mark shows and the enemy mark goes off.
            point.SetProperty("teamId", 0);
            Assert.True(On(marks[0]) && !On(marks[2]));
            point.SetProperty("teamId", team);
            // Own team with progress 0.5 turns on the friend and capture marks, turns off the init
            // mark and makes the mesh green.
            point.SetProperty("captureProgress", 0.5f);
            Assert.True(On(marks[1]) && !On(marks[0]) && On(marks[3]) && mesh.material.GetColor("_FirstColor").Equals(Color.green));
        }

        // Marked fields by reflection, ids with the rules above, snapshot of placement and
        // references, and the snapshot kept through CastomSerialization.
        [Fact]
        public void SceneObjects_PropertiesByReflection_SerializeAndRoundTrip()
        {
            // Hierarchy is rules, trigger, a plain GameObject, then the rocket. The snapshot's
            // parentId is still the trigger, and its rulesType comes from the TeamDeathmatch
            // ancestor, both found through the plain level in between.
            var rules = SceneObject<TeamDeathmatch>("Rules");
            var trigger = SceneObject<ActivationTrigger>("Trigger", rules.transform);
            var plain = new GameObject("Plain").transform;
            plain.parent = trigger.transform;
            var rocket = SceneObject<BigRoket>("Rocket", plain);
            var idle = SceneObject<BigRoket>("Idle");
            idle.explosionEffect = Prefab("Boom");

            Assert.True(trigger.SetProperty("bound", new Vec3(1, 2, 3)));
            Assert.True(trigger.SetProperty("objects", new List<int> { 4 }));
            Assert.True(trigger.SetProperty("activationRule", EActivationRule.PLAYERS));
            // targetObject takes a scene object reference, which is serialised later as a
            // SceneObjectId.
            Assert.True(rocket.SetProperty("targetObject", trigger));
            // fuel is not one of the properties the type exposes, so setting it returns false and
            // reading it returns null.
            Assert.False(rocket.SetProperty("fuel", 1));
            Assert.Null(rocket.GetProperty("fuel"));
            Assert.Equal(EActivationRule.PLAYERS, trigger.GetProperty("activationRule"));
            // $enabled is a built-in property that switches the GameObject off.
            Assert.True(idle.SetProperty("$enabled", false) && !On(idle));

            // RebuildId gives a larger Id and does not add a second UniqueId component.
            int old = rocket.Id;
            rocket.RebuildId();
            Assert.True(rocket.Id > old && rocket.GetComponents<UniqueId>().Length == 1);
            // A cell with no rules ancestor reports UNDEFINED.
            Assert.Equal(EGameRules.UNDEFINED, SceneObject<FreeMapCell>("Cell").RulesType);
            SceneObjectSerializeWrapper snap = rocket.ToSerialize();
            Assert.Equal(trigger.Id, snap.parentId);
            Assert.Equal((int)EGameRules.TEAM_DEATHMATCH, snap.rulesType);
            // The properties come out as activationRule, bound, objects, which is not the order
            // they were set. Indices 1 and 2 in the round-trip asserts rely on this order.
            Assert.Equal(new[] { "activationRule", "bound", "objects" }, trigger.ToSerialize().properties.Select(p => p.name));
            // idle carries exactly one serialised property: a SceneObjectId whose id is -1.
            Assert.Equal(-1, ((SceneObjectId)idle.ToSerialize().properties.Single().value).id);

            // Both snapshots go through Serialize and Deserialize. The asserts check that a Vec3
            // component, a List<int> and a scene object reference survive the round trip.
            var back = new[] { trigger.ToSerialize(), snap }.Select(o => (SceneObjectSerializeWrapper)CastomSerialization<SceneObjectSerializeWrapper>.Deserialize(CastomSerialization<SceneObjectSerializeWrapper>.Serialize(o))).ToList();
            Assert.Equal(2f, ((Vec3)back[0].properties[1].value).y);
            Assert.Equal(new List<int> { 4 }, back[0].properties[2].value);
            // The rocket's first property still refers to the trigger by its Id.
            Assert.Equal(trigger.Id, ((SceneObjectId)back[1].properties[0].value).id);
        }

        // A type outside the project's own and the plain core types is refused when read back.
        [Fact]
        public void CastomSerialization_TypeNotAllowed_IsRefused()
        {
            // A Hashtable value serialises without complaint. The refusal only comes on
            // Deserialize, as a SerializationException.
            var snap = new SceneObjectSerializeWrapper { properties = new List<SOPropertyWrapper> { new SOPropertyWrapper { name = "params", value = new Hashtable() } } };
            byte[] data = CastomSerialization<SceneObjectSerializeWrapper>.Serialize(snap);
            Assert.Throws<SerializationException>(() => CastomSerialization<SceneObjectSerializeWrapper>.Deserialize(data));
        }

        // The client objects react to the server's events (through NetGame) and to their properties.
        [Fact]
        public void ClientSceneObjects_ReactToEventsAndProperties()
        {
            var flag = SceneObject<TeamFlag>("Flag");
            flag.m_view = Make<Transform>("FlagView");
            bool attached = false, stateChanged = false;
            // Records whether the callback got a null item; the owner -1 in the event below is
            // expected to produce that call.
            flag.onAttachToItem = i => attached = i == null;
            flag.onChangeState = () => stateChanged = true;
            var wall = SceneObject<Destroyable>("Wall");
            wall.m_eDamageAnimMode = EDamageAnimMode.FRAMES;
            // One pooled Spark serves as both the damage effect and the destroy effect.
            wall.m_damageEffect = wall.m_destroyEffect = Make<ObjectInPool>("Spark").transform;
            // m_hpFrames[0] is Broken and [1] is Cracked; the hp asserts rely on this order.
            wall.m_hpFrames = new[] { Make<Transform>("Broken", wall.transform), Make<Transform>("Cracked", wall.transform) };
            wall.m_replaceObject = Prefab("Ruins");
            var drop = SceneObject<AirDropSpawn>("Drop");
            drop.m_dropViewPref = Prefab("Crate").gameObject.AddComponent<Animator>();
            var zone = SceneObject<GameZone>("Zone");
            zone.m_view = Prefab("ZoneView").gameObject.AddComponent<ParticleSystem>();
            var rocket = SceneObject<BigRoket>("Rocket");
            rocket.transform.position = new Vector3(0, 2, 0);
            rocket.targetObject = SceneObject<PlayerSpawnPoint>("Target");
            rocket.targetObject.transform.position = new Vector3(10, 0, 0);
            rocket.explosionEffect = Prefab("Boom");
            // One frame initialises the objects before events arrive.
            Host.Frame();

            // The flag event carries pos and owner, so its view moves to (1,2,3). The wall and
            // drop events carry nothing: the wall is replaced by one Ruins clone plus one Spark,
            // and the drop spawns a crate whose animator plays airdrop.
            Event(flag.Id, 0, new Hashtable { { "pos", new Vec3(1, 2, 3) }, { "owner", -1 } });
            Event(wall.Id);
            Event(drop.Id);
            flag.SetProperty("state", 1);
            Assert.True(flag.m_view.position == new Vector3(1, 2, 3) && attached && stateChanged);
            Assert.True(!On(wall) && Count("Ruins(Clone)") == 1 && Count("Spark(Clone)") == 1);
            Assert.True(drop.GetComponentsInChildren<Animator>().Single().GetCurrentAnimatorStateInfo(0).IsName("airdrop"));

            // hp 1 shows Cracked and hides Broken; hp 7 still leaves Cracked shown.
            wall.SetProperty("hp", 1);
            Assert.True(On(wall.m_hpFrames[1]) && !On(wall.m_hpFrames[0]));
            wall.SetProperty("hp", 7);
            Assert.True(On(wall.m_hpFrames[1]));

            // centerY lands on world Z, giving (0,0,20), and radius sets the particle shape
            // radius.
            zone.SetProperty("centerY", 20f);
            zone.SetProperty("radius", 30f);
            Assert.True(zone.m_view.transform.position == new Vector3(0, 0, 20) && zone.m_view.shape.radius == 30f);

            // Disabling the rocket leaves it where it stood and spawns one explosion. Re-enabling
            // it starts the flight toward the target.
            rocket.SetProperty("$enabled", false);
            Assert.True(rocket.transform.position == new Vector3(0, 2, 0) && Count("Boom(Clone)") == 1);
            rocket.SetProperty("$enabled", true);
            // After 250 frames the rocket is near (5,4.5,0): halfway in x between its start
            // (0,2,0) and the target (10,0,0), and higher than either end.
            Host.RunFrames(250);
            Assert.True(Vector3.Distance(new Vector3(5, 4.5f, 0), rocket.transform.position) < 0.1f);
        }

        // Pooled objects are reused once released, the pool grows by one when all are in use,
        // reserves ahead and destroys all at cleanup; a prefab found by its Resources name releases itself.
        [Fact]
        public void ObjectsPool_ReusesReleased_Reserves_CleansUp_LoadsByName()
        {
            var prefab = Prefab("Spark").gameObject.AddComponent<ObjectInPool>();
            var pool = new ObjectsPool(null);
            ObjectInPool a = pool.Instantiate(prefab, new Vector3(1, 0, 0), Quaternion.identity);
            Assert.True(On(a) && a.Used && a.transform.position == new Vector3(1, 0, 0));
            // Released with a 0.5 delay: still used after 20 frames and inactive after 30. If the
            // delay counts seconds, each frame step lies between 1/60 and 1/40 s.
            a.SetNoUse(0.5f);
            Host.RunFrames(20);
            Assert.True(a.Used);
            Host.RunFrames(10);
            Assert.True(!On(a) && pool.ObjectsUsed == 0);
            // The released instance is handed out again. A second request while it is in use
            // creates a new one.
            Assert.Same(a, pool.Instantiate(prefab));
            Assert.NotSame(a, pool.Instantiate(prefab));
            // Three reserved instances join the two in use, giving 5 under the key "Spark", the
            // prefab's name.
            pool.ReservePool(prefab, 3);
            Assert.True(pool.Pool["Spark"].Count == 5 && pool.ObjectsUsed == 2);
            pool.Cleanup();
            // The extra frame lets the destruction complete before the null check.
            Host.Frame();
            Assert.True(a == null);

            // A unique temporary tree with a Resources folder. Host.ResourcesRoot is pointed at
            // it, and Dispose restores the old root.
            string root = Path.Combine(Path.GetTempPath(), "pool-" + Guid.NewGuid(), "Resources");
            Directory.CreateDirectory(Path.Combine(root, "Fx"));
            // Describes a prefab named Smoke carrying an ObjectInPool whose m_fAvtoDeleteTime is
            // 1, so the instance releases itself without a SetNoUse call.
            File.WriteAllText(Path.Combine(root, "Fx", "Smoke.json"), "{\"prefab\": {\"name\": \"Smoke\", \"components\": [{\"type\": \"Utils.ObjectInPool\", \"fields\": {\"m_fAvtoDeleteTime\": 1}}]}}");
            Host.ResourcesRoot = root;
            var byName = new ObjectsPool(null);
            // Loaded by its path under Resources. A path with no file gives null instead of
            // throwing.
            ObjectInPool smoke = byName.Instantiate("Fx/Smoke", Vector3.zero, Quaternion.identity);
            Assert.Null(byName.Instantiate("Fx/Missing", Vector3.zero, Quaternion.identity));
            // Still used after 40 frames, inactive after 60, then reused by the next request with
            // the same name.
            Host.RunFrames(40);
            Assert.True(smoke.Used);
            Host.RunFrames(20);
            Assert.False(On(smoke));
            Assert.Same(smoke, byName.Instantiate("Fx/Smoke", Vector3.zero, Quaternion.identity));
            // Deletes the whole temporary tree, one level above Resources.
            Directory.Delete(Path.GetDirectoryName(root), true);
        }

        // Far distance, quality and camera sensitivity come from PlayerPrefs, else from the remote defaults.
        [Fact]
        public void GameSettings_FarQualitySensitivity_PrefsOverRemoteDefaults()
        {
            // With no prefs and the 1920x1080 baseline the value is 150. Choices 1 and 2 give 130
            // and 100, and 7 gives 150 again.
            Assert.Equal(150f, GameSettings.GetMaxFar());
            foreach ((int choice, float far) in new[] { (1, 130f), (2, 100f), (7, 150f) })
            {
                PlayerPrefs.SetInt(GameSettings.PlayerPrefs_MaxDist, choice);
                Assert.Equal(far, GameSettings.GetMaxFar());
            }

            // With no pref or remote value the sensitivity is 29.2. A remote DefaultCameraSens of
            // 50 yields 38, and a saved value of 100 yields 60 despite the remote default.
            Assert.Equal(29.2f, GameSettings.GetCameraSens(), 3);
            RemoteSettings.Set("DefaultCameraSens", 50f);
            Assert.Equal(38f, GameSettings.GetCameraSens(), 3);
            PlayerPrefs.SetInt(GameSettings.PlayerPrefs_Sens, 100);
            Assert.Equal(60f, GameSettings.GetCameraSens(), 3);

            // Quality is 1 at 1920x1080 and 2 at 1280x720. A remote DefaultQuality_LowDevices of 0
            // then gives 0 at that resolution, and a saved render quality of 3 wins over both.
            GameSettings.ApplyRenderQuality();
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Screen.SetResolution(1280, 720, true);
            GameSettings.ApplyRenderQuality();
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            RemoteSettings.Set("DefaultQuality_LowDevices", 0);
            GameSettings.ApplyRenderQuality();
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            PlayerPrefs.SetInt(GameSettings.PlayerPrefs_RenderQuality, 3);
            GameSettings.ApplyRenderQuality();
            Assert.Equal(3, QualitySettings.GetQualityLevel());
        }

        // Profile samples reach the host only once it registered its callbacks.
        [Fact]
        public void ClientEnv_ProfileSamples_CalledInPairsOnceRegistered()
        {
            var calls = new List<string>();
            // A sample taken before any callbacks exist must not throw.
            ClientEnv.Instance.BeginProfileSample("Before");
            ClientEnv.Instance.EndProfileSample();
            ClientEnv.Instance.RegisterProfileCallbacks(n => calls.Add("begin " + n), () => calls.Add("end"));
            ClientEnv.Instance.BeginProfileSample("Frame");
            ClientEnv.Instance.EndProfileSample();
            // Only the pair made after registration arrives, with the sample name passed to begin.
            Assert.Equal(new[] { "begin Frame", "end" }, calls);
        }

        // The effect helpers in the frame loop.
        [Fact]
        public void Vfx_AutoDestruct_Flicker_Billboard_Footsteps()
        {
            // A non-looping system lasting 1 with 0.5-long particles. When it ends, the
            // OnlyDeactivate instance is expected to go inactive and the other one to be
            // destroyed.
            WFX_AutoDestructShuriken Burst(bool deactivate)
            {
                var fx = Make<WFX_AutoDestructShuriken>("Burst");
                fx.OnlyDeactivate = deactivate;
                (fx.GetComponent<ParticleSystem>().loop, fx.GetComponent<ParticleSystem>().duration, fx.GetComponent<ParticleSystem>().startLifetime) = (false, 1f, 0.5f);
                return fx;
            }
            WFX_AutoDestructShuriken gone = Burst(false), kept = Burst(true);
            var light = Make<WFX_LightFlicker>("Light");
            // With time 0.1, 50 frames are expected to produce between 8 and 11 toggles.
            light.time = 0.1f;
            var cam = Make<Camera>("Camera");
            cam.transform.position = new Vector3(10, 0, 0);
            cam.transform.rotation = Quaternion.Euler(0, -90, 0);
            var board = Make<ParticleSystemRenderer>("Board");
            // A single vertex at +X. The billboard, facing the camera at (10,0,0) that looks
            // toward -X, is expected to turn the renderer's mesh so the vertex becomes (0,0,1)
            // while the original mesh keeps +X.
            board.mesh = new Mesh { vertices = new[] { Vector3.right } };
            Mesh shared = board.mesh;
            board.gameObject.AddComponent<WFX_ParticleMeshBillboard>();
            var tank = Make<TankView>("Tank");
            tank.m_body = Make<MeshRenderer>("Body", tank.transform).transform;
            var robo = Make<RoboAnimationEffects>("Robo", tank.transform);
            robo.m_legLandingEffectPref = Prefab("Step");
            robo.m_Leg_L = Make<Transform>("LegL", robo.transform);
            // The left leg stands at (0,0,1), where the left step effect must appear.
            robo.m_Leg_L.position = new Vector3(0, 0, 1);
            robo.m_Leg_R = Make<Transform>("LegR", robo.transform);

            int toggles = 0;
            // Counts each frame in which the light's enabled flag differs from its value before
            // that frame.
            for (int i = 0; i < 50; i++)
            {
                bool lit = light.GetComponent<Light>().enabled;
                Host.Frame();
                toggles += lit != light.GetComponent<Light>().enabled ? 1 : 0;
            }
            // After 50 frames both bursts still exist and the kept one is active.
            Assert.True(gone != null && On(kept));
            Assert.InRange(toggles, 8, 11);
            Assert.True(Vector3.Distance(new Vector3(0, 0, 1), board.mesh.vertices[0]) < 1e-4f && shared.vertices[0] == Vector3.right);

            robo.Walk_OnLegLandingL();
            Assert.Equal(new Vector3(0, 0, 1), UnityEngine.Object.FindObjectsOfType<Transform>().Single(t => t.name == "Step(Clone)").position);
            // The camera is switched off before the right landing. After 100 more frames no Step
            // clone remains, the destroying burst is gone and the kept one is inactive.
            cam.enabled = false;
            robo.Walk_OnLegLandingR();
            Host.RunFrames(100);
            Assert.True(Count("Step(Clone)") == 0 && gone == null && !On(kept));
        }
    }
}
