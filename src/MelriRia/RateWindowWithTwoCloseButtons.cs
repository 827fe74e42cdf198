/*
 * Adds a second close button that runs the same onClose handler.
 */
namespace MelriRia
{
    public class RateWindowWithTwoCloseButtons : RateWindow
    {
        public tk2dUIItem secondCloseBtn;

        private void Start()
        {
            base.Start();
            secondCloseBtn.OnClick += onClose;
        }
    }
}
