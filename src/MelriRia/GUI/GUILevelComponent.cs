/*
 * Writes level progress into a progress bar and two text labels passed to the constructor.
 */
using UnityEngine;

namespace MelriRia.GUI
{
    public class GUILevelComponent
    {
        public tk2dUIProgressBar scoreProgressBar;
        public ITextComponent levelLabel;
        public ITextComponent scoreLabel;

        public GUILevelComponent(tk2dUIProgressBar scoreProgressBar, ITextComponent levelLabel, ITextComponent scoreLabel)
        {
            this.scoreProgressBar = scoreProgressBar;
            this.levelLabel = levelLabel;
            this.scoreLabel = scoreLabel;
        }

        /// <summary>
        /// The bar is set to the score divided by the score needed to level up. The percent label
        /// is capped at 100 and is skipped when scoreLabel is null, while the bar must not be null.
        /// </summary>
        public void setScore(long score, int currentLevel)
        {
            scoreProgressBar.Value = (float)(score / LevelComponent.getLevelUpNeededScore(currentLevel));
            scoreProgressBar.useGUILayout = true;
            int percents = (int)Mathf.Min(100f, (float)(score / LevelComponent.getLevelUpNeededScore(currentLevel) * 100d));

            if (scoreLabel != null)
                scoreLabel.text = percents + "%";
        }

        /// <summary>
        /// levelLabel must not be null; unlike scoreLabel, it has no null check.
        /// </summary>
        public void setLevel(int level)
        {
            levelLabel.text = level.ToString();
        }
    }
}
