using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
    public partial class BonanzaBonusSelectionScreen
    {
        /// <summary>
        /// The bonuses the box can give: each is an asset bundle holding a bonus prefab of the same name.
        /// </summary>
        public List<string> bonusesNames = new List<string>();

        /// <summary>
        /// The box was pressed: it opens and cycles the bonus icons until stopped, then the drawn bonus is downloaded and started.
        /// </summary>
        private void onRegularBonusClicked()
        {
            // With an empty list, Random.Range(0, 0) returns 0 and indexing would throw. Here the
            // box stays enabled and nothing starts.
            if (bonusesNames.Count == 0)
            {
                LogManager.sharedManager.LogError("BonanzaBonusSelectionScreen has no bonuses to select from");
                return;
            }

            // The box is locked for the rest of this screen. The result is drawn before the spin,
            // and the spin only animates toward it.
            setEnabled(false);
            SoundManager.sharedManager().playEffect(openChestSound);

            string resultBonusName = bonusesNames[UnityEngine.Random.Range(0, bonusesNames.Count)];
            regularBonusBox.startRandomSpin(bonusesNames, resultBonusName, bonusIconSwitchSound, bonusSelectedSound, () => {
                openBonus(resultBonusName);
            });
        }
    }
}
