/// <summary>
/// One ad's image and link, shown for five seconds by default.
/// </summary>
public class AdData
{
	public const int DEFAULT_DURATION_SEC = 5;

	public string ImageURL;
	public string AdURL;
	public int Duration_Sec = DEFAULT_DURATION_SEC;
}
