/*
 * Displays a coin balance on a text component, animating rises and applying drops at once. Create
 * builds a child GameObject under the given parent and binds the text target. From then on, every
 * set of the balance property writes the formatted number to that text, and the tween drives that
 * property frame by frame.
 */
using UnityEngine;

namespace MelriRia.GUI
{
    public class GUIBalanceComponent : MonoBehaviour
    {
        private long _balance;

        public long balance
        {
            get { return _balance; }
            // Every assignment rewrites the label, including each intermediate tween step.
            set
            {
                _balance = value;
                balanceTextComponent.text = Tools.getNumericFormatString(value);
            }
        }

        public tk2dTextMesh balanceLabel;

        private ITextComponent balanceTextComponent;

        public static GUIBalanceComponent Create(ITextComponent balanceLabel, GameObject parent)
        {
            GameObject balanceUIComponent = new GameObject("GUIBalanceComponent");

            balanceUIComponent.transform.parent = parent.transform;

            GUIBalanceComponent guiBalanceComponent = balanceUIComponent.AddComponent<GUIBalanceComponent>();

            guiBalanceComponent.Construct(balanceLabel);
            return guiBalanceComponent;
        }

        private void Construct(tk2dTextMesh balanceLabel)
        {
            this.balanceTextComponent = balanceLabel;
        }

        private void Construct(ITextComponent balanceTextComponent)
        {
            this.balanceTextComponent = balanceTextComponent;
        }

        public void setImmediate(long balance)
        {
            this.balance = balance;
        }

        /// <summary>
        /// Adds to the value currently shown, which may be partway through a rise. For example, if
        /// 100 is shown and 50 is added, the display animates to 150 over one second.
        /// </summary>
        public void addToDisplayedBalance(long change)
        {
            setBalance(_balance + change, 1f);
        }

        public void setBalance(long balance)
        {
            setBalance(balance, 1f);
        }

        public void setBalance(long balance, float riseAnimationDuration)
        {
            // Stops any running tween first, so an older animation cannot overwrite the new
            // target.
            Go.killAllTweensWithTarget(this);

            // An equal or lower value is applied without animation.
            if (balance <= _balance)
            {
                this.balance = balance;
            }
            else
            {
                GoTweenConfig config = new GoTweenConfig();

                LongTweenProperty property = new LongTweenProperty("balance", balance, false);

                config.addTweenProperty(property);
                config.setEaseType(GoEaseType.QuadOut);
                // QuadOut eases toward the target. The completion callback then assigns the exact
                // target value.
                GoTween tween = new GoTween(this, riseAnimationDuration, config, (t) =>
                {
                    this.balance = balance;
                });

                Go.addTween(tween);
            }
        }
    }
}
