/*
 * Captures Unity log output into a bounded in-memory history and fans it out to subscribers. The
 * constructor hooks Unity's log callback, which forwards each message to the _registeredLogs
 * delegate. That delegate's first handler, OnUnityLog2, appends to the buffer, and handlers added
 * through RegisterForLogs run after it. Callers read the history either as copies or as one
 * formatted string.
 */
using System.Collections.Generic;
using System.Text;
using System;
using System.Diagnostics;
using Area730;

namespace MelriRia
{
	public class LogManager
	{
        /// <summary>
        /// Buffer cap: adding the 201st entry drops the oldest one, so at most 200 entries remain.
        /// </summary>
        public static readonly int MAX_NUMBER_OF_LOGS = 200;

        public static LogManager instance;
        bool _useLoggerInternally = true;
        List<LogData> _log_buffer;

        static public LogManager sharedManager
        {
            get
            {
                if (instance == null)
                {
                    instance = new LogManager();
                }

                return instance;
            }
        }
			
		Action<string, string, UnityEngine.LogType> _registeredLogs;
		private event Action<string, string, UnityEngine.LogType> OnLogsRegistered {
			add {
				_registeredLogs += value;
			}
			remove {
				_registeredLogs -= value;
			}
		}

		public void RegisterForLogs(Action<string, string, UnityEngine.LogType> action)
		{
			_registeredLogs += action;
		}

		public void deregisterForLogs(Action<string, string, UnityEngine.LogType> action)
		{
			_registeredLogs -= action;
		}
		
		private LogManager() {
			_log_buffer = new List<LogData>();
			// Debug.Log output reaches this callback, so messages sent through Log also end up in
			// the buffer.
			UnityEngine.Application.RegisterLogCallback(OnUnityLog);
			_registeredLogs += this.OnUnityLog2;
		}

		private void OnUnityLog(string message, string stackTrace, UnityEngine.LogType type) {
			_registeredLogs(message,stackTrace,type);
		}

		private void OnUnityLog2(string message, string stackTrace, UnityEngine.LogType type) {
			_log_buffer.Add(new LogData(message, stackTrace, type));
			if (_log_buffer.Count > MAX_NUMBER_OF_LOGS) {
				_log_buffer.RemoveAt(0);
			}
		}

		public List<LogData> getRecentLogs() {
			List<LogData> logs = new List<LogData>();
			// Each entry is copied so that callers cannot change the stored history.
			for(int i = 0; i < _log_buffer.Count; i++)
			{
				logs.Add(new LogData(_log_buffer[i]));
			}
			
			return logs;
		}

		public string getLogsAsString() {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < _log_buffer.Count; i++) {
				appendLogToStringBuilder(sb, _log_buffer[i], i+1);
			}
			
			return sb.ToString();
		}
		
		private void appendLogToStringBuilder(StringBuilder sb, LogData log, int logNumber) {
			string log_string;
			// Exceptions, errors and warnings are formatted with their stack trace; other log
			// types leave it out.
			if (log.type == UnityEngine.LogType.Exception || log.type == UnityEngine.LogType.Error || log.type == UnityEngine.LogType.Warning) {
				log_string = string.Format(A.j.wg(77419), log.type.ToString(),log.message, log.stack);
			}
			else {
				log_string = string.Format(A.j.wg(77476), log.type.ToString(),log.message);
			}
			sb.Append(log_string);
		}

		/// <summary>
		/// Messages go to Unity while _useLoggerInternally is set, which is its initial value.
		/// </summary>
		public void Log(object message) {
            if (_useLoggerInternally)
			    UnityEngine.Debug.Log(message);
			else {
				// This path skips Unity and calls the subscribers directly, passing a fixed stack
				// string.
				_registeredLogs(message.ToString(),A.j.wg(73037),UnityEngine.LogType.Log);
			}
		}
		
		public void LogError(object message) {
            if (_useLoggerInternally)
			    UnityEngine.Debug.LogError(message);
			else {
				_registeredLogs(message.ToString(),A.j.wg(73037),UnityEngine.LogType.Error);
			}
		}
		
		public void LogWarnning(object message) {
            if (_useLoggerInternally)
			    UnityEngine.Debug.LogWarning(message);
			else {
				_registeredLogs(message.ToString(),A.j.wg(73037),UnityEngine.LogType.Warning);
			}
		}
	}
}
