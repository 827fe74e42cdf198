/*
 * Runs a page carousel. Start caches each page's ISwipeableAnimationObject, hides every page but
 * the first, and starts a coroutine that advances one page every m_PAGE_DISPALY_DURATION seconds.
 * Swipe callbacks from SwipeDetection stop that coroutine, tween to the next or previous page, and
 * restart it once the tween ends, so the timer counts again from the manual swipe. m_is_swiping
 * blocks any new move while a tween runs, and a page whose canBeSkipped returns false holds the
 * carousel on that page.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
    [RequireComponent(typeof(SwipeDetection))]
    public class SwipeAnimationComponent : MonoBehaviour
    {
        public GameObject[] m_SwipePages;
        public float m_SWIPE_DURATION;
        public float m_PAGE_DISPALY_DURATION;
        public float m_SWIPE_OFFSET;

        /// <summary>
        /// Index of the visible page; it changes only inside tween completion callbacks.
        /// </summary>
        private int m_current_page;
        /// <summary>
        /// Set before a tween starts and cleared in its completion, so overlapping swipes and timer
        /// ticks are ignored.
        /// </summary>
        private bool m_is_swiping;
        private SwipeDirection m_swipeDirection;

        /// <summary>
        /// Holds the running enumerator so StopCoroutine stops exactly that one; each restart
        /// replaces it with a new enumerator.
        /// </summary>
        IEnumerator m_co_slideAnimation;
        ISwipeableAnimationObject[] swipableAnimationObjects;

        IEnumerator slideAnimation()
        {
            while (true)
            {
                yield return new WaitForSeconds(m_PAGE_DISPALY_DURATION);

                // Every page needs an ISwipeableAnimationObject component, since this lookup is
                // used without a null check.
                bool shouldSwipe = swipableAnimationObjects[m_current_page].canBeSkipped();
                if (!m_is_swiping && m_SwipePages.Length > 1)
                {
                    if (shouldSwipe)
                    {
                        m_is_swiping = true;
                        // Wraps forward: with 3 pages, index 2 goes to 0.
                        int nextPage = (m_current_page + 1) % m_SwipePages.Length;

                        swipeAnimation(m_swipeDirection, nextPage, () =>
                        {
                            // The outgoing page is hidden only after the incoming tween ends, so
                            // both pages are visible while sliding.
                            m_SwipePages[m_current_page].SetActive(false);
                            m_current_page = nextPage;
                            m_is_swiping = false;
                        });
                    }
                }
            }
        }


        public void OnSwipeLeft()
        {
            // Swipe-left callbacks advance to the next page and animate with SwipeDirection.Right.
            bool shouldSwipe = swipableAnimationObjects[m_current_page].canBeSkipped();
            if (!m_is_swiping && m_SwipePages.Length > 1)
            {
                if (shouldSwipe)
                {

                    m_is_swiping = true;
                    int nextPage = (m_current_page + 1) % m_SwipePages.Length;
                    // The timer is stopped so it cannot fire during the tween; the completion
                    // callback restarts it with a fresh enumerator.
                    StopCoroutine(m_co_slideAnimation);

                    swipeAnimation(SwipeDirection.Right, nextPage, () =>
                    {
                        m_SwipePages[m_current_page].SetActive(false);
                        m_current_page = nextPage;
                        m_is_swiping = false;
                        m_co_slideAnimation = slideAnimation();

                        StartCoroutine(m_co_slideAnimation);
                    });
                }
            }
        }

        public void OnSwipeRight()
        {
            bool shouldSwipe = swipableAnimationObjects[m_current_page].canBeSkipped();
            if (!m_is_swiping)
            {
                if (m_SwipePages.Length > 1)
                {
                    if (shouldSwipe)
                    {

                        m_is_swiping = true;
                        int nextPage;
                        // Wraps backward: from page 0 to the last page.
                        if (m_current_page > 0)
                            nextPage = m_current_page - 1;
                        else
                            nextPage = m_SwipePages.Length - 1;
                        StopCoroutine(m_co_slideAnimation);

                        swipeAnimation(SwipeDirection.Left, nextPage, () =>
                        {
                            m_SwipePages[m_current_page].SetActive(false);
                            m_current_page = nextPage;
                            m_is_swiping = false;
                            m_co_slideAnimation = slideAnimation();

                            Coroutine coroutine = StartCoroutine(m_co_slideAnimation);
                        });
                    }
                }
            }
        }

        void swipeAnimation(SwipeDirection swipeDirection, int nextPage, System.Action onComplete)
        {
            // With offset 10 and the current page at x 0, Right (1) places the incoming page at
            // -10; the current page then tweens to 10 and the incoming page to 0. Left (-1)
            // mirrors this.
            int offsetMode;
            if (swipeDirection == SwipeDirection.Right)
                offsetMode = 1;
            else
                offsetMode = -1;


            m_SwipePages[nextPage].SetActive(true);
            // The incoming page is positioned relative to the current page before either tween
            // starts.
            m_SwipePages[nextPage].transform.localPosition = m_SwipePages[m_current_page].transform.localPosition - new Vector3(offsetMode * m_SWIPE_OFFSET, 0, 0);
            Vector3 from = new Vector3(m_SwipePages[m_current_page].transform.localPosition.x + offsetMode * m_SWIPE_OFFSET, m_SwipePages[m_current_page].transform.localPosition.y, m_SwipePages[m_current_page].transform.localPosition.z);
            Vector3 to = new Vector3(m_SwipePages[nextPage].transform.localPosition.x + offsetMode * m_SWIPE_OFFSET, m_SwipePages[nextPage].transform.localPosition.y, m_SwipePages[nextPage].transform.localPosition.z);
            GoTween t1 = m_SwipePages[m_current_page].transform.localPositionTo(m_SWIPE_DURATION, from);
            GoTween t2 = m_SwipePages[nextPage].transform.localPositionTo(m_SWIPE_DURATION, to);
            t1.play();
            t2.play();

            // Only the incoming tween signals completion; both tweens share the same duration.
            t2.setOnCompleteHandler((t) => { onComplete(); });
        }

        // Use this for initialization
        void Start()
        {
            SwipeDetection swipe = GetComponent<SwipeDetection>();
            swipe.OnSwipeLeft += OnSwipeLeft;
            swipe.OnSwipeRight += OnSwipeRight;

            swipableAnimationObjects = new ISwipeableAnimationObject[m_SwipePages.Length];

            for (int i = 0; i < m_SwipePages.Length; i++)
            {
                swipableAnimationObjects[i] = (ISwipeableAnimationObject)m_SwipePages[i].GetComponent(typeof(ISwipeableAnimationObject));

                // Every page except the first starts hidden.
                if (i > 0)
                    m_SwipePages[i].SetActive(false);
            }

            // Choosing the direction from the sign makes offsetMode * m_SWIPE_OFFSET negative in
            // both cases, so a timed advance always brings the next page in from the positive-x
            // side.
            if (m_SWIPE_OFFSET > 0)
                m_swipeDirection = SwipeDirection.Left;
            else
                m_swipeDirection = SwipeDirection.Right;

            m_current_page = 0;
            m_co_slideAnimation = slideAnimation();

            Coroutine coroutine = StartCoroutine(m_co_slideAnimation);

        }

    }
}
