/*
 * Marker interface for a lobby GUI; it declares no members.
 */
namespace MelriRia
{
    public interface ILobbyGUI
    {
    }
}
