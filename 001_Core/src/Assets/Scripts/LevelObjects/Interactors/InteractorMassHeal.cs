/*
 * Declares an empty class with no fields, methods or behaviour.
 */
using UnityEngine;

namespace Assets.Scripts.LevelObjects.Interactors
{
    class InteractorMassHeal
    {
    }
}
