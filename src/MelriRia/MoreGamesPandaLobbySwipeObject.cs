using UnityEngine;

namespace MelriRia
{

    /// <summary>
    /// A swipe page that always lets the carousel move past it.
    /// </summary>
    public class MoreGamesPandaLobbySwipeObject : MonoBehaviour, ISwipeableAnimationObject
    {
        public bool canBeSkipped()
        {
            return true;
        }
    }
}
