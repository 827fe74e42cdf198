// Stand-in for Prime31's plugins: the project's files only import the namespace Prime31 and use none of its types, so it holds one empty marker class.
namespace Prime31
{
	public static class Prime31Plugins
	{
	}
}
