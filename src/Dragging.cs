/*
 * Lets a single touch drag this object sideways through its Rigidbody. A touch that begins on this
 * object's collider records the offset from object to touch, and moves then shift the object
 * horizontally. Ending or cancelling the touch, or any touch count other than one, releases it.
 */
using UnityEngine;

public class Dragging : MonoBehaviour 
{

	float		distance;
	bool		selected;
	Vector3 	MOffset;
	Transform 	toDrag;

	public GameObject rightBound;
	public GameObject leftBound;

	void FixedUpdate()
	{
		//touches functions
		if(Input.touchCount == 1)
		{
			Touch myTouch = Input.touches[0];	
			Vector3 touchPosition = myTouch.position;

            //touch began
            if (myTouch.phase == TouchPhase.Began)
		    {
				Ray ray = Camera.main.ScreenPointToRay(touchPosition);
				RaycastHit hit;
				//finds the nearest collider
				if (Physics.Raycast(ray, out hit))
				{
					if(hit.collider.gameObject == this.gameObject)
					{
						toDrag = hit.transform;
						// Depth from the camera, so the touch converts to a world point on the
						// object's plane.
						distance = hit.transform.position.z - Camera.main.transform.position.z;
						Vector3 v3 = new Vector3(touchPosition.x, touchPosition.y, distance);
						v3 = Camera.main.ScreenToWorldPoint(v3);
						MOffset = toDrag.position - v3;
						selected = true;
					}
				}
			}

           
            if (selected)
             {
             	if (myTouch.phase == TouchPhase.Moved)
                {
					Vector3 v3 = new Vector3(Input.mousePosition.x, Input.mousePosition.y);
					v3 = Camera.main.ScreenToWorldPoint(v3);

					// Only x follows the finger; y is held at the object's current height.
					v3.y = toDrag.position.y;

					MOffset.y = 0;
					Vector3 v33 = v3 + MOffset;

					// Clamped against the bounds' world positions, whereas DragLimit uses local
					// positions.
					if(v33.x>rightBound.transform.position.x)
					{
						v33.x = rightBound.transform.position.x;
					}

					if(v33.x<leftBound.transform.position.x)
					{
						v33.x = leftBound.transform.position.x;
					}

					toDrag.GetComponent<Rigidbody>().MovePosition(v33);
				}
             }


			if(selected)
			{
				//touch ends
				if(myTouch.phase == TouchPhase.Ended || myTouch.phase == TouchPhase.Canceled)
				{
					selected = false;
				}
			}

		}
		else
		{
			selected = false;	
		}
	}
}
