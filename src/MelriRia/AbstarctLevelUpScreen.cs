/*
 * Base of level-up screens. Create either finds the screen object or instantiates it. It then
 * hands the new level, the bonus amount and the close callback to the subclass's Construct before
 * returning the screen.
 */
using UnityEngine;

namespace MelriRia
{
    public abstract class AbstarctLevelUpScreen : MonoBehaviour
    {

        public const string LEVEL_UP_SCREEN_NAME = "LevelUpScreen";

        public delegate void OnClose();

        protected Screen screen;
        protected int newLevel;
        protected long bonusAmount;
        protected OnClose onCloseCallback;

        public abstract void Construct(int newLevel, long bonusAmount, OnClose onCloseCallback);

        public static AbstarctLevelUpScreen Create(bool useScenesInsteadOfScreens, int newLevel, long bonusAmount, string resourceRequestTag, OnClose onCloseCallback)
        {
            GameObject screenObject;
            // In scene mode the object must already be active in the loaded scene under
            // LEVEL_UP_SCREEN_NAME. Otherwise the prefab of that name is loaded for the resource
            // tag.
            if (useScenesInsteadOfScreens)
            {
                //The level up scene has just been added to the current scene
                screenObject = GameObject.Find(LEVEL_UP_SCREEN_NAME);
            } else
            {
                GameObject prefab = ResourceManager.sharedManager.LoadPrefab(LEVEL_UP_SCREEN_NAME, resourceRequestTag);
                screenObject = GameObject.Instantiate(prefab);
            }

            AbstarctLevelUpScreen levelUpScreen = screenObject.GetComponent<AbstarctLevelUpScreen>();
            levelUpScreen.Construct(newLevel, bonusAmount, onCloseCallback);
            return levelUpScreen;
        }
    }
}
