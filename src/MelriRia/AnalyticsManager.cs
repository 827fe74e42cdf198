/*
 * Collects game events and crash reports and forwards each one to FlurryAgent, to
 * GoogleAnalyticBridge and to the server's metrics/report_event endpoint. Crashes arrive through
 * two hooks that the constructor subscribes: the AppDomain unhandled-exception event and the
 * LogManager log feed. Both are turned into a "crash" event that carries the stack trace and the
 * reason. Each server report is built from the event's parameters plus the shared parameters held
 * by the instance, and on a key clash the event's own parameter wins. The single instance is
 * created lazily by sharedManager, and the player passed to setPlayer is what Reporter receives
 * when standard reports are built.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// General analytics manager that can support multiple analytic toolkit implementations
	/// Basically, the usage is to register each analytics toolkit implementation to the manager so the universal manager can use them
	/// Easy to eventually support many different implementations this way in a cleaner way
	/// </summary>
	public class AnalyticsManager
	{
		/// <summary>
		/// Created only when debug is false, and every call on it is reached only under that same
		/// condition.
		/// </summary>
		private FlurryAgent agent;
		
		/// <summary>
		/// setSharedParameter refuses a new key only when the dictionary already holds more than
		/// this many entries, so up to six shared keys can be stored.
		/// </summary>
		private const int MAX_PARAMS = 5;

		private const string STACK_TRACE_LOG_TAG = "stack_trace";

		public const string ATTRIBUTE_LABEL_KEY = "label";

		public static class AnalyticsParam
		{
			public const string INTERSTITIAL_PLACEMENT_PARAM = "placement";
			public const string INTERSTITIAL_PROVIDER_PARAM = "provider";
			public const string TO_APP_PARAM = "to_app_id";
		}

		public  static AnalyticsManager instance;

		private bool debug = false;

		private bool reportingFailure = false;

		private IPlayer player;

		/// <summary>
		/// Flurry gets the code string in place of any event name listed here (see customizeEvent);
		/// the server and the Google bridge still get the name itself.
		/// </summary>
		private static Dictionary<string, string> errorCodes = new Dictionary<string, string>(){	
			{"insufficient_coins", "500"},
			{"unable_to_play", "900"},
			{"low_download_speed", "907"},
			{"low_download_speed_server", "908"},
			{"no_internet", "1010"},
			{"low_disk_space", "1200"},
			{"error_downloading_gameprefab", "1300"},
			{"exception_inside_game", "3020"},
			{"max_response_time_exceeded", "7300"},
			{"staging_manifest_error_java_exception", "8010"},
			{"staging_manifest_error_file_not_found", "8015"},
			{"splash_manifest_error_file_not_found", "8020"},
			{"staging_manifest_error_string_error", "8030"}
		};

		readonly string applicationExceptionEvent = "crash";

		private GoogleAnalyticBridge googleAnalyticsAgent = new GoogleAnalyticBridge();

		public AnalyticsManager()
		{
			Debug.Log("Creating analytics manager singleton instance...");

			// The event hands over the exception typed as object, so the handler filters it before
			// use.
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(reportException);

			// Only Assert and Exception entries from this feed become crash reports; logReceived
			// drops the rest.
			LogManager.sharedManager.RegisterForLogs (logReceived);

			if (!debug)
			{
				agent = new FlurryAgent();
			}
		}

		/// <summary>
		/// Existing keys are always overwritten. A new key is added only while Count is at most
		/// MAX_PARAMS: with 5 entries a sixth is added, and with 6 a seventh is refused with a
		/// warning.
		/// </summary>
		public void setSharedParameter(string key, string value)
		{
			if(!sharedParameters.ContainsKey(key))
			{
				if(sharedParameters.Count > MAX_PARAMS)
				{
					LogManager.sharedManager.LogWarnning("Melriria shared params limit reached for key:" + key);
					
					return;
				}
				
				sharedParameters.Add(key, value);
			}
			
			else
			{
				sharedParameters[key] = value;
			}
		}
		
		public void removeSharedParameter(string key, string value)
		{
			if(sharedParameters.ContainsKey(key))
			{
				sharedParameters.Remove(key);
			}
		}
		
		public void ClearSharedParameters()
		{
			sharedParameters.Clear();
		}
		
		/// <summary>
		/// Pairs appended to every server report that does not already carry the same key; they
		/// never reach Flurry or the Google bridge.
		/// </summary>
		Dictionary<string,string> sharedParameters = new Dictionary<string, string>();
		
		/// <summary>
		/// Lazily creates the instance. Because the crash hooks are subscribed in the constructor,
		/// nothing is captured before the first call.
		/// </summary>
		public static AnalyticsManager sharedManager()
		{
			if (instance == null)
			{
				instance = new AnalyticsManager();
			}
			
			return instance;
		}
		
		public void setPlayer(IPlayer player)
		{
			this.player = player;
		}
		
		/// <summary>
		/// Pass the last exception to the analytics
		/// </summary>
		private void reportException(object sender,UnhandledExceptionEventArgs args)
		{

			// ExceptionObject is typed as object and may not be an Exception, so such values are
			// dropped instead of cast.
			if(args == null || args.ExceptionObject == null)
			{
				return;
			}

			if(!(args.ExceptionObject is Exception))
			{
				return;
			}

			// Any failure while reporting is caught and only written to the Unity log, so it does
			// not escape from inside the unhandled-exception handler.
			try
			{
				Exception exception = (Exception)args.ExceptionObject;
				reportException(exception,args.IsTerminating);
			}

			catch(Exception ex)
			{
				Debug.Log(ex.Message);
			}
		}

		/// <summary>
		/// Report a received log event
		/// </summary>
		private void logReceived(string logString, string stackTrace, LogType type)
		{
			if (type != LogType.Assert && type != LogType.Exception)
			{
				return;
			}

			try
			{
				reportException(logString, stackTrace);
			}

			catch(Exception ex)
			{
				Debug.Log(ex.Message);
			}
		}

		/// <summary>
		/// Sends the log text as "reason" and Unity's stack trace string under the stack_trace key.
		/// </summary>
		private void reportException(string logString, string stackTrace)
		{
			if(debug)
				return;

			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add(STACK_TRACE_LOG_TAG, stackTrace);
			parameters.Add("reason", logString);

			reportEventWithStandardParameters(applicationExceptionEvent, parameters); 
		}

		private void reportException(Exception exception , bool isTerminating)
		{
			if(debug)
				return;

			Dictionary<string, string> parameters = new Dictionary<string, string>();

			parameters.Add(STACK_TRACE_LOG_TAG, exception.StackTrace);
			// bool.ToString gives "True" or "False".
			parameters.Add("IsTerminating", isTerminating.ToString());
			parameters.Add("reason", exception.Message);
			parameters.Add("source", exception.Source);

			reportEventWithStandardParameters(applicationExceptionEvent, parameters); 
		}

		public void startSession()
		{
			if(debug)
				return;

			// The session key comes from the game config.
			agent.onStartSession(GameConfig.data.FLURRY_API_KEY);
		}
		
		public void endSession()
		{
			if(debug)
				return;

			agent.onEndSession();
		}
		
		/// <summary>
		/// Methods that the game can call directly to report an event.
		/// </summary>
		public void reportEvent(string event_tag, Dictionary<string, string> parameters = null )
		{
			// With no parameters, Flurry gets the bare event, and the server gets only the event
			// tag plus the shared parameters.
			if(parameters == null)
			{
				customEvent(event_tag);
				parameters = new Dictionary<string, string>();
			}

			else
			{
				customEvent(event_tag, parameters);
			}
			
			reportEventWithDataParameters(event_tag, parameters);
		}
		
		public void reportEventWithStandardParameters(string event_tag)
		{
			// The server receives the player-based report built by Reporter, while the sinks
			// receive only the event name.
			Dictionary<string,string> standardReport = Reporter.makeStandardReport(player);

			reportEventWithDataParameters(event_tag, standardReport);

			customEvent(event_tag);
		}
		
		public void reportEventWithStandardParameters(string event_tag, Dictionary<string,string> parameters)
		{	
			// The server gets the report that Reporter builds from the player and the parameters,
			// while Flurry gets the raw parameters.
			Dictionary<string,string> standardReport = Reporter.makeStandardReportWithParameters(player, parameters);

			reportEventWithDataParameters(event_tag, standardReport);

			customEvent(event_tag, parameters);
		}
		
		/// <summary>
		/// Sends the event with its parameters to the server
		/// </summary>
		void reportEventWithDataParameters(string event_tag, Dictionary<string,string> parameters)
		{
			try
			{
				if (!debug)
				{
					ServerRequest request = ServerRequest.createRequest();
					
					request.addField(ServerParameters.Event, event_tag);
					
					foreach(string key in parameters.Keys)
					{
						request.addField(key,parameters[key]);
					}
					
					// Shared values only fill gaps. If parameters already has "reason", a shared
					// "reason" is skipped.
					foreach(string key in sharedParameters.Keys)
					{
						if(!parameters.ContainsKey(key))
						{
							request.addField(key, sharedParameters[key]);
						}
					}

                    // The completion callback is empty, so the response is not inspected.
                    request.sendRequest("metrics/report_event", delegate (ServerResponse result) { });
				}
			}
			
			catch(Exception e)
			{
				// reportException(e, false) below goes back through this method. If that nested
				// send also throws, this flag makes its catch return, which stops the recursion
				// after one level.
				if(reportingFailure)
					return;

				reportingFailure = true;
				try
				{
					Dictionary<string,string> parameter = new Dictionary<string, string>();
					parameter["stack_trace"] = e.Message;
					agent.logEvent("report_event_ingnored", parameter);
					googleAnalyticsAgent.logEvent("report_event_ingnored");
					Debug.LogException(e);
					reportException(e, false);
				}
				finally
				{
					// Reset in finally so that a throw inside the fallback logging cannot leave
					// later failures silenced.
					reportingFailure = false;
				}
			}
		}

		/// <summary>
		/// Also writes the event name to LogManager, which the overload with properties does not
		/// do.
		/// </summary>
		void customEvent(string eventuak)
		{
			LogManager.sharedManager.Log(eventuak);
			
			if (!debug)
			{
				googleAnalyticsAgent.logEvent(eventuak);
				agent.logEvent(customizeEvent(eventuak));
			}
		}

		void customEvent(string eventuak, Dictionary<string,string> properties)
		{			
			if (!debug)
			{
				googleAnalyticsAgent.logEvent(eventuak);
				agent.logEvent(customizeEvent(eventuak), properties);
			}
		}
		/// <summary>
		/// Example: "no_internet" becomes "1010", while "level_start" is not in the table and is
		/// returned unchanged.
		/// </summary>
		string customizeEvent(string eventuak)
		{
			string customized = eventuak;
			if(errorCodes.ContainsKey(eventuak))
			{
				customized = errorCodes[eventuak];
			}
			
			return customized;
		}
	}
}
