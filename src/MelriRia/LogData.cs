/*
 * Holds one log entry's message, stack trace and Unity log type; the copy constructor lets
 * LogManager hand out copies instead of its buffered entries.
 */
namespace MelriRia
{
	public class LogData {
		public string message;
		public string stack;
		public UnityEngine.LogType type;

		public LogData(string message, string stack, UnityEngine.LogType type) {
			this.message = message;
			this.stack = stack;
			this.type = type;
		}

		public LogData(LogData other) {
			this.message = other.message;
			this.stack = other.stack;
			this.type = other.type;
		}
	}
}
