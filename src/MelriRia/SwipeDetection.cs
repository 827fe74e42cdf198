/*
 * Turns a horizontal touch drag into a swipe event. It records where the first touch began and its
 * latest position. When that touch ends, it casts a ray from the start point; if the ray hits
 * m_swipeArea on layer 9 and the horizontal travel exceeds a tenth of the screen width, it raises
 * OnSwipeLeft for a rightward drag or OnSwipeRight for a leftward one. Only touch 0 is read.
 */
using UnityEngine;
using System;


namespace MelriRia
{
    public class SwipeDetection : MonoBehaviour
    {
        public Action OnSwipeLeft;
        public Action OnSwipeRight;

        public BoxCollider m_swipeArea;

        Vector3 m_mouseDownLocation;
        Vector3 m_mouseUpLocation;
        float m_minimumSwipeLength;

        void Start()
        {
            // Computed once in Start: a screen 1080 px wide gives 108 px.
            m_minimumSwipeLength = UnityEngine.Screen.width * 0.1f;
        }

        void Update()
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    m_mouseDownLocation = Input.GetTouch(0).position;
                }                
            }
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    m_mouseUpLocation = Input.GetTouch(0).position;
                }
            }
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    m_mouseUpLocation = Input.GetTouch(0).position;


                    RaycastHit raycastHit;
                    // Construct a ray from the coordinates where the touch began
                    Ray ray = Camera.main.ScreenPointToRay(m_mouseDownLocation);
                    // The ray starts from where the touch began, so the swipe counts only if it
                    // started on the area.
                    if (Physics.Raycast(ray, out raycastHit))
                    {
                        if (raycastHit.collider.gameObject.layer == 9)
                        {
                            if (raycastHit.collider == m_swipeArea)
                            {
                                // Converting to Vector2 drops z; only the x component is compared.
                                Vector2 recordedSwipe = m_mouseUpLocation - m_mouseDownLocation;
                                if (recordedSwipe.x > m_minimumSwipeLength)
                                {
                                    // Both handlers are invoked without a null check, so
                                    // subscribers must be present.
                                    OnSwipeLeft();
                                }
                                else if (recordedSwipe.x < -m_minimumSwipeLength)
                                {
                                    OnSwipeRight();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

}
