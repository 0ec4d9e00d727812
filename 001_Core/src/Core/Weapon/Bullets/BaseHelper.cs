/*
 * Shows a helper object for a weapon controller and keeps that controller as its owner, then hides
 * the object again.
 */
using UnityEngine;
namespace Core.Weapon.Bullets
{
    public class BaseHelper:MonoBehaviour
    {
        public WeaponController Owner { get; private set; }
        public virtual void Show(WeaponController weapon)
        {
            // Owner is set before activation so that anything reacting to it sees the new weapon;
            // Hide leaves Owner unchanged.
            Owner = weapon;
            gameObject.SetActive(true);
        }    
        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
