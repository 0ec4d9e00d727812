/*
 * Base MonoBehaviour that presents a Unity scene object through ISceneObject. Its id and rules
 * come from a UniqueId component on the same object, its position and rotation from the transform,
 * and Enabled maps to the game object's active flag. SetProperty and GetProperty reach any public
 * field by name through reflection. ToSerialize exports the fields marked SynchProperty together
 * with the id, the parent, sibling wrappers and the transform. On Start the object clears
 * InReplication, calls the OnStart hook and registers itself with NetGame's game listener, and
 * subclasses react through the virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;

using UnityEngine;

using MMO.Common.Mathv;
using MMO.Common;
using MMO.Common.World;
using MMO.Common.World.SceneObjectTypes;
using MMO.Common.World.Rules;

using MMO.Client.Unity.Items;

namespace MMO.Client.Unity.World.Objects
{
    public abstract class SceneObjectWrapper : MonoBehaviour, ISceneObject
    {
        /// <summary>
        /// Reserved property name that SetProperty sends to Enabled instead of to a field.
        /// </summary>
        const string Prop_Enabled = "$enabled";

        #region ISceneObject

        public string Type
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// A value of -1 means not read yet: Id loads it from UniqueId on first access, and
        /// RebuildId resets it.
        /// </summary>
        [HideInInspector]
        int m_id = -1;
        public int Id
        {
            get 
            {
                if (m_id == -1)
                {
                    UniqueId unId = GetComponent<UniqueId>();
                    m_id = unId.id;
                }
                
                return m_id; 
            }
        }

        public virtual EGameRules RulesType
        {
            get
            {
                // Unlike Id, the rules id is read from UniqueId on every call, and SceneRules
                // overrides this property.
                UniqueId unId = GetComponent<UniqueId>();
                
                return unId.rulesId;
            }
        }

        public Vec3 Pos
        {
            get
            {
                return new Vec3(transform.position.x, transform.position.y, transform.position.z);
            }
        }

        public Vec3 RotEuler
        {
            get { return new Vec3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z); }
        }

        public ISceneObject Parent
        {
            get
            {
                // Skips transforms that have no wrapper, so the result is the nearest ancestor
                // wrapper rather than always the direct parent, or null at the root.
                Transform par = transform.parent;
                while (par != null)
                {
                    SceneObjectWrapper wrapper = par.GetComponent<SceneObjectWrapper>();
                    if (wrapper == null)
                    {
                        par = par.parent;
                        continue;
                    }

                    return wrapper;
                }

                return null;
            }
        }

        public bool Updatable
        {
            // Objects marked static in Unity report themselves as not updatable.
            get { return !gameObject.isStatic; }
        }

        public bool Enabled
        {
            get
            {
                // activeInHierarchy is false also when a parent is off, so setting true may not
                // change it; the setter compares the object's own flag.
                return this.gameObject.activeInHierarchy;
            }
            set
            {
                if (this.gameObject == null) return;
                // OnEnabledChanged runs only when activeSelf actually flips, so setting the same
                // value twice fires no hook.
                if (this.gameObject.activeSelf != value)
                {
                    this.gameObject.SetActive(value);
                    OnEnabledChanged();
                }
            }
        }

        public Hashtable InitialProperties
        {
            get;
            set;
        }

        public bool InReplication
        {
            get;
            set;
        }

        public void Start()
        {
            // Order matters here: the replication flag is cleared and the subclass initialises
            // before the listener is told the object exists.
            InReplication = false;
            OnStart();
            NetGame.Instance.GameListener.OnSceneObjectAdded(this);
        }

        // Для того что-бы в inspector был чекбокс
        public void OnEnable()
        {
            OnObjEnable();
        }

        // Для того что-бы в inspector был чекбокс
        public void OnDisable()
        {
            OnObjDisable();
        }

        public void OnUpdate()
        {
        }

        public virtual void OnObjEnable()
        {
        }

        public virtual void OnObjDisable()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnSpawnLocalPlayer(MyItem avatar)
        {

        }

        public virtual void Init(Hashtable properties)
        {
        }

        public virtual void HandleEvent(int iEventId, Hashtable param) { }

        public bool IsHaveProperty(string strName)
        {
            // Type.GetField with only a name finds public fields, so properties and private fields
            // report false.
            return GetType().GetField(strName) != null;
        }
        public bool SetProperty(string strName, object val)
        {
            // Handled before the field lookup and without the change hooks; val must be a boxed
            // bool, otherwise reading Value throws.
            if (strName == Prop_Enabled)
            {
                Enabled = (val as bool?).Value;
                return true;
            }

            FieldInfo info = this.GetType().GetField(strName);
            if (info == null)
            {
                return false;
            }

            // FieldInfo.SetValue throws if val cannot be assigned to the field's type, and then
            // neither hook runs.
            info.SetValue(this, val);

            // The hook that receives the value runs before the hook that receives only the name.
            OnPropertyChangedWhithValue(strName, val);
            OnPropertyChanged(strName);

            return true;
        }

        protected virtual void OnPropertyChangedWhithValue(string strName, object val)
        {
        }

        protected virtual void OnPropertyChanged(string strName)
        {
        }

        public object GetProperty(string strName)
        {
            FieldInfo info = this.GetType().GetField(strName);

            // An unknown name returns null, just as a field that holds null does.
            if (info == null) return null;

            return info.GetValue(this);
        }

        public void RebuildId()
        {
            // All existing UniqueId components are removed at once, so Id will find only the new
            // one.
            if (null != gameObject.GetComponent<UniqueId>())
            {
                foreach (UniqueId _id in gameObject.GetComponents<UniqueId>())
                    DestroyImmediate(_id);
            }

            UniqueId id = gameObject.AddComponent<UniqueId>();
            id.RebuildId();

            // Clearing the cache first makes Id read the freshly built component.
            m_id = -1;
            m_id = Id;
        }

        public SceneObjectSerializeWrapper ToSerialize()
        {
            SceneObjectSerializeWrapper wrapper = new SceneObjectSerializeWrapper();
            wrapper.id = Id;
            wrapper.rulesType = (int)RulesType;
            wrapper.enabled = Enabled;
            // -1 stands for no ancestor wrapper.
            wrapper.parentId = Parent == null ? -1 : Parent.Id;
            wrapper.pos = Pos;
            wrapper.rot = RotEuler;
            wrapper.type = Type;
            wrapper.updatable = Updatable;

            wrapper.brothers = new List<int>();

            // GetComponents includes this wrapper too, so it is skipped and brothers lists only
            // the other wrappers on the same game object.
            SceneObjectWrapper[] brothers = this.GetComponents<SceneObjectWrapper>();
            foreach (var objWrapper in brothers)
            {
                if (objWrapper != this) wrapper.brothers.Add(objWrapper.Id);
            }

            List<SOPropertyWrapper> lsProperties = new List<SOPropertyWrapper>();

            FieldInfo[] infos = this.GetType().GetFields();
            foreach (var info in infos)
            {
                if (info.MemberType != MemberTypes.Field) continue;
                // Only public fields marked SynchProperty are exported.
                if (Attribute.IsDefined(info, typeof(SynchPropertyAttribute)) == false) continue;

                SOPropertyWrapper wr = new SOPropertyWrapper();
                wr.name = info.Name;
                wr.value = info.GetValue(this);

                // A null value is exported as a SceneObjectId with id -1, the same form as an
                // unset object reference.
                if (wr.value == null)
                {
                    wr.value = new SceneObjectId(){ id = -1 };
                }
                
                if (wr.value != null)
                {
                    // A reference to another wrapper is exported as a SceneObjectId that holds
                    // that object's Id, not as the component itself.
                    SceneObjectWrapper wrapperWalue = wr.value as SceneObjectWrapper;
                    if (wrapperWalue != null) wr.value = new SceneObjectId() { id = wrapperWalue.Id };
                }

                lsProperties.Add(wr);
            }

            wrapper.properties = lsProperties;

            return wrapper;
        }

        public void FromSerialize(SceneObjectSerializeWrapper wrapper)
        {
            throw new NotSupportedException();
        }

        #endregion ISceneObject


        /// <summary>
        /// Called from the Enabled setter after the active flag has changed, so Enabled already
        /// shows the new value.
        /// </summary>
        protected virtual void OnEnabledChanged()
        {
            ;
        }
    }
}
