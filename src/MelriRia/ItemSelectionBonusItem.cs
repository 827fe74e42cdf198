/*
 * Forwards clicks on an item's tk2d button to onItemPressed and passes the item itself. The
 * subscription happens in Start, so it only begins once the component is enabled and started.
 */
using MelriRia;

using UnityEngine;

using System;

namespace MelriRia {
    public class ItemSelectionBonusItem : MonoBehaviour {
        public tk2dUIItem button;
        public tk2dSprite sprite;
        public Animator animator;
        public Action<ItemSelectionBonusItem> onItemPressed;
        bool isPressable = true;

        void Start() {
            button.OnClick += handleClick;
        }

        void handleClick(){
            if (!this.isPressable) {
                return;
            }
            
            if (this.onItemPressed != null) {
                this.onItemPressed(this);
            }
        }
    }
}
