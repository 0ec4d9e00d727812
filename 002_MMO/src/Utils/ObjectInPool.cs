/*
 * Keeps reusable GameObjects per prefab name so they can be shown and hidden instead of created
 * and destroyed. ObjectsPool builds inactive instances under one parent, and Instantiate hands out
 * the first one not in use, growing the list by one when all are taken. The Used property of
 * ObjectInPool does the switching: it activates or deactivates the object and reports to its pool,
 * reached through a WPtr weak reference, so ObjectsUsed stays in step. SetNoUse returns an object,
 * at once or later, and LateUpdate handles timed return and following a transform.
 */
using UnityEngine;
using System.Collections.Generic;
using MMO.Client.Unity;
using System;

namespace Utils
{
    // базовый класс для объектов создаваемых и переиспользуемых через ObjectsPool

    public class ObjectInPool : MonoBehaviour
    {
        // через какое время удалиться (если не убирается при уничтожении) - 0 never
        public float m_fAvtoDeleteTime;

        // указывает когда объект используется, когда нет
        protected bool m_bUsed = false;
        /// <summary>
        /// The setter acts only on a real change, so setting the same value again neither toggles
        /// the object nor moves the pool counter. Each true/false transition moves ObjectsUsed by
        /// exactly one.
        /// </summary>
        public bool Used
        {
            get { return m_bUsed; }
            set
            {
                bool bWasUsed = m_bUsed;
                m_bUsed = value;
                if (bWasUsed != m_bUsed)
                {
                    if (m_bUsed)
                    {
                        // Restarts the auto-delete clock checked in LateUpdate.
                        m_fCreationTime = Time.time;
                        gameObject.SetActive(true);
                        m_parentPool.Obj.OnUsed(this);
                        OnAwakeFromPool();
                    }
                    else
                    {
                        // The follow target is dropped on every return, whether through SetNoUse
                        // or a direct Used = false.
                        m_transformParent = null;

                        gameObject.SetActive(false);
                        m_parentPool.Obj.OnNotUsed(this);
                    }
                }
            }
        }

        public WPtr<ObjectsPool>    Pool
        {
            get { return m_parentPool; }
            set { m_parentPool = value; }
        }

        // привэязывает объект к transform
        public void SetTransformParent(Transform transformParent, bool bPosOnly = false)
        {
            // LateUpdate copies this transform's position, and also its rotation unless bPosOnly
            // is true. Call it after Instantiate, because handing the object out runs
            // OnAwakeFromPool, which clears both settings.
            m_transformParent = transformParent;
            m_bParentPosOnly = bPosOnly;
        }

        /// <summary>
        /// Resets the follow settings so a reused object does not keep the previous user's target,
        /// then raises onAwake(true). An override that skips the base call leaves these settings
        /// unreset and onAwake unraised.
        /// </summary>
        protected virtual void OnAwakeFromPool()
        {
            m_bParentPosOnly = false;
            m_transformParent = null;
            if (onAwake != null)
                onAwake(true);
        }

        // Помечает как не используемый, при следующем проходе уничтожится
        public void SetNoUse(float fTimeDelay = 0)
        {
            // Delays above 0.01 seconds go through MonoBehaviour.Invoke, which finds
            // SetNotUseDelayImpl by name. Shorter delays return the object now and raise
            // onAwake(false) after it has been deactivated.
            if (fTimeDelay > 0.01f)
                Invoke("SetNotUseDelayImpl", fTimeDelay);
            else
            {
                Used = false;
                m_transformParent = null;
                if (onAwake != null)
                    onAwake(false);
            }
        }

        /// <summary>
        /// Called by name from SetNoUse, so renaming it must be matched in the Invoke string.
        /// </summary>
        void SetNotUseDelayImpl()
        {
            SetNoUse(0);
        }

        // если паретнт задан то обновляем локальное смещение позиции и иногда поварота
        void LateUpdate()
        {
            // A value of zero or less disables auto return. With 2 seconds and a creation time of
            // 10.0, the first LateUpdate after 12.0 returns the object. Only active objects get
            // LateUpdate, so the clock runs only while the object is in use.
            if (m_fAvtoDeleteTime > 0 && Time.time - m_fCreationTime > m_fAvtoDeleteTime)
            {
                SetNoUse(0);
            }
            // если слежение за объектом то обновляем позицию и ротацию
            if (m_transformParent != null)
            {
                // Position is copied every frame, so the object tracks the target in world space
                // without being parented to it.
                transform.position = (m_transformParent.position);
                if (!m_bParentPosOnly)
                    transform.rotation = (m_transformParent.rotation);
            }

            OnLateUpdate();
        }

        protected virtual void OnLateUpdate()
        {

        }

        // флаг указывает обновлять ли ротацию
        protected bool m_bParentPosOnly = true;

        // у какого трансформа забираем координату 
        protected Transform m_transformParent;

        // указывает пул
        protected WPtr<ObjectsPool> m_parentPool;

        // когда был создан
        protected float m_fCreationTime;

        /// <summary>
        /// Receives true when the object is handed out and false when it is returned through
        /// SetNoUse; setting Used to false directly does not raise it.
        /// </summary>
        public System.Action<bool> onAwake;

        void OnDestroy()
        {
        }
    }

    // Класс пул объектов
    public class ObjectsPool
    {
        public Transform ParentObj
        {
            get { return m_parentForAll; }
            set { m_parentForAll = value; }
        }

        public int ObjectsUsed { get { return m_iObjectsUsed; } }

        public Dictionary<string, List<ObjectInPool>> Pool
        {
            get { return m_arPool; }
        }

        // pParent родительский об. который будет содержать все созданные объекты
        public ObjectsPool(Transform parentForAll)
        {
            m_parentForAll = parentForAll;
            m_arPrefabs = new Dictionary<string, ObjectInPool>();
            m_arPool = new Dictionary<string, List<ObjectInPool>>();
            m_iObjectsUsed = 0;
        }

        /// <summary>
        /// Destroys every pooled instance and drops both dictionaries, so the pool cannot serve
        /// Instantiate or ReservePool afterwards. ObjectsUsed is not reset.
        /// </summary>
        public void Cleanup()
        {
            if (m_arPool != null)
            {
                foreach (KeyValuePair<string, List<ObjectInPool>> arOneMap in m_arPool)
                {
                    foreach (ObjectInPool obj in arOneMap.Value)
                    {
                        if (obj != null && obj.gameObject != null)
                            GameObject.Destroy(obj.gameObject);
                    }
                }
                m_arPool.Clear();
            }
            m_arPool = null;
            m_arPrefabs = null;
        }

        // создаем пул для префаба
        public void ReservePool(ObjectInPool prefab, int count)
        {
            // CreatePool already adds one instance, so ReservePool(prefab, 5) for a new name
            // leaves 6 objects, while for a known name it adds 5.
            if (!m_arPool.ContainsKey(prefab.name))
            {
                CreatePool(prefab);
            }
            ReserveIncreasePool(prefab, m_arPool[prefab.name], count);
        }

        // Инстанцировать объект по префабу
        public ObjectInPool Instantiate(ObjectInPool prefab)
        {
            // Transforms are not touched, so the object keeps the pose it had when last returned,
            // or the prefab's pose under the parent if it is new.
            return Instantiate(prefab, Vector3.zero, Quaternion.identity, false);
        }
        public ObjectInPool Instantiate(ObjectInPool prefab, Vector3 vPos, Quaternion qRol, bool setTransforms = true)
        {
            if (prefab == null)
            {
                Debug.LogError("Instantiate: prefab = null");
                return null;
            }
            // Lists are keyed by prefab.name, so different prefabs with the same name share one
            // list.
            if (!m_arPool.ContainsKey(prefab.name))
            {
                CreatePool(prefab);
            }

            List<ObjectInPool> arObjectsForPrefab = m_arPool[prefab.name];

            ObjectInPool retObj = FindFree(arObjectsForPrefab);
            if (retObj == null)
            {
                retObj = IncreasePool(prefab, arObjectsForPrefab);
            }
            // The pose is set before Used becomes true, so OnAwakeFromPool and subclass hooks
            // already see the final position.
            if (setTransforms)
            {
                retObj.transform.position = vPos;
                retObj.transform.rotation = qRol;
            }
            retObj.Used = true;
            return retObj;
        }

        public ObjectInPool Instantiate(ObjectInPool prefab, Transform where)
        {
            return Instantiate(prefab, where.position, where.rotation);
        }

        // Инстанцировать объект по префабу по имени
        public ObjectInPool Instantiate(string strPrefabName, Transform where)
        {
            ObjectInPool prefab = FindPrefab(strPrefabName);
            if (prefab == null)
            {
                Debug.LogError("Cant find prefab:" + strPrefabName);
                return null;
            }
            return Instantiate(prefab, where);
        }

        // Инстанцировать объект по префабу по имени
        public ObjectInPool Instantiate(string strPrefabName, Vector3 vPos, Quaternion qRol)
        {
            ObjectInPool prefab = FindPrefab(strPrefabName);
            if (prefab == null)
            {
                Debug.LogError("Cant find prefab:" + strPrefabName);
                return null;
            }
            return Instantiate(prefab, vPos, qRol);
        }

        internal void OnNotUsed(ObjectInPool obj)
        {
            m_iObjectsUsed--;
        }
        internal void OnUsed(ObjectInPool obj)
        {
            m_iObjectsUsed++;
        }

        void CreatePool(ObjectInPool prefab)
        {
            List<ObjectInPool> arObjectsForPrefab = new List<ObjectInPool>();
            IncreasePool(prefab, arObjectsForPrefab);
            m_arPool.Add(prefab.name, arObjectsForPrefab);
        }

        // увеличить пул
        ObjectInPool IncreasePool(ObjectInPool prefab, List<ObjectInPool> pool)
        {
            ObjectInPool retObj = null;

            retObj = GameObject.Instantiate<ObjectInPool>(prefab, m_parentForAll, false);
            retObj.Pool = new WPtr<ObjectsPool>(this);

            retObj.Used = false;
            retObj.gameObject.SetActive(false);

            pool.Add(retObj);
            return retObj;
        }
        void ReserveIncreasePool(ObjectInPool prefab, List<ObjectInPool> pool, int count)
        {
            ObjectInPool retObj = null;
            for (int i = 0; i < count; i++)
            {
                retObj = GameObject.Instantiate<ObjectInPool>(prefab, m_parentForAll, false);
                retObj.Pool = new WPtr<ObjectsPool>(this);

                retObj.Used = false;
                retObj.gameObject.SetActive(false);

                pool.Add(retObj);
            }
        }

        // ищет свободный объект в пуле
        ObjectInPool FindFree(List<ObjectInPool> pool)
        {
            ObjectInPool freeObj = null;
            foreach (ObjectInPool obj in pool)
            {
                if (!obj.Used)
                {
                    freeObj = obj;
                    break;
                }
            }
            return freeObj;
        }

        /// <summary>
        /// Resources.Load misses are not cached, so asking again for a missing name tries to load
        /// it again.
        /// </summary>
        ObjectInPool FindPrefab(string strPrefabName)
        {
            if (m_arPrefabs.ContainsKey(strPrefabName))
                return m_arPrefabs[strPrefabName];

            ObjectInPool prefab = Resources.Load<ObjectInPool>(strPrefabName);
            if (prefab == null)
            {
                Debug.Log("Cant find prefab '" + strPrefabName + "'");
                return null;
            }

            m_arPrefabs.Add(strPrefabName, prefab);
            return prefab;
        }

        // родитель для всех объектов
        protected Transform m_parentForAll;

        // кэшированные префабы по имени
        protected Dictionary<string, ObjectInPool> m_arPrefabs;

        // пулы - массив объектов для префабов
        protected Dictionary<string, List<ObjectInPool>> m_arPool;

        // скольок уиспользуется объектов - частоиспользуемых
        protected int m_iObjectsUsed;
    }

    public class WPtr<T> : System.WeakReference
    {
        public T Obj { get { return (T)Target; } }

        public WPtr(T obj)
            : base(obj)
        {

        }

        /// <summary>
        /// Builds a new weak reference to the same target; the cast throws if the target is not an
        /// NT.
        /// </summary>
        public WPtr<NT> Cast<NT>() where NT : T
        {
            return new WPtr<NT>((NT)Obj);
        }
    }
}
