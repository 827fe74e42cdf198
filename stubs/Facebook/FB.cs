// Stand-in for the Facebook SDK's FB: initialises at once and calls back; a sign-in signs in a local player with an id
// and a token that it makes itself (no real account), kept as the SDK keeps its token, in a file under the app's data
// folder, until LogOut (the id stays for the next sign-in); app requests answer with an error.
using System;
using System.Collections.Generic;
using System.IO;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public static class FB
	{
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
		{
			if (onInitComplete != null) onInitComplete();
		}

		public static void Init(string appId, InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			// The app id and onHideUnity are ignored here. The SDK would initialise with this app
			// id in place of the one in its settings.
			Init(onInitComplete, onHideUnity);
		}

		public static void ActivateApp() { }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			// the same local player signs in again under the id it was first given, with a new token
			var id = File.Exists(AccessToken.file) ? File.ReadAllText(AccessToken.file).Split(' ')[0] : new Random().NextInt64(100000000000000, 999999999999999).ToString();
			if (!IsLoggedIn) File.WriteAllText(AccessToken.file, id + " " + Guid.NewGuid().ToString("N"));
			if (callback != null) callback(new FacebookResult());
		}

		public static void LogOut()
		{
			if (IsLoggedIn) File.WriteAllText(AccessToken.file, AccessToken.CurrentAccessToken.UserId);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			if (callback != null) callback(new FacebookResult { Error = "Not logged in" });
		}
	}

	public class AccessToken
	{
		internal static string file { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "facebook_token"); } }

		public static AccessToken CurrentAccessToken
		{
			get
			{
				var saved = File.Exists(file) ? File.ReadAllText(file).Split(' ') : new string[0];
				if (saved.Length < 2) return null;
				return new AccessToken { UserId = saved[0], TokenString = saved[1] };
			}
		}
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult { }
	public interface IAppRequestResult : IResult { }

	class FacebookResult : ILoginResult, IAppRequestResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
	}
}
