/*
 * Kinds of asset bundle: lobby content or machine content.
 */
namespace MelriRia
{
    public enum AssetBundleType
    {
        Lobby,
        Machine
    }
}
