// A side experience's win: a WIN_TYPE.SIDE_EXPERIENCE win that tells which side experience it is.
namespace MelriRia
{
    public interface ISideExperienceWin : IWin
    {
        /// <summary>
        /// Narrows the win beyond getWinType, which on its own cannot tell side experiences apart.
        /// </summary>
        SIDE_WIN_TYPE getSideWinType();
    }
}
