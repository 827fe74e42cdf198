/*
 * Shows the three progressive jackpot tiers (bronze, silver and gold), each with its minimum bet
 * and current jackpot amount, and lets the player pick one. init copies a symbol's sprite onto the
 * jackpot sprites and fills each tier from the params array by type. It also subscribes that
 * tier's button and stores the completion callback. FixedUpdate keeps the jackpot amounts current
 * from the player. A tier button passes its minimum bet to the callback and closes the screen.
 */
using UnityEngine;

namespace MelriRia
{
    public class ProgressiveJackpotScreen : MonoBehaviour
    {
        public GameObject m_BronzeBet;
        public GameObject m_SilverBet;
        public GameObject m_GoldBet;
        public tk2dUIItem m_BronzeButton;
        public tk2dUIItem m_SilverButton;
        public tk2dUIItem m_GoldButton;
        public GameObject m_BronzeAmount; 
        public GameObject m_SilverAmount; 
        public GameObject m_GoldAmount;

        /// <summary>
        /// Each sprite is given the symbol's sprite collection and sprite name in init.
        /// </summary>
        public tk2dSprite[] jackpotsSprite;

        private ITextComponent m_BronzeText;
        private ITextComponent m_SilverText;
        private ITextComponent m_GoldText;

        private ITextComponent m_BronzeJackpotText;
        private ITextComponent m_SilverJackpotText;
        private ITextComponent m_GoldJackpotText;

        private IPlayer m_Player;

        /// <summary>
        /// Minimum bets per tier, passed to m_OnComplete on selection; a tier that is absent from
        /// the params keeps 0 and its button is never subscribed.
        /// </summary>
        private int m_bBronzeBet;
        private int m_bSilverBet;
        private int m_bGoldBet;

        System.Action<int> m_OnComplete;

        private Screen m_Screen;

        private void Awake()
        {
            m_BronzeText = (ITextComponent)m_BronzeBet.GetComponent(typeof(ITextComponent));
            m_SilverText = (ITextComponent)m_SilverBet.GetComponent(typeof(ITextComponent));
            m_GoldText = (ITextComponent)m_GoldBet.GetComponent(typeof(ITextComponent));

            m_BronzeJackpotText = (ITextComponent)m_BronzeAmount.GetComponent(typeof(ITextComponent));
            m_SilverJackpotText = (ITextComponent)m_SilverAmount.GetComponent(typeof(ITextComponent));
            m_GoldJackpotText = (ITextComponent)m_GoldAmount.GetComponent(typeof(ITextComponent));
            m_Screen = GetComponent<Screen>();
        }

        public void init(ProgressiveJackpotParams[] progressiveJackpots, IPlayer player, Symbol symbol, System.Action<int> onComplete)
        {
            // The symbol only supplies its sprite collection and name; it is hidden and then
            // destroyed once these have been copied.
            symbol.gameObject.SetActive(false);
            foreach (tk2dSprite jackpotSprite in jackpotsSprite)
            {
                jackpotSprite.SetSprite(symbol.sprite.Collection, symbol.spriteName);
            }
            Destroy(symbol.gameObject);
            
            m_Player = player;
            
            // Each entry configures one tier by type. For example, a BRONZE entry with minimumBet
            // 500 shows "500", stores 500 and makes the bronze button report 500. A repeated type
            // overwrites the bet and subscribes the handler a second time, so one click then runs
            // it twice.
            foreach(ProgressiveJackpotParams jackpotParams in progressiveJackpots)
            {
                if(jackpotParams.jackpotType == eJackpotType.BRONZE)
                {
                    m_BronzeText.text = jackpotParams.minimumBet.ToString();
                    m_bBronzeBet = jackpotParams.minimumBet;
                    m_BronzeJackpotText.text = Tools.getNumericFormatString(player.BronzeJackpot);
                    m_BronzeButton.OnClick += bronzeSelected;
                }
                else if(jackpotParams.jackpotType == eJackpotType.SILVER)
                {
                    m_SilverText.text = jackpotParams.minimumBet.ToString();
                    m_bSilverBet = jackpotParams.minimumBet;
                    m_SilverJackpotText.text = Tools.getNumericFormatString(player.SilverJackpot);
                    m_SilverButton.OnClick += silverSelected;
                }
                else if(jackpotParams.jackpotType == eJackpotType.GOLD)
                {
                    m_GoldText.text = jackpotParams.minimumBet.ToString();
                    m_bGoldBet = jackpotParams.minimumBet;
                    m_GoldJackpotText.text = Tools.getNumericFormatString(player.GoldJackpot);
                    m_GoldButton.OnClick += goldSelected;
                }
                else
                {
                    // Types other than the three tiers are logged and skipped.
                    LogManager.sharedManager.LogError(A.j.wg(68684));
                }
            }

            m_OnComplete = onComplete;
        }

        /// <summary>
        /// The chosen tier's minimum bet goes to the caller before the screen closes.
        /// </summary>
        private void bronzeSelected()
        {
            m_OnComplete(m_bBronzeBet);
            m_Screen.Close();
        }

        private void silverSelected()
        {
            m_OnComplete(m_bSilverBet);
            m_Screen.Close();
        }

        private void goldSelected()
        {
            m_OnComplete(m_bGoldBet);
            m_Screen.Close();
        }

        void FixedUpdate()
        {
            // Skipped until init has set the player; after that, all three amounts are read again
            // on every physics step, including tiers missing from the params.
            if(m_Player != null)
            {
                m_BronzeJackpotText.text = Tools.getNumericFormatString(m_Player.BronzeJackpot);
                m_SilverJackpotText.text = Tools.getNumericFormatString(m_Player.SilverJackpot);
                m_GoldJackpotText.text = Tools.getNumericFormatString(m_Player.GoldJackpot);
            }
        }

        void OnDestroy()
        {
            m_BronzeBet = null;
            m_SilverBet = null;
            m_GoldBet = null;
            m_BronzeButton = null;
            m_SilverButton = null;
            m_GoldButton = null;
            m_BronzeAmount = null;
            m_SilverAmount = null;
            m_GoldAmount = null;

            jackpotsSprite = null;

            m_BronzeText = null;
            m_SilverText = null;
            m_GoldText = null;

            m_BronzeJackpotText = null;
            m_SilverJackpotText = null;
            m_GoldJackpotText = null;

            m_Player = null;
        }
    }
}
