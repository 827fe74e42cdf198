// Stand-in for SimpleJSON: the project's files only import the namespace SimpleJSON and use none of its types, so it holds one empty marker class.
namespace SimpleJSON
{
	public static class SimpleJSONMarker
	{
	}
}
