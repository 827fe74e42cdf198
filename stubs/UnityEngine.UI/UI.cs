// Stand-in for Unity UI: the project's files only import the namespace UnityEngine.UI and use none of its types, so it holds one empty marker class.
namespace UnityEngine.UI
{
	public static class UIMarker
	{
	}
}
