/*
 * Key names for event, placement, image URL and action URL among server parameters.
 */
namespace MelriRia
{
	public static class ServerParameters
	{
		public const string Event = "event";
		public const string Placement = "placement";
		public const string ImageURL = "image_url";
		public const string ActionURL = "action_url";
	}
}
