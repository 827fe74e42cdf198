/*
 * Closes an informational screen when either of its two buttons is clicked; onClose asks the
 * Screen to close with an empty completion callback.
 */
using UnityEngine;

namespace MelriRia {
    public class WhatsNewScreen : MonoBehaviour {

        public tk2dUIItem closeButton;
        public tk2dUIItem checkItOutButton;
        private Screen screen;
            
        void Start () {
            this.screen = GetComponent<Screen>();
            closeButton.OnClick += onClose;
            checkItOutButton.OnClick += onClose;
        }

        public void onClose()
        {
            this.screen.Close( () => {} );
        }
    }
}
