/*
 * The clickable, draggable sprite for one card, built on tk2d UI components. A tap raises
 * OnCardPressed. A drag lifts the card forward. On release the card snaps back to where the drag
 * started, and rays cast from the four corners of the drop point raise OnCardDropped with whatever
 * they hit. Whether the card then moves is decided by the handler; that move sets the card's final
 * position.
 */
using UnityEngine;

namespace MelriRia
{
    public class SolitaireCardGUI : MonoBehaviour
    {
        public System.Action<SolitaireCard> OnCardPressed;
        public System.Action<SolitaireCard, GameObject> OnCardDropped;


        private SolitaireCard m_solitaireCard;

        public eCardsColor m_CardColor;
        public eCardsSuit m_CardSuit;
        public eCardValue m_CardValue;

        /// <summary>
        /// Sprite name used for the face-down side.
        /// </summary>
        private string m_alsoBackCard = "card_back";

        private string m_textureName;

        private tk2dSprite m_sprite;
        private tk2dUIItem m_UIItem;
        private tk2dUIDragItem m_UIDragItem;

        private Vector3 m_startPosition;
        private Vector3 m_stopPosition;

        private float width;
        private float height;

        void Awake()
        {
            // This model is built from the inspector fields and is replaced when initCard is
            // called.
            m_solitaireCard = new SolitaireCard(m_CardColor, m_CardSuit, m_CardValue);
            m_UIItem = GetComponent<tk2dUIItem>();
            m_sprite = GetComponent<tk2dSprite>();
            m_UIDragItem = GetComponent<tk2dUIDragItem>();

            m_UIDragItem.OnReleaseAction += OnReleaseAction;
            m_UIDragItem.OnButtonDownStartAction += onCardStartDrag;
            m_UIDragItem.OnClick += onCardPressed;

            // The collider's size is read once and sets the corner offsets used by the drop rays.
            width = GetComponent<Collider>().bounds.size.x;
            height = GetComponent<Collider>().bounds.size.y;
        }

        public void initCard(SolitaireCard i_Card)
        {
            m_CardColor = i_Card.Color;
            m_CardSuit = i_Card.Suit;
            m_CardValue = i_Card.CardValue;
            m_solitaireCard = i_Card;

            // The sprite name is the value's integer, an underscore, then the lower-case suit
            // name. For example, value 12 with a suit named Spades gives "12_spades".
            m_textureName = ((int)m_CardValue).ToString() + "_" + i_Card.Suit.ToString().ToLower();
            m_sprite.SetSprite(m_textureName);

            m_solitaireCard.IsCardShown = i_Card.IsCardShown;
        }

        public eCardsSuit Suit
        {
            get { return m_solitaireCard.Suit; }
        }

        public SolitaireCard SolitaireCard
        {
            get { return m_solitaireCard; }
        }

        public eCardsColor Color
        {
            get { return m_solitaireCard.Color; }
        }

        public eCardValue CardValue
        {
            get { return m_solitaireCard.CardValue; }
        }

        public ICardPile CardPile
        {
            get { return m_solitaireCard.CardPile; }
            set { m_solitaireCard.CardPile = value; }
        }

        public void setCardActive(bool status)
        {
            // Turning the tk2dUIItem off stops the card from taking taps and drags.
            m_UIItem.enabled = status;
        }

        public void FlipCard()
        {
            // The sprite is chosen from the state before the flag is toggled. A shown card gets
            // the back sprite and a hidden one gets its face.
            if (m_solitaireCard.IsCardShown)
            {
                bool result = m_sprite.SetSprite(m_alsoBackCard);
            }
            else
            {
                bool result = m_sprite.SetSprite(m_textureName);
            }

            m_solitaireCard.IsCardShown = !m_solitaireCard.IsCardShown;
        }

        private void onCardPressed()
        {
            // A press also fires the drag-start action, which lifted the card. This puts it back
            // before the handler runs.
            transform.position = m_startPosition;
            OnCardPressed.Invoke(m_solitaireCard);
        }

        private void OnReleaseAction()
        {
            // The drop point is kept for the rays, then the card returns to its start. A legal
            // move repositions it afterwards.
            m_stopPosition = transform.position;
            transform.position = m_startPosition;
            calculateHit();
        }

        void onCardStartDrag()
        {
            m_startPosition = transform.position;
            // Moves the card 4.1 units along negative z so it stays in front of the others while
            // dragged.
            transform.position += new Vector3(0f, 0f, -4.1f);
        }

        //*****************************************************
        void calculateHit()
        {
            // Rays start at the top-right, top-left, bottom-right and bottom-left corners of the
            // drop point and point along +z for up to 1000 units.
            Ray ray1 = new Ray(m_stopPosition + new Vector3(width / 2, height / 2, 0), new Vector3(0f, 0f, 1f));
            Ray ray2 = new Ray(m_stopPosition + new Vector3(-width / 2, height / 2, 0), new Vector3(0f, 0f, 1f));
            Ray ray3 = new Ray(m_stopPosition + new Vector3(width / 2, -height / 2, 0), new Vector3(0f, 0f, 1f));
            Ray ray4 = new Ray(m_stopPosition + new Vector3(-width / 2, -height / 2, 0), new Vector3(0f, 0f, 1f));
            RaycastHit hit;
            ICardPile fromPile = CardPile;

            if (Physics.Raycast(ray1, out hit, 1000f))
            {
                OnCardDropped.Invoke(m_solitaireCard, hit.transform.gameObject);
            }

            // Each later ray fires only if CardPile is unchanged, so once a drop has moved the
            // card, no second drop is tried.
            if (CardPile == fromPile && Physics.Raycast(ray2, out hit, 1000f))
            {
                OnCardDropped.Invoke(m_solitaireCard, hit.transform.gameObject);
            }

            if (CardPile == fromPile && Physics.Raycast(ray3, out hit, 1000f))
            {
                OnCardDropped.Invoke(m_solitaireCard, hit.transform.gameObject);
            }

            if (CardPile == fromPile && Physics.Raycast(ray4, out hit, 1000f))
            {
                OnCardDropped.Invoke(m_solitaireCard, hit.transform.gameObject);
            }
        }
    }
}
