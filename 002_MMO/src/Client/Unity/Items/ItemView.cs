/*
 * Unity component base for an item's scene view; subclasses set Item and may react to the end of a
 * game by overriding OnEndGame.
 */
using UnityEngine;

namespace MMO.Client.Unity.Items
{
    public class ItemView : MonoBehaviour
    {
        public MMO.Client.Unity.Item Item
        {
            get;
            protected set;
        }

        public virtual void OnEndGame()
        {
        }
    }
}
