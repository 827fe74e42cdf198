namespace MelriRia
{
    // Marks a lobby's view; Lobby drives it through AbstractLobbyGUI, which implements it
    public interface ILobbyGUI
    {
    }
}
