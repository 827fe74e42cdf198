public partial class OddsData
{
    // field of a side experience's odds in the odds server's answer that names the side experience
    public static readonly string KEY_UNIQUE_NAME = "experienceName";
}
