/*
 * An interactor view with two private fields and only the base class's start behaviour.
 */
using UnityEngine;
using MMO.Common;
using MMO.Client.Unity;
using MMO.Client.Unity.Items;
using MMO.Client.Unity.Weapon;
using Core.Weapon;

namespace LevelObjects
{
    public class InteractorModuleRepair : InteractorView
    {
        private Core.Weapon.WeaponView m_module;
        private ItemView m_owner;
    }
}
