// Stand-in for LitJson: the project's files only import the namespace LitJson and use none of its types, so it holds one empty marker class.
namespace LitJson
{
	public static class LitJsonMarker
	{
	}
}
