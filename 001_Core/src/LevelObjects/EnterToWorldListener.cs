/*
 * On Start, tells the game that world loading has finished, then destroys its own game object with
 * zero delay.
 */
using UnityEngine;

namespace LevelObjects
{
    public class EnterToWorldListener : MonoBehaviour
    {
        private void Start()
        {
            Core.Game.Instance.OnLoadingWorldComplite();
            EntryPoint.AppEntry.DestroyGameObject(gameObject, 0.0f);
        }
    }
}
