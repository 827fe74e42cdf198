/*
 * Fetches a banner base path from the server and builds per-machine banner file paths from it.
 * getBannersPath sends the request, and the response handler stores the path, sets
 * canBannersBePlaced and then runs onComplete.
 */
using System;
using MelriRia;

public class LobbyBannersHandler
{
	public static Action onComplete = null;
	private static string bannersPath;
	public static bool canBannersBePlaced = false;

	public static void getBannersPath(IPlayer player)
	{
		ServerRequest sr = Reporter.getStandardServerRequest(player);
		sr.sendRequest(AppInfo.LIST_BANNERS_URL, response);
	}


	public static string getBannerPathForMachine(string machineName)
	{
		// Before a successful response, bannersPath is null and the result begins with the slash
		// alone, e.g. "/slot1_banner.png".
		return bannersPath + "/" + machineName + "_banner.png";
	}

	private static void response(ServerResponse response)
	{
		LogManager.sharedManager.Log ("BANNERS RESPONSE: " +response.text);
		JSONObject jsonResponse = new JSONObject (response.text, false);
		if(jsonResponse)
		{
			JSONObject jsonResult = jsonResponse.GetField("result");
			if (jsonResult)
			{
				bannersPath = jsonResult.str;
				canBannersBePlaced = true;
				if(onComplete!= null)
				onComplete();
			}
		}
	}
}
