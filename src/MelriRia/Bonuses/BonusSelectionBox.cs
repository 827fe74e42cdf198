/*
 * Drives one selection box: Awake shows it closed with its icon and stop button hidden and wires
 * the stop button. startRandomSpin opens the box, shows the stop button and starts a coroutine
 * that flips random bonus icons every intervalBetweenImages seconds. Flipping ends when the stop
 * handler sets isStopped or when there is only one name. It then shows the result icon, plays the
 * selected sound, waits one second and calls OnComplete. Sprite names come from format strings
 * filled with the bonus name, or with the box type and an open or closed key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MelriRia.Bonuses
{
    public class BonusSelectionBox : MonoBehaviour
    {
        #region editorFields
        /// <summary>
        /// Its ToString value is inserted into the box sprite name, so enum member names have to
        /// match sprite names.
        /// </summary>
        public BONUS_BOX_TYPE boxType;

        public tk2dUIItem boxButton;

        public tk2dUIItem stopButton;

        /// <summary>
        /// The game icon renderer, which is replaced depending on the designated reward.
        /// </summary>
        public tk2dSprite gameIconSprite;

        /// <summary>
        /// The box renderer, which is replaced depending on the box type and opened/closed state.
        /// </summary>
        public tk2dSprite boxSprite;

        #endregion
        #region fieldsAndAccessors
        /// <summary>
        /// Seconds each icon stays visible before the next switch.
        /// </summary>
        public float intervalBetweenImages = .1f;

        /// <summary>
        /// Written only by the stop handler and read by the spin loop; once true, any later spin
        /// exits at its first check.
        /// </summary>
        private bool isStopped = false;
        #endregion

        private void Awake()
        {
            // The icon stays hidden until a spin starts, and the box begins in its closed sprite.
            gameIconSprite.gameObject.SetActive(false);
            stopButton.gameObject.SetActive(true);
            boxSprite.SetSprite(getBoxStringForBoxType(false));
            stopButton.gameObject.SetActive(false);

            stopButton.OnClick += delegate () {
                isStopped = true;
                // Disabling the button means further clicks do nothing.
                stopButton.enabled = false;
            };
        }

        public void startRandomSpin(List<string> bonusesNames, string resultBonusName, AudioClip switchIconSound, AudioClip BonusSelectedSound, Action OnComplete)
        {
            boxSprite.SetSprite(getBoxStringForBoxType(true));

            stopButton.gameObject.SetActive(true);
            StartCoroutine(randomSpinRoutine(bonusesNames, resultBonusName, switchIconSound, BonusSelectedSound, OnComplete));
        }

        private IEnumerator randomSpinRoutine(List<string> bonusesNames, string resultBonusName, AudioClip switchIconSound, AudioClip BonusSelectedSound, Action OnComplete)
        {
            stopButton.gameObject.SetActive(true);
            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to Count - 1; an empty list throws here.
            var tempString = getIconStringForBonus(bonusesNames[UnityEngine.Random.Range(0, bonusesNames.Count)]);
            gameIconSprite.SetSprite(tempString);
            gameIconSprite.gameObject.SetActive(true);
            yield return new UnityEngine.WaitForSeconds(intervalBetweenImages);
            // At least two names are needed, because the redraw below needs a different icon to be
            // possible.
            while (!isStopped && bonusesNames.Count > 1)
            {
                SoundManager.sharedManager().playEffect(switchIconSound);
                // Find an icon different than the current one:
                string nextString;
                // Redraws until the icon changes; with two names, e.g. A and B, the display simply
                // alternates.
                do
                {
                    nextString = getIconStringForBonus(bonusesNames[UnityEngine.Random.Range(0, bonusesNames.Count)]);
                } while (nextString.Equals(tempString));

                tempString = nextString;

                gameIconSprite.SetSprite(tempString);

                yield return new UnityEngine.WaitForSeconds(intervalBetweenImages);
            }

            // The result icon replaces whatever random icon was last, whether or not its name was
            // in the list.
            gameIconSprite.SetSprite(getIconStringForBonus(resultBonusName));

            SoundManager.sharedManager().playEffect(BonusSelectedSound);
            // One second lets the selected icon and sound register before OnComplete.
            yield return new UnityEngine.WaitForSeconds(1f);

            if (OnComplete != null)
            {
                OnComplete();
            }
        }

        private string getIconStringForBonus(string bonusName)
        {
            // The single placeholder is filled with the bonus name.
            return String.Format(Tools.LocalizedTextKeysStrings.BONANZA_BONUS_SELECTION_GAME_ICON_NAME_2, bonusName);
        }

        private string getBoxStringForBoxType(bool isOpen)
        {
            string type;
            if (isOpen)
            {
                type = Tools.LocalizedTextKeysStrings.BONANZA_BONUS_SELECTION_OPEN_BOX_NAME;
            }
            else
            {
                type = Tools.LocalizedTextKeysStrings.BONANZA_BONUS_SELECTION_CLOSED_BOX_NAME;
            }

            // Two placeholders: the box type's name, then the open or closed key.
            return String.Format(Tools.LocalizedTextKeysStrings.BONANZA_BONUS_SELECTION_BOX_NAME_2, boxType.ToString(), type);
        }
    }
}
