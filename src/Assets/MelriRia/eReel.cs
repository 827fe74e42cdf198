namespace MelriRia
{
    // A reel (column) of the machine, numbered from the left; All stands for every reel at once.
    public enum eReel
    {
        Reel1 = 0,
        Reel2 = 1,
        Reel3 = 2,
        Reel4 = 3,
        Reel5 = 4,
        Reel6 = 5,
        All = -1
    }
}
