namespace MelriRia
{
    public partial class GameConfig
    {
        // Pause caller id used while the Facebook plugin covers the game
        public string PAUSE_FB_PLUGIN { get { return PauseManager.PAUSE_CALLER_FB; } }
    }
}
