using UnityEngine;
using MelriRia;

namespace MelriRia
{
    // The screen shown when the symbol side bar is full: its reward and a collect button.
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
