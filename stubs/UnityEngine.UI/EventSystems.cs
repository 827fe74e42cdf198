// Stand-in for Unity's event system: the project's files only import the namespace UnityEngine.EventSystems and use none of its types, so it holds one empty marker class.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}
}
