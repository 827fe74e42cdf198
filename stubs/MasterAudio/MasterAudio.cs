// Stand-in for Dark Tonic's MasterAudio: the project's files only import its namespace and call none of its members, so the class is empty.
namespace DarkTonic.MasterAudio
{
	public class MasterAudio : UnityEngine.MonoBehaviour
	{
	}
}
