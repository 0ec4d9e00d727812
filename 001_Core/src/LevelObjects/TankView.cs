/*
 * Drives how a tank model looks: which hat or mask it wears, whether the body and its attachment
 * slots are shown, and which particle children run. Weapon slots are found by a linear search over
 * m_weaponSlots, and SetHat and HideBody both use Slot5 as the hat mount. Both methods apply the
 * same rule to m_defaultHats: all are shown first, then those of the same kind (hat or mask) as
 * the active custom hat are hidden. A custom hat therefore replaces only the matching default
 * piece.
 */
using Core.Weapon;
using UnityEngine;

namespace LevelObjects
{
    public class TankView : MonoBehaviour {
        public Transform m_body;
        public Renderer m_bodyRenderer;
        public Transform m_cannon;
        public AudioClip m_audioMove;
        public Transform m_addBulletEffect;

        public Animator m_animator;

        public WeaponSlot[] m_weaponSlots;
        public Transform[] m_aimBones;
        public WeaponSlot m_activeWeapon;
        public Transform[] m_bodyView;
        public HatView[] m_defaultHats;
        public Transform m_effectBone;
        public Transform[] m_footBones;

        private Renderer m_viewRenderer;
        private HatView m_activeHat;

        /// <summary>
        /// Reports the body renderer's visibility as Unity computes it for cameras; a missing
        /// renderer counts as not visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                if (m_bodyRenderer == null)
                {
                    return false;
                }
                return m_bodyRenderer.isVisible;
            }
        }

        /// <summary>
        /// True only for Slot5 while a custom hat flagged m_isHat is worn, meaning that slot's look
        /// comes from the hat; masks and all other slots give false.
        /// </summary>
        public bool IsOwerrideVisual(StaticData.EWeaponSlotType slot)
        {
            if (slot == StaticData.EWeaponSlotType.Slot5 && m_activeHat != null && m_activeHat.m_isHat)
            {
                return true;
            }
            return false;
        }

        public void SetHat(int id)
        {
            // Ids at or past the end of Factory.Instance.m_hats are ignored and the current look
            // stays; zero and negative ids mean no custom hat.
            if(id >= Factory.Instance.m_hats.Length){
                return;
            }
            if(id<=0){
                if(m_activeHat!=null){
                    // The Slot5 children hidden for the hat are shown again.
                    Transform hatSlot = m_activeHat.transform.parent;
                    for (int i = 0; i < hatSlot.childCount; ++i)
                    {
                        hatSlot.GetChild(i).gameObject.SetActive(true);
                    }
                    Destroy(m_activeHat.gameObject);
                }
                m_activeHat = null;
                foreach(HatView view in m_defaultHats){
                    view.gameObject.SetActive(true);
                }
                return;
            }

            if(Factory.Instance.m_hats[id] == null){
                return;
            }

            // Every child of Slot5 is hidden, including the previous custom hat, which is
            // destroyed just below.
            WeaponSlot slot = GetWeaponSlot(StaticData.EWeaponSlotType.Slot5);

            for (int i = 0; i < slot.transform.childCount; ++i)
            {
                slot.transform.GetChild(i).gameObject.SetActive(false);
            }


            HatView instance = Instantiate(Factory.Instance.m_hats[id]);
            instance.transform.parent =slot.transform;
            instance.transform.localScale = Vector3.one;
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localPosition = Vector3.zero;

            // The old hat is destroyed only after the new one is in place; an id whose prefab
            // entry is null has already returned and keeps the old hat.
            if (m_activeHat != null)
            {
                Destroy(m_activeHat.gameObject);
                m_activeHat = null;
            }

            m_activeHat = instance;

            foreach (HatView view in m_defaultHats)
            {
                view.gameObject.SetActive(true);
            }


            // Example: a new hat with m_isHat true and m_isMask false hides the default hats and
            // keeps the default masks visible.
            foreach (HatView view in m_defaultHats)
            {
                if (view.m_isHat && m_activeHat.m_isHat)
                {
                    view.gameObject.SetActive(false);
                }

                if (view.m_isMask && m_activeHat.m_isMask)
                {
                    view.gameObject.SetActive(false);
                }
            }

        }

        public void HideBody(bool hide)
        {
            foreach (Transform view in m_bodyView)
            {
                view.gameObject.layer = hide ? 9 : 30; 

                // AlwaysAnimate keeps the Animator running while the body is hidden, so the pose
                // is current when it is shown again.
                m_animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            }

            // Renderers are touched only when the body renderer's state differs from the request,
            // so repeated calls with the same value skip the child MeshRenderer search.
            if (m_bodyRenderer.enabled != !hide)
            {
                m_bodyRenderer.enabled = !hide;

                MeshRenderer[] all = m_bodyRenderer.gameObject.GetComponentsInChildren<MeshRenderer>();

                foreach (MeshRenderer mr in all)
                {
                    mr.enabled = !hide;
                }
            }


            // Slot5 (the hat mount) and Slot6 are hidden and shown with the body; other weapon
            // slots are left as they are.
            foreach (WeaponSlot slot in m_weaponSlots)
            {
                if (slot.Type == StaticData.EWeaponSlotType.Slot6 || slot.Type == StaticData.EWeaponSlotType.Slot5)
                {
                    slot.gameObject.SetActive(!hide);
                }
            }

            if (hide)
            {
                foreach (HatView view in m_defaultHats)
                {
                    view.gameObject.SetActive(false);
                }

                if (m_activeHat != null)
                {
                    m_activeHat.gameObject.SetActive(false);
                }
            }
            else
            {
      
                if (m_activeHat != null)
                {
                    m_activeHat.gameObject.SetActive(true);
                }

                foreach (HatView view in m_defaultHats)
                {
                    view.gameObject.SetActive(true);
                }

                // Reapplies the SetHat rule; with no custom hat, all defaults stay shown.
                foreach (HatView view in m_defaultHats)
                {
                    if (m_activeHat == null)
                    {
                        break;
                    }
                    if (view.m_isHat && m_activeHat.m_isHat)
                    {
                        view.gameObject.SetActive(false);
                    }
                    if (view.m_isMask && m_activeHat.m_isMask)
                    {
                        view.gameObject.SetActive(false);
                    }
                }
            }

        }

 
        private void Start()
        {
            m_viewRenderer = m_body.GetComponent<Renderer>();
        }

        public void EnableParticles(bool bEnable) {

            for(int i=0;i<transform.childCount;i++)
            {
                // Only direct children are checked. A child with a ParticleSystem is toggled as a
                // whole GameObject, so its other components switch with it.
                ParticleSystem ps = transform.GetChild(i).GetComponent<ParticleSystem>();
                if (ps != null)
                {
                    ps.gameObject.SetActive(bEnable);
                }
            }
        }

        public WeaponSlot GetWeaponSlot(int type)
        {
            return GetWeaponSlot((StaticData.EWeaponSlotType)type);
        }

        /// <summary>
        /// Returns the first slot whose Type matches, or null if none does.
        /// </summary>
        public WeaponSlot GetWeaponSlot(StaticData.EWeaponSlotType type)
        {
            foreach (WeaponSlot slot in m_weaponSlots)
            {
                if (slot.Type == type)
                {
                    return slot;
                }
            }

            return null;
        }
    }

}
