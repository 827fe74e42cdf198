/*
 * Shows the remaining free-spin count in a text component and hides itself when the count is zero
 * or less. It starts hidden, and a positive count passed to setFreeSpins makes it visible.
 * playAddedFreeSpinsAnimation builds a retrigger screen tied to the same text object for extra
 * spins.
 */
using UnityEngine;

namespace MelriRia
{
    public class ThemedFreeSpinsContainer : MonoBehaviour, IFreeSpinsContainer
    {
        public GameObject freeSpinsTextObject;
        private ITextComponent freeSpinsTextComponent;
        public bool ShouldHideSpinButton = true;
        public bool shouldHideSpinButton { get{return ShouldHideSpinButton;} }

        void Start()
        {
            gameObject.SetActive(false);
            freeSpinsTextComponent = (ITextComponent)freeSpinsTextObject.GetComponent(typeof(ITextComponent));
        }

        public void setPosition(Vector3 position)
        {
            this.gameObject.transform.position = position;
        }

        public void playAddedFreeSpinsAnimation(int freeSpins, string machineTag)
        {
            // Zero or negative counts play no retrigger screen.
            if (freeSpins > 0)
            {
                RetriggerAnimationScreen.Consturct(freeSpins, freeSpinsTextComponent.gameObject, machineTag);
            }
        }
        
        
        public void setFreeSpins(int freeSpins)
        {
            if (0 < freeSpins)
            {
                this.gameObject.SetActive(true);
                freeSpinsTextComponent.text = freeSpins.ToString();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
