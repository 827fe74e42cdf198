namespace MelriRia
{
    // The three lanes of the monster truck bonus, left to right
    public enum eTrack
    {
        LeftMostTrack,
        MiddleTrack,
        RightTrack
    }
}
