/*
 * Shows the free spins count at a position, animates added spins and tells whether to hide the
 * spin button.
 */
using UnityEngine;

namespace MelriRia
{
    public interface IFreeSpinsContainer
    {
        bool shouldHideSpinButton { get; }
        void setPosition(Vector3 position);
        void setFreeSpins(int freeSpins);
        void playAddedFreeSpinsAnimation(int freeSpins, string machineTag);
    }
}
