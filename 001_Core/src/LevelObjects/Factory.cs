/*
 * Serves as the single asset-backed source of prefabs and sprites for the level. It creates views
 * for interactors, tanks and named objects, draws bullets and effects from object pools, and looks
 * up icons by id or tag. Access goes through Instance, which loads or creates the asset and runs
 * Init once to build the name map and the three pools. Cleanup discards pooled objects and
 * replaces the pools, so spawning keeps working afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Weapon;
using MMO.Client.Unity;
using MMO.Client.Unity.World;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

namespace LevelObjects
{
    public class Factory : ScriptableObject, IPoolObjectsFactory
    {
        public Color         m_myTeamColor;
        public Color         m_enemyTeamColor;
        /// <summary>
        /// Named prefabs; this starts as an empty array, so Init can iterate it on an instance
        /// created without the asset.
        /// </summary>
        public ObjectInfo[]  m_arObjects = new ObjectInfo[0];
        public Transform[]   m_bullets;
        public InteractorView[] m_interactors;
        public TankView[]    m_tanks;
        public AudioClip    m_audioButton;
        public Transform    m_respShieldEffect;
        public WeaponController[]    m_weapons;
        public EmojiInfo[]   m_emoji;
        public Weapon		 m_weaponInLevelView;
        public Transform	 m_hitEffectBody;
        public Transform	 m_hitEffectHead;
        public Texture[]     m_parachuteTextures;
        public HatView[]     m_hats;
        public BoxInfo[]     m_boxes;
        public GradeInfo[]	 m_grades;
        public List<CustomItem> m_customitems = new List<CustomItem>();
        public List<Bundle> m_bundleimages = new List<Bundle>();
        public List<Vehicle> m_vehicleimages = new List<Vehicle>();

        public Sprite[]      m_levelIcons;
        public FinalPos      m_finalPosPref;
        public Transform     m_deadEffect;
        public Transform     m_hideDeathEffect;
        public Transform     m_energyObjectView;
        
        /// <summary>
        /// Name-to-entry map built by Init from m_arObjects; InstanceObject reads it.
        /// </summary>
        private Dictionary<string, ObjectInfo> m_arName2Obj= new Dictionary<string, ObjectInfo>();
        /// <summary>
        /// Shared instance, set on first use of Instance.
        /// </summary>
        private static Factory s_factory = null;
        /// <summary>
        /// Pools are created in Init and recreated by Cleanup; effects, bullets and UI each get
        /// their own.
        /// </summary>
        private ObjectsPool    m_effectsPool;
        private ObjectsPool    m_bulletsPool;
        private ObjectsPool    m_uiPool;
        
        public static Factory              Instance
        {
            get
            {
                // First access loads the resource named ObjectsFactory and falls back to a fresh
                // instance when it is missing; Init runs only here, once per created factory.
                if (s_factory == null)
                {
                    s_factory = Resources.Load("ObjectsFactory") as Factory;
                    if (s_factory == null)
                    {
                        s_factory = ScriptableObject.CreateInstance<Factory>();
                    }
                    s_factory.Init();
                }
                return s_factory;
            }
        }

        public ObjectsPool UiPool
        {
            get { return m_uiPool; }
        }
        
        protected void Init()
        {
            m_effectsPool = new ObjectsPool(null);
            m_bulletsPool = new ObjectsPool(null);
            m_uiPool = new ObjectsPool(null);
            // Duplicate names are logged and skipped, so the first entry with a given name wins.
            foreach ( ObjectInfo info in m_arObjects)
            {
                if (m_arName2Obj.ContainsKey(info.m_strName))
                {
                    Debug.LogError("Dublicate object name! - " + info.m_strName);
                    continue;
                }
                m_arName2Obj.Add(info.m_strName, info);
            }
        }

        public void Cleanup()
        {
            if (m_effectsPool != null)
            {
                m_effectsPool.Cleanup();
            }
            if (m_bulletsPool != null)
            {
                m_bulletsPool.Cleanup();
            }
            if (m_uiPool != null)
            {
                m_uiPool.Cleanup();
            }
            // Fresh pools replace the cleaned ones, so later spawn calls still have a pool to use.
            m_effectsPool = new ObjectsPool(null);
            m_bulletsPool = new ObjectsPool(null);
            m_uiPool = new ObjectsPool(null);
        }

        public Texture GetParashuteSprite(int pID)
        {
            // Any id outside the array, negative ids included, gives null.
            if (m_parachuteTextures.Length > pID && pID >= 0)
            {
                return m_parachuteTextures[pID];
            }
            return null;
        }

        public Sprite GetWeaponSprite(int iWeaponId)
        {
            if (iWeaponId < 0 || iWeaponId >= m_weapons.Length)
            {
                return null;
            }
            return m_weapons[iWeaponId].m_icon;
        }

        public Sprite GetCustomItemSprite(int iID)
        {
            // Two scans of the list: Any checks for a match, then FirstOrDefault returns the first
            // entry with that id; no match gives null. Bundle and vehicle sprites follow the same
            // pattern.
            if (m_customitems.Any(ci => ci.id == iID))
            {
                return m_customitems.FirstOrDefault(ci => ci.id == iID).sprite;
            }
            else
            {
                return null;
            }
        }

        public Sprite GetBundleSprite(int bID)
        {
            if (m_bundleimages.Any(ci => ci.id == bID))
            {
                return m_bundleimages.FirstOrDefault(ci => ci.id == bID).sprite;
            }else
            {
                return null;
            }
        }

        public Sprite GetVehicleSprite(int vehicleId)
        {
            if (m_vehicleimages.Any(ci => ci.id == vehicleId))
            {
                return m_vehicleimages.FirstOrDefault(ci => ci.id == vehicleId).sprite;
            }else
            {
                return null;
            }
        }

        public void DumpPoolInfo()
        {
            // Logs the used-object count, then walks every pooled bullet and logs only entries
            // that are null or lack an ItemView.
            Debug.Log("Count:" + m_bulletsPool.ObjectsUsed.ToString());
            foreach (string strNameBullet in m_bulletsPool.Pool.Keys)
            {
                foreach (ObjectInPool obj in m_bulletsPool.Pool[strNameBullet])
                {
                    if (obj == null)
                    {
                        Debug.Log("NULLABLE OBJECT FOUND!");                        
                        continue;
                    }
                    
                    ItemView view = obj.GetComponent<LevelObjects.ItemView>();
                    if (view == null)
                    {
                        Debug.Log("LevelObjects.ItemView = null OBJECT FOUND!");
                        continue;
                    }
                }
            }
            
        }
        
        public InteractorView InstanceInteractor(int iInteratorId, int iInstanceId, Transform parent)
        {
            // Ids at or past the array end, or slots left empty, return null instead of spawning.
            if (m_interactors.Length <= iInteratorId || 
                m_interactors[iInteratorId] == null)
            {
                return null;
            }

            // Spawns at the parent's pose and then reparents, so the view sits exactly on the
            // parent.
            InteractorView pView = Instantiate<InteractorView>(m_interactors[iInteratorId], parent.position, parent.rotation);
            pView.transform.parent = parent;
            pView.InstanceId = iInstanceId;
            pView.InteractorId = iInteratorId;
            
            return pView;
        }
        
        public Transform InstanceBullet( int iBulletId, Vector3 vPos)
        {
            return InstanceBullet(iBulletId, vPos, Quaternion.identity);
        } 
        
        public Transform InstanceBullet( int iBulletId, Vector3 vPos, Quaternion qRol)
        {
            // The bullet prefab must carry an ObjectInPool, and an id outside m_bullets throws;
            // instances are taken through the bullet pool.
            return m_bulletsPool.Instantiate(m_bullets[iBulletId].GetComponent<ObjectInPool>(), 
                                             vPos,  
                                             qRol, true).transform;               

        }
        
        public Transform InstanceObject( string strName, Vector3 vPos)
        {
            return InstanceObject(strName, vPos, Quaternion.identity);
        }
        
        public Transform InstanceObject( string strName, Vector3 vPos, Quaternion qRol)
        {
            // An unknown name throws KeyNotFoundException from the dictionary indexer. Named
            // objects are plain instantiations, not pooled.
            ObjectInfo info = m_arName2Obj[strName];     
            Transform  trObject = Instantiate(info.m_prefab, vPos, qRol);
            // The object is parented under the game rules object when one exists; otherwise it
            // stays at the scene root.
            if (Core.Game.Instance.Rules != null)
            {
			    trObject.parent = Core.Game.Instance.Rules.transform;
            }
			return trObject;
        }

        public ObjectInPool SpawnEffect(string strPrefabName, Transform where)
        {
            // Every particle system in the effect's hierarchy, its root included, is started with
            // Play.
            ObjectInPool pEffect = m_effectsPool.Instantiate(strPrefabName, where);
            ParticleSystem[] particleSystems = pEffect.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem system in particleSystems)
            {
                system.Play();
            }
            return pEffect;
        }
        
        public ObjectInPool SpawnEffect(Transform prefab, Transform where)
        {
            ObjectInPool pEffect = m_effectsPool.Instantiate(prefab.GetComponent<ObjectInPool>(), where);
            ParticleSystem[] particleSystems = pEffect.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem system in particleSystems)
            {
                system.Play();
            }
            return pEffect;
        }
        
        
        public ObjectInPool SpawnEffect(Transform prefab, Vector3 vPos, Quaternion qRol, float fNotUseTime)
        {
            ObjectInPool pEffect = m_effectsPool.Instantiate(prefab.GetComponent<ObjectInPool>(), vPos, qRol, true);
            ParticleSystem[] particleSystems = pEffect.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem system in particleSystems)
            {
                system.Play();
            }
            
            // The hold time is the larger of the argument and the prefab's auto-delete time.
            // Passing 1 with m_fAvtoDeleteTime 3 calls SetNoUse(3); when both are 0 or less,
            // SetNoUse is not called.
            if (pEffect.m_fAvtoDeleteTime > fNotUseTime)
            {
                fNotUseTime = pEffect.m_fAvtoDeleteTime;
            }
            
            if (fNotUseTime > 0.0f)
                pEffect.SetNoUse(fNotUseTime);
            return pEffect;
        }

        public TankView InstanceTankView(int iId, Transform parent)
        {
            TankView pPrefab = null;
            // view_id picks the prefab index; 0 means the vehicle id itself is used as the index.
            int visualID = StaticDb.Instance.vehicle[iId].view_id.Value;
			if (visualID == 0) 
			{
				visualID = iId;
                // An index past the array or an empty slot falls back to m_tanks[0]. For example,
                // vehicle 7 with view_id 0 and five tank prefabs gets m_tanks[0].
                if (m_tanks.Length <= visualID)
                {
                    pPrefab = m_tanks[0];
                }
                else if (m_tanks[visualID] == null)
                {
                    pPrefab = m_tanks[0];
                }
                else
                {
                    pPrefab = m_tanks[visualID];
                }
			} else
			{
                // The same fallback applies to an explicit view_id.
                if (m_tanks.Length <= visualID)
                {
                    pPrefab = m_tanks[0];
                }
                else if (m_tanks[visualID] == null)
                {
                    pPrefab = m_tanks[0];
                }
                else
                {
                    pPrefab = m_tanks[visualID];
                }
            }
			
			// Created as a child of parent, then its local position and rotation are reset so it
			// sits exactly on the parent.
			TankView pView = Instantiate<TankView>(pPrefab, parent.position, parent.rotation, parent);
			pView.transform.localPosition = Vector3.zero;
			pView.transform.localRotation = Quaternion.identity;
			return pView;
        }
		
        public TankView ApplyArmoredWeapons(TankView view, int vehicleId)
        {
            // Reads the vehicle's primary and secondary armored weapon ids; each one indexes
            // m_weapons for the view prefab and the weapon table for the slot type.
            StaticData.vehicle descVehicle = StaticDb.Instance.vehicle[vehicleId];
            WeaponController weaponPrefab = m_weapons[descVehicle.armored_weapon_id.Value];
            WeaponController weaponSecPrefab = m_weapons[descVehicle.armored_sec_weapon_id.Value];

            var weapon = StaticDb.Instance.weapon[descVehicle.armored_weapon_id.Value];
            StaticData.EWeaponSlotType wslotType =
                (StaticData.EWeaponSlotType) weapon.weapon_slot_type_id.Value;

            var sweapon = StaticDb.Instance.weapon[descVehicle.armored_sec_weapon_id.Value];
            StaticData.EWeaponSlotType secslotType =
                (StaticData.EWeaponSlotType) sweapon.weapon_slot_type_id.Value;

            
            // Every visual slot whose type matches gets a new weapon view attached at index 0. If
            // both weapons share a slot type, both are attached to the same slots. Non-visual
            // slots are left alone.
            foreach (var slot in view.m_weaponSlots)
            {
                if (wslotType == slot.m_type && slot.m_visual)
                {
                    WeaponView weaponView = Instantiate(weaponPrefab.m_viewPref);
                    slot.Attach(weaponView.transform, 0);
                }
                if (secslotType == slot.m_type && slot.m_visual)
                {
                    WeaponView secweaponView = Instantiate(weaponSecPrefab.m_viewPref);
                    slot.Attach(secweaponView.transform, 0);
                }
            }
            // Returns the same view it was given, now carrying the weapon views.
            return view;
        }

        public EmojiInfo? FindEmoji(string tag)
        {
            // Linear search by tag; the first match is returned, or null when none matches.
            foreach (EmojiInfo info in m_emoji)
            {
                if (info.m_tag == tag)
                {
                    return info;
                }
            }
            return null;
        }
    }
}
