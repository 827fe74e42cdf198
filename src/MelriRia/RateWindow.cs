/*
 * Shows the app-rating prompt. Each button sends its own message to the UniRate instance and then
 * closes the screen.
 */
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class RateWindow : MonoBehaviour 
    {
        public tk2dUIItem closeBtn;
        public tk2dUIItem rateBtn;

        private Screen m_Screen;

        void OnDestroy()
        {
            closeBtn = null;
            rateBtn = null;

            m_Screen = null;
        }

        protected void Start()
        {
            m_Screen = GetComponent<Screen>();
           closeBtn.OnClick += onClose;
           // The rate button reacts on OnUp, while the close button reacts on OnClick.
           rateBtn.OnUp += onRate; 
        }

        private void onRate()
        {
            UniRate.Instance.SendMessage(A.j.wg(68751));
            m_Screen.Close();
        }

        /// <summary>
        /// Protected, so subclasses can hook extra close buttons to it.
        /// </summary>
        protected void onClose()
        {
            UniRate.Instance.SendMessage(A.j.wg(68794));
            m_Screen.Close();
        }
    }
}
