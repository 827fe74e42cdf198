// Stand-in for Facebook's MiniJSON: the project's files only import the namespace Facebook.MiniJSON and use none of its types, so it holds one empty marker class.
namespace Facebook.MiniJSON
{
	public static class MiniJSONMarker
	{
	}
}
