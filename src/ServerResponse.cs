/*
 * Copies the error and text from a BestHTTP request or a WWW into one shape for callbacks. Without
 * an HTTP response, only the exception message is kept, and if there is neither, both values stay
 * null.
 */
using BestHTTP;
using UnityEngine;

public class ServerResponse
{
	public ServerResponse(HTTPRequest request)
	{
		var response = request.Response;

		if (response != null)
		{
			error = response.error;
			text = response.text;
		}
		else if (request.Exception != null)
		{
			error = request.Exception.Message;
		}
	}

	public ServerResponse(WWW response)
	{
		error = response.error;
		text = response.text;
	}

	public string text
	{
		get
		{
			return _text;
		}
		set
		{
			_text = value;
		}
	}

	public string error
	{
		get
		{
			return _error;
		}
		set
		{
			_error = value;
		}
	}


    private string _error;
    private string _text;
}
