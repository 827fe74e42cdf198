// Stand-in for Unity's UnityEngine.Assertions.Assert: the project's files only import its namespace and call none of its members, so the class is empty.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}
