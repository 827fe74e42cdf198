/// <summary>
/// A win reports its kind and its coin amount as a long.
/// </summary>
public interface IWin
{
    MelriRia.WIN_TYPE getWinType();

    long getWinAmount();
}
