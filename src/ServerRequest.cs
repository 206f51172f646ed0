/*
 * One-shot HTTP POST helper. createRequest builds a fresh GameObject carrying this component, and
 * fields are added to its form before sending. A send call then starts a coroutine that waits for
 * the response, calls the completion or failure callback, and destroys the object. Each instance
 * therefore serves one send, and fields must be added before that send.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class ServerRequest : MonoBehaviour {

	public delegate void OnCompletion(WWW completedRequest);
	public delegate void OnFailure(WWW completedRequest);

	public static readonly string HOST_DEV = "203.0.113.10";
	public static readonly string HOST_MELRIRIA = "game-server.example";

	OnCompletion _serverCompletion;
	OnFailure _serverFailure;

	WWWForm _form = new WWWForm();

	public static ServerRequest createRequest() {
		GameObject req = new GameObject("ServerRequest");
		req.AddComponent( typeof(ServerRequest) );
		return req.GetComponent<ServerRequest>();
	}

	public void addField(string fieldName, int val) {
		_form.AddField(fieldName, val);
	}

	public void addField(string fieldName, string val) {
		_form.AddField(fieldName, val);
	}

	public void addFields(Dictionary<string, string> parameters) {
		foreach(KeyValuePair<string, string> pair in parameters) {
			_form.AddField(pair.Key, pair.Value);
		}
	}

	public void sendRequest(string requestUrl) {
		sendRequest(requestUrl, null, null);
	}

	public void sendRequest(string requestUrl, OnCompletion onCompletion) {
		sendRequest(requestUrl, onCompletion, null);
	}

	public void sendRequest(string requestUrl, OnCompletion onCompletion, OnFailure onFailure) {
		// requestUrl is a path under HOST_MELRIRIA, such as "loginguest.php".
		string url = string.Format("http://{0}/{1}", HOST_MELRIRIA, requestUrl);

		WWW www = new WWW(url, _form);
		_serverCompletion = onCompletion;
		_serverFailure = onFailure;
		StartCoroutine(getResult(www));
	}

	public void sendSessionRequest(string requestUrl, string sessionId, OnCompletion onCompletion) {
		string url = string.Format("http://{0}/{1}?PHPSESSID={2}", HOST_MELRIRIA, requestUrl, sessionId);
		
		WWW www = new WWW(url, _form);
		// No failure callback is set here, so _serverFailure keeps whatever it already held.
		_serverCompletion = onCompletion;
		StartCoroutine(getResult(www));
	}

	IEnumerator getResult(WWW www) {
		yield return www;
		// Success means the error is null or empty.
		if (www.error == null || www.error == string.Empty) {
			if (_serverCompletion != null) {
				_serverCompletion(www);
			}
		} else {
			if (_serverFailure != null) {
				_serverFailure(www);
			}
			string loggedUrl = www.url ?? string.Empty;
			// The query string is cut off before logging, so a PHPSESSID carried in the URL is not
			// written to the log.
			int queryStart = loggedUrl.IndexOf('?');
			if (queryStart >= 0) {
				loggedUrl = loggedUrl.Substring(0, queryStart);
			}
			Debug.Log ("error www: " + www.error + " --- " + loggedUrl);
		}
		// Runs on both paths, removing this object once the callbacks have returned.
		Destroy(gameObject);
	}
}
