/*
 * Three tracks named by position, from LeftMostTrack as 0 to RightTrack as 2.
 */
namespace MelriRia
{
    public enum eTrack
    {
        LeftMostTrack,
        MiddleTrack,
        RightTrack
    }
}
