/// <summary>
/// Holds two parallel sets of flying sack tuning values: a regular set (probability, minimum
/// interval between sacks, minimum and maximum win) and a diamond set with the same four fields.
/// The parameterless constructor fills both sets through LoadDefaults. The copy constructor takes
/// all eight values from another instance, and since they are ints, later changes to either object
/// do not affect the other. The properties are plain getters and setters with no range checks, so
/// nothing keeps a minimum below its maximum or any value positive.
/// </summary>
public class FlyingSackData
{
    // ************************ Variables ************************ 
    private int m_probability;
    private int m_minIntervalBetweenSacks;
    private int m_minWinAmount;
    private int m_maxWinAmount;
    private int m_diamond_probability;
    private int m_diamond_minIntervalBetweenSacks;
    private int m_diamond_minWinAmount;
    private int m_diamond_maxWinAmount;

    // Constants
    public static readonly int DEFAULT_FLYING_SACK_MIN_WIN = 4;
    /// <summary>
    /// With the minimum above, the regular default win range is 4 to 8, and the diamond range below
    /// is 30 to 60; these are public static, so other code can read them without an instance.
    /// </summary>
    public static readonly int DEFAULT_FLYING_SACK_MAX_WIN = 8;
    public static readonly int DEFAULT_DIAMOND_MIN_WIN = 30;
    public static readonly int DEFAULT_DIAMOND_MAX_WIN = 60;

    /// <summary>
    /// These defaults are private instance fields, so only code inside this class reads them; the
    /// diamond probability default of 1200 is ten times the regular 120, while both minimum
    /// intervals default to 40.
    /// </summary>
    private readonly int DEFAULT_PROBABILITY = 120;
    private readonly int DEFAULT_MIN_INTERVAL = 40;
    private readonly int DEFAULT_DIAMOND_PROBABILITY = 1200;
    private readonly int DEFAULT_DIAMOND_MIN_INTERVAL = 40;

    // ************************ Properties ************************ 
    public int probability
    {
        get { return this.m_probability; }
        set { this.m_probability = value; }
    }
    public int minIntervalBetweenSacks
    {
        get { return this.m_minIntervalBetweenSacks; }
        set { this.m_minIntervalBetweenSacks = value; }
    }
    public int minWinAmount
    {
        get { return this.m_minWinAmount; }
        set { this.m_minWinAmount = value; }
    }
    public int maxWinAmount
    {
        get { return this.m_maxWinAmount; }
        set { this.m_maxWinAmount = value; }
    }
    public int diamond_probability
    {
        get { return this.m_diamond_probability; }
        set { this.m_diamond_probability = value; }
    }
    public int diamond_minIntervalBetweenSacks
    {
        get { return this.m_diamond_minIntervalBetweenSacks; }
        set { this.m_diamond_minIntervalBetweenSacks = value; }
    }
    public int diamond_minWinAmount
    {
        get { return this.m_diamond_minWinAmount; }
        set { this.m_diamond_minWinAmount = value; }
    }
    public int diamond_maxWinAmount
    {
        get { return this.m_diamond_maxWinAmount; }
        set { this.m_diamond_maxWinAmount = value; }
    }

    // ************************ Constructors ************************ 
    public FlyingSackData()
    {
        this.LoadDefaults();
    }

    /// <summary>
    /// Copies field by field, so other must not be null or a NullReferenceException is thrown; the
    /// diamond fields are copied in a different order than declared, which has no effect because
    /// each setter only assigns.
    /// </summary>
    public FlyingSackData(FlyingSackData other)
    {
        this.probability = other.probability;
        this.minIntervalBetweenSacks = other.minIntervalBetweenSacks;
        this.minWinAmount = other.minWinAmount;
        this.maxWinAmount = other.maxWinAmount;

        this.diamond_maxWinAmount = other.diamond_maxWinAmount;
        this.diamond_minIntervalBetweenSacks = other.diamond_minIntervalBetweenSacks;
        this.diamond_minWinAmount = other.diamond_minWinAmount;
        this.diamond_probability = other.diamond_probability;
    }

    //************************* Functions *************************
    public void LoadDefaults()
    {
        // Resets all eight values, so calling it again on an existing instance discards anything
        // set through the properties since construction.
        this.probability = DEFAULT_PROBABILITY;
        this.minIntervalBetweenSacks = DEFAULT_MIN_INTERVAL;
        this.maxWinAmount = FlyingSackData.DEFAULT_FLYING_SACK_MAX_WIN;
        this.minWinAmount = FlyingSackData.DEFAULT_FLYING_SACK_MIN_WIN;

        this.diamond_probability = DEFAULT_DIAMOND_PROBABILITY;
        this.diamond_minIntervalBetweenSacks = DEFAULT_DIAMOND_MIN_INTERVAL;
        this.diamond_minWinAmount = FlyingSackData.DEFAULT_DIAMOND_MIN_WIN;
        this.diamond_maxWinAmount = FlyingSackData.DEFAULT_DIAMOND_MAX_WIN;
    }
}
