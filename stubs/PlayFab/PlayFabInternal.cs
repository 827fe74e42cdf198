// Stand-in for the PlayFab SDK's PlayFab.Internal namespace: the Unicorn lobby files import it but call nothing from it (there is no PlayFab server), so only the namespace is kept.
namespace PlayFab.Internal
{
	static class NamespaceAnchor { }
}
