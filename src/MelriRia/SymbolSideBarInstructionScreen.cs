/*
 * Instruction pop-up for the symbol side bar. It shows a given sprite, and when either button is
 * clicked it closes its Screen component and raises OnClose. Click handlers are attached in Start.
 */
using UnityEngine;
using System;
using MelriRia;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class SymbolSideBarInstructionScreen : MonoBehaviour
    {

        public tk2dSprite sprite;
        Screen screen;

        public tk2dUIItem button;
        public tk2dUIItem closeButton;
        public Action OnClose;
        void Start()
        {
            button.OnClick += onClose;
            if (closeButton != null)
            {
                closeButton.OnClick += onClose;
            }
            screen = GetComponent<Screen>();
        }

        void onClose()
        {
            screen.Close();
            // OnClose is optional, so the screen also closes without a listener.
            if (OnClose != null)
            {
                OnClose();
            }
        }

        public void setSprite(int spriteID)
        {
            // With no sprite assigned, the call is ignored.
            if (sprite != null)
            {
                sprite.SetSprite(spriteID);
            }
        }
    }
}
