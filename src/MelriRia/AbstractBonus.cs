using System;
using UnityEngine;

namespace MelriRia
{
    public enum BonusType
    {
        LUCK,
        SKILL
    }

    // Base of every bonus game: the "BonusScreen" prefab of a machine carries one.
    // The machine sets the instructions flag, the resource tag and the bonus denominator, then calls StartBonus;
    // the bonus calls onBonusEnd with the final score when it is over.
    public abstract class AbstractBonus : MonoBehaviour, IBonus
    {
        /// <summary>
        /// Only SetBonusDenominator replaces this, and only with a positive value. Zero or negative
        /// input keeps the current value, which is 25 unless changed.
        /// </summary>
        public int LOWEST_BONUS_DENOMINATOR = 25;
        protected string resourceRequestTag = string.Empty;
        [SerializeField]
        private bool shouldShowInstructions = false;

        public bool ShouldShowInstructions
        {
            get { return shouldShowInstructions; }
            set { shouldShowInstructions = value; }
        }

        public void SetResourceRequestTag(string tag)
        {
            resourceRequestTag = tag;
        }

        public void SetBonusDenominator(int denominator)
        {
            if (denominator > 0)
            {
                LOWEST_BONUS_DENOMINATOR = denominator;
            }
        }

        /// <summary>
        /// Luck unless a subclass overrides it.
        /// </summary>
        public virtual BonusType getBonusType()
        {
            return BonusType.LUCK;
        }

        public abstract void StartBonus(int scoreAmount, Action<int> onBonusEnd);
    }
}
