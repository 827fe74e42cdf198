// Stand-in for Unity UI's Button: the host's click invokes onClick while the button is active and interactable.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();
	}
}
