/*
 * Swaps a background out and back again through a change and restore pair.
 */
namespace MelriRia
{
    public interface IBackgroundChanger
    {
        void ChangeBackground();
        void RestoreBackground();
    }
}
