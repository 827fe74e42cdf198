/// <summary>
/// Plain data holder for a coin pack: its tag, a dollars value, base coins and free bonus coins.
/// totalCoins is recomputed as their sum on each read, so 1000 coins plus 200 free gives 1200.
/// ToString prints the tag, the dollars with two decimals and only the base coin count.
/// </summary>
public class CoinPackData
{
    private string    m_coinPackTag;
    public string     coinPackTag
    {
        get { return m_coinPackTag; }
        set { m_coinPackTag = value; }
    }

    private double    m_dollars;
    public double     dollars
    {
        get { return m_dollars; }
        set { m_dollars = value; }
    }

    private int       m_coins;
    public int        coins
    {
        get { return m_coins; }
        set { m_coins = value; }
    }

    private int       m_freeCoins;
    public int        freeCoins
    {
        get { return m_freeCoins; }
        set { m_freeCoins = value; }
    }

    public int        totalCoins
    {
        get { return freeCoins + coins; }
    }

    public CoinPackData(string coinPackTag, double dollars, int coins, int freeCoins)
    {
        this.coinPackTag = coinPackTag;
        this.dollars = dollars;
        this.coins = coins;
        this.freeCoins = freeCoins;
    }

    public override string ToString()
    {
        return coinPackTag + " " + dollars.ToString("0.00") + " " + coins + " coins";
    }
}
