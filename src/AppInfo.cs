/// <summary>
/// Holds request paths; LIST_BANNERS_URL carries no leading slash.
/// </summary>
public static class AppInfo
{
    // Answers {"result": "<folder url of the lobby machine banners>"}
    public const string LIST_BANNERS_URL = "banners/list";
}
