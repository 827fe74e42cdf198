/*
 * Side bar win screen with score text and a button; Close goes through the required Screen
 * component and destroys the object only when none is found.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class SymbolSideBarWinScreen : MonoBehaviour
    {
        public tk2dTextMesh scoreText;
        public tk2dUIItem button;

        public void Close()
        {
            Screen screen = GetComponent<Screen>();
            if (screen != null)
            {
                screen.Close();
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
