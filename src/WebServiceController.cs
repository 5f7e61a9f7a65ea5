/*
 * Posts form requests to the game's web service and reports the replies through events. Login and
 * InviteFriend build parameter sets, and their "sm" value picks the reply handler once
 * StartCallWebService's coroutine finishes. A successful login stores a token in a static field,
 * and later invite requests send it back.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WebServiceController : MonoBehaviour {
	private string wsFullPath = string.Empty;
	/// <summary>
	/// Static, so the token from a login is shared by every instance; it stays empty until a login
	/// reply has res "1".
	/// </summary>
	private static string webserviceToken = string.Empty;

	public event System.Action<JSONObject> OnLoginCompleted;
	public event System.Action<JSONObject> OnInviteCompleted;

	public void Login(string facebookToken)
	{
		Dictionary<string, string> parms = new Dictionary<string, string>();
		parms.Add("sm", "l");
		parms.Add("ft", facebookToken);	
		CallWebService(parms);
	}

	private void LoginCompleted(WWW www)
	{
		JSONObject response = new JSONObject(this.DecodeResponseMessage(www.text));
		// A failed request or a reply that is not JSON has no res field; the handlers still hear of it.
		JSONObject res = response.GetField("res");
		string result = res != null ? res.str : null;
		if(result =="1")
			webserviceToken = response["data"].GetField("wst").str;

		if(OnLoginCompleted != null)
			OnLoginCompleted(response);
	}

	private void InviteCompleted(WWW www)
	{
		JSONObject response = new JSONObject(this.DecodeResponseMessage(www.text));
		if(OnInviteCompleted != null)
			OnInviteCompleted(response);
	}

	public void InviteFriend(string facebookInviteData)
	{
		Dictionary<string, string> parms = new Dictionary<string, string>();
		parms.Add("sm", "if");
		parms.Add("ifd", facebookInviteData);
		parms.Add("wst", webserviceToken);
		// The Facebook token is read from the SDK at call time rather than passed in.
		parms.Add("ft", Facebook.Unity.AccessToken.CurrentAccessToken.TokenString);
		CallWebService(parms);
	}
	
	public void CallWebService(Dictionary<string, string> parms)
	{
		StartCoroutine(this.StartCallWebService(parms));
	}

	private void BuildURLVariable(WWWForm form, Dictionary<string, string> parms)
	{
		foreach(KeyValuePair<string, string> kvp in parms)
		{
			form.AddField(kvp.Key, kvp.Value);
		}
	}
		
	private IEnumerator StartCallWebService(Dictionary<string, string> parms)
	{	
		WWWForm urlRequest = new WWWForm();
		urlRequest.headers.Add("contentType", "application/x-www-form-urlencoded");
		this.BuildURLVariable(urlRequest, parms);
		
		WWW www = new WWW(wsFullPath, urlRequest);
		yield return www;
		// Replies are routed by the request's "sm" value; a request with any other value gets no
		// reply handler.
		switch(parms["sm"])
		{
		case "l":
			this.LoginCompleted(www);
			break;
		case "if":
			this.InviteCompleted(www);
			break;
		}
	}
	
	/// <summary>
	/// Returns the text unchanged; both reply handlers pass the reply through here before parsing
	/// it.
	/// </summary>
	private string DecodeResponseMessage(string msg)
	{
		return msg;
	}	
	
	public static string GetMessage(JSONObject jObj)
	{
		return jObj.GetField("msg").str;
	}
}
