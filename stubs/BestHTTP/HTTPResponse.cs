// Working replacement for BestHTTP's HTTPResponse: the status, message and body of a real HTTP answer.
using System.Text;

namespace BestHTTP
{
	public class HTTPResponse
	{
		string dataAsText;

		internal HTTPResponse(int statusCode, string message, byte[] data)
		{
			StatusCode = statusCode; Message = message; Data = data;
		}

		public int StatusCode { get; private set; }
		public string Message { get; private set; }
		public byte[] Data { get; private set; }
		public bool IsSuccess { get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; } }

		// The project's ServerResponse reads these two: the body as text, and "<status> <message>" when the status is not a success.
		public string text
		{
			get
			{
				if (dataAsText == null)
				{
					int skip = Data.Length >= 3 && Data[0] == 0xEF && Data[1] == 0xBB && Data[2] == 0xBF ? 3 : 0;
					dataAsText = Encoding.UTF8.GetString(Data, skip, Data.Length - skip);
				}
				return dataAsText;
			}
		}
		public string error { get { return IsSuccess ? null : StatusCode + " " + Message; } }
	}
}
