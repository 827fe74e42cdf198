/*
 * Wraps a single POST to the game server in a throwaway GameObject. createRequest spawns the
 * object, addField calls fill the form, and a send method builds the URL from HOST_MELRIRIA, sends
 * it and starts a coroutine that waits for the result. The coroutine passes the response to the
 * stored completion or failure callback, logs failures, and then destroys the GameObject, so each
 * instance serves one request. Fields must be added before sending, because the form is attached
 * to the request at send time.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ServerRequest : MonoBehaviour
{
	public delegate void OnCompletion(ServerResponse completedRequest);
	public delegate void OnFailure(ServerResponse completedRequest);

	public static readonly string HOST_MELRIRIA = A.j.wg(81226);
	private OnCompletion onCompletion;
	private OnFailure onFailure;
	/// <summary>
	/// There is one form per instance, shared by every addField call made before sending.
	/// </summary>
	private WWWForm postForm = new WWWForm();

	/// <summary>
	/// Clearing the delegates on destroy drops the references this object holds to its callers.
	/// </summary>
	void OnDestroy()
	{
		onCompletion = null;
		onFailure = null;
	}
		
	public static ServerRequest createRequest()
	{
		GameObject script = new GameObject(A.j.wg(80996));
		return script.AddComponent<ServerRequest>();
	}

	public void addField(string fieldName, int val)
	{
		postForm.AddField(fieldName, val);
	}

	public void addField(string fieldName, string val)
	{
		// A null name or value is logged and the field is skipped, so the rest of the form is
		// still sent.
		if(fieldName == null || val == null)
		{
			MelriRia.LogManager.sharedManager.LogWarnning(string.Format(A.j.wg(81023), fieldName, val));
			return;
		}

		postForm.AddField(fieldName, val);
	}

	public void addFields(Dictionary<string, string> parameters)
	{
		foreach (KeyValuePair<string,string> param in parameters)
		{
			addField(param.Key, param.Value);
		}
	}

	public void sendRequest(string requestUrl)
	{
		sendRequest(requestUrl, null, null);
	}

	public void sendRequest(string requestUrl, OnCompletion onCompletion)
	{
		sendRequest(requestUrl, onCompletion, null);
	}

	/// <summary>
	/// The URL is built from the host and requestUrl, then the form is attached before Send.
	/// </summary>
	public void sendRequest(string requestUrl, OnCompletion onCompletion, OnFailure onFailure)
	{
		string url = string.Format(A.j.wg(81140), HOST_MELRIRIA,requestUrl);
		var request = new BestHTTP.HTTPRequest(new System.Uri(url), BestHTTP.HTTPMethods.Post);   
		request.SetFields(postForm);
		request.Send();
		this.onCompletion = onCompletion;
		this.onFailure = onFailure;
		
		StartCoroutine(getResult(request));
	}
	
	public void sendSessionRequest(string requestUrl, string sessionId, OnCompletion onCompletion)
	{
		string url = string.Format(A.j.wg(81169), HOST_MELRIRIA,requestUrl,sessionId);
		var request = new BestHTTP.HTTPRequest(new System.Uri(url), BestHTTP.HTTPMethods.Post);   
		request.SetFields(postForm);
		request.Send();
		this.onCompletion = onCompletion;
		StartCoroutine(getResult(request));
	}

	IEnumerator getResult(BestHTTP.HTTPRequest www)
	{
		// HTTPRequest can be yielded as a coroutine, which resumes once the request stops running.
		yield return StartCoroutine(www);
		
		// Only the Finished state counts as completion. Error, Aborted and any other end state
		// call onFailure first and are then logged according to the state.
		if (www.State == BestHTTP.HTTPRequestStates.Finished)
		{
			if (onCompletion != null)
				onCompletion(new ServerResponse(www));
		}
		else
		{
			if (onFailure != null)
				onFailure(new ServerResponse(www));
			
			if (www.State ==  BestHTTP.HTTPRequestStates.Error)
				Debug.LogError(A.j.wg(90044) + www.Uri);
			else if (www.State == BestHTTP.HTTPRequestStates.Aborted)
				Debug.LogError(A.j.wg(90141) + www.Uri); 
			else
				Debug.LogError(A.j.wg(90214) + www.Uri); 
		}

		// One frame passes after the callbacks run before the GameObject is destroyed.
		yield return null;
		
		Destroy(this.gameObject);
		
	}

	IEnumerator getResult(WWW www)
	{
        yield return www;
        
		if(!string.IsNullOrEmpty(www.error))
		{
			if(onFailure != null)
				onFailure(new ServerResponse(www));
			
			Debug.LogError(A.j.wg(90214) + www.error + A.j.wg(90237) + www.url);
		}
		else
		{
			if (onCompletion != null)
				onCompletion(new ServerResponse(www));
		}

        yield return null;

        Destroy(this.gameObject);
	}
}
