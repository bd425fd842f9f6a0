/*
 * Sends typed service requests to the server over HTTP with WWW and hands the parsed responses to
 * callbacks. The static sendRequest sets the shared password and checks reachability, then passes
 * the request to the instance stored by Awake. That instance serializes the request to JSON, signs
 * it, posts it as a form and starts a polling coroutine. When the download finishes, the coroutine
 * checks the status header and the WWW error. handleResponse then checks the required headers,
 * picks a parser from the response's message-type header, and calls the success or the error
 * callback. _CorutineCounter counts the coroutines in flight for isBusy.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SimpleJSON;
using com.valnoza.services;

public class HandleServerRequestsHTTP : MonoBehaviour
{
    /// <summary>
    /// The success path passes the parsed response; every error path in this class passes null.
    /// </summary>
    public delegate void Callback(ServiceResponse response = null);

	/// <summary>
	/// When true, a missing message-type, version or sig response header marks the response as
	/// failed in handleResponse.
	/// </summary>
	private const bool CHECK_HEADERS = true;
    private const bool CHECK_SIGNATURE = false;
  
	/// <summary>
	/// Form field names for the request body built in handleRequest.
	/// </summary>
	private const string KEY_MESSAGE_TYPE_ID = "msg_type_id";
	private const string KEY_DEVICE_VERSION = "device_version";
	private const string KEY_JSON_PAYLOAD = "json_payload";
	private const string KEY_SIG = "sig";
    private const string KEY_VERSION = "version";

    private const string HEADER_KEY_STATUS = "HTTPSTATUSCODE";
    private const string HEADER_KEY_MESSAGE_TYPE_ID = "MSG_TYPE_ID";
    private const string HEADER_KEY_VERSION = "VERSION";
    private const string HEADER_KEY_SIG = "SIG";
    private const string HEADER_CONTENT_ENCODING = "CONTENT-ENCODING";

    /// <summary>
    /// Set in Awake. sendRequest dereferences it whenever the network is reachable, so a component
    /// must have run Awake before the first online call.
    /// </summary>
    private static HandleServerRequestsHTTP _Instance;

    /// <summary>
    /// Shared by every request. sendRequest overwrites it and handleRequest reads it synchronously
    /// right after, so the signature uses the value just set.
    /// </summary>
    private static string _Password = string.Empty;

    /// <summary>
    /// Incremented when sendHTTPRequest starts and decremented when it runs to its end; isBusy
    /// reports whether it is above zero.
    /// </summary>
    private static int _CorutineCounter = 0;

    void Awake()
    {
		// With several components, the last one to run Awake receives all requests.
		_Instance = this;
    }
    
    public static bool IsAlive()
    {
        return _Instance != null;
    }

    [ContextMenu("Send Test Call")]
    public void sendTestCall()
    {
        var call = new com.valnoza.services.account.TestTakesTimeRequest();
        sendRequest(call, null, null, false);
    }
	
    /// <summary>
    /// All failures here report synchronously through the error callback with a null response,
    /// before any coroutine starts.
    /// </summary>
    public static void sendRequest(ServiceRequest request, Callback successCallback, Callback errorCallback, bool usePassword = true)
	{
        if (request == null)
        {
			UnityEngine.Debug.LogError("HandleServerRequestsHTTP: ERROR, Given request is NULL");
            InvokeErrorCallback(request, errorCallback, null);
            return;
        }

        // With usePassword false the signature is computed over an empty password, as the
        // context-menu test call does.
        if (usePassword)
		    _Password = (string) GeneralManager.GetPlayerPassword();
		else
			_Password = string.Empty;

		if(!NetworkAccess)
		{
			UnityEngine.Debug.LogError("HandleServerRequestsHTTP: No network connection, could not send request with type: " + request);
			InvokeErrorCallback(request, errorCallback, null);
		}
		else
		{
			_Instance.handleRequest(request, successCallback, errorCallback);
		}
    }

    /// <summary>
    /// The payload is the request's JSON written by WriteTo. The signature covers the message type,
    /// the password and that exact payload string, so the form must carry the same payload text
    /// that was signed.
    /// </summary>
    private void handleRequest(ServiceRequest request, Callback successCallback, Callback errorCallback)
	{
		JSONClass json = new JSONClass();
		request.WriteTo(json);
		string payload = json.ToString();
		
		// Lowercased so the hex case of the signature is fixed whatever CalculateSignatureString
		// returns.
		string sig = request.CalculateSignatureString(request.MessageType, _Password, payload).ToLower() ;
		
		WWWForm form = new WWWForm();
		form.AddField(KEY_MESSAGE_TYPE_ID, request.MessageType.ToString());
		form.AddField(KEY_JSON_PAYLOAD, payload);
		form.AddField(KEY_SIG, sig);
        form.AddField(KEY_VERSION, GeneralManager.getAPIVersionNumberString());

		UnityEngine.Debug.Log("HandleServerRequestsHTTP: Trying To Send Request: " + request.Name + " Type:  " + request.MessageType + " To URL: " + request.getRestfulURL() + " with payload: " + payload + " sig: " + sig + " version: " + GeneralManager.getAPIVersionNumberString());
		
		// The coroutine runs on this MonoBehaviour, so disabling or destroying its GameObject
		// stops in-flight requests without any callback.
		StartCoroutine(sendHTTPRequest(request, form, successCallback, errorCallback));
    }
	
	private IEnumerator sendHTTPRequest(ServiceRequest request, WWWForm form, Callback successCallback, Callback errorCallback)
	{
		_CorutineCounter++;
		
		float timer = 0f;
		
		// Left empty, so no extra request headers are sent and the debug loop below has nothing to
		// print.
		Dictionary<string, string> headers = new Dictionary<string, string>();

        WWW www;

        // WWW with null post data issues a GET; with form.data it issues a POST.
        if (form == null)
        {
            Debug.Log("URL ::::::" + request.getRestfulURL());
            www = new WWW( request.getRestfulURL(), null, headers);
        }
        else
        {
            www = new WWW( request.getRestfulURL(), form.data, headers);
        }

		if(UnityEngine.Debug.isDebugBuild)
		{
			foreach(KeyValuePair<string, string> pair in headers)
			{
				UnityEngine.Debug.Log("HandleServerRequestsHTTP: Send Headers, Key: "+ pair.Key + " Value: " + pair.Value);
			}
		}
	    
		timer = 0f; 
	    
		// Each frame adds Time.fixedDeltaTime, not the real frame time. With a 0.02 step the loop
		// allows about 15 / 0.02 = 750 frames, about 12.5 s at 60 fps.
		while (timer <= 15)
		{
		    if (www.isDone)
		        break;
		    
		    yield return 0;
		    timer += Time.fixedDeltaTime;
		}
		
		// On timeout the shared password is cleared before the error callback runs.
		if (!www.isDone)
		{
			UnityEngine.Debug.LogError("HandleServerRequestsHTTP: ERROR HTTP Timeout " + 15f + " to URL: " + www.url + ". Error: " + www.error);
			resetState();
			InvokeErrorCallback(request, errorCallback, null);
		}
		else
		{
			string headerStatusString = string.Empty;
			// If the status header is missing, TryGetValue fails first and statusCode keeps 200,
			// so it is treated as OK. If the header is present but not numeric, TryParse sets
			// statusCode to 0, and the warning logs that 0.
			int statusCode = 200;

			if(!www.responseHeaders.TryGetValue( HEADER_KEY_STATUS, out headerStatusString) || !int.TryParse(headerStatusString, out statusCode))
			{
				UnityEngine.Debug.LogWarning("HandleServerRequestsHTTP: Response Header Missing: HTTPSTATUSCODE - " + statusCode);
			}
			
			if(!isRequestStatusOk(request.MessageType, statusCode))
			{
				InvokeErrorCallback(request, errorCallback, null);
			} 
			else if(!string.IsNullOrEmpty(www.error))
			{
                if (request != null)
                {
                    UnityEngine.Debug.LogError("HandleServerRequestsHTTP: ERROR " + www.error + " for request: " + request.Name);
                    UnityEngine.Debug.LogError("HandleServerRequestsHTTP: Time in seconds: " + timer);
                }
                else Debug.LogError("_REQUEST IS NULL @ REQUEST 187");
				
				InvokeErrorCallback(request, errorCallback, null);
			}
			else
			{
				if(UnityEngine.Debug.isDebugBuild)
				{ 
					foreach(KeyValuePair<string, string> pair in www.responseHeaders)
					{
						UnityEngine.Debug.Log("HandleServerRequestsHTTP: Headers Key: "+ pair.Key + " Value: " + pair.Value);
					}
					UnityEngine.Debug.Log("HandleServerRequestsHTTP: Json: " + www.text);	
					UnityEngine.Debug.Log("HandleServerRequestsHTTP: Bytes: " + www.bytesDownloaded);	
					UnityEngine.Debug.Log("HandleServerRequestsHTTP: Time in seconds: " + timer);
				}
				
				handleResponse(www, request, successCallback, errorCallback);
			}
		}
		
		_CorutineCounter--;
	}
	
	/// <summary>
	/// messageType is the request's type, not the response's. CODE_CLIENT_VERSION_OLD flags the
	/// client and shows the popup but still counts as OK, so the body is parsed. A no-content reply
	/// is accepted only for SEND_ITEM_REQUEST. Any other code below CODE_RANGE_OK passes.
	/// </summary>
	private bool isRequestStatusOk(int messageType, int code)
	{
        if (code == ServerStatusCode.CODE_OK)
            return true;
        else if (code == ServerStatusCode.CODE_CLIENT_VERSION_OLD)
        {
            GeneralManager.MarkClientOld();
            GeneralManager.ShowOldClientPopup();
			return true;
        }

		if(messageType == ServiceMessageTypes.SEND_ITEM_REQUEST && code == ServerStatusCode.CODE_NO_CONTENT) 
		    return true;

		return (code < ServerStatusCode.CODE_RANGE_OK);
	}

	/// <summary>
	/// The parser is chosen by the MSG_TYPE_ID response header, not by the request's own type.
	/// </summary>
	private void handleResponse(WWW www, ServiceRequest request, Callback successCallback, Callback errorCallback)
	{
		bool hasError = false;
        string json = string.Empty;
		string value = string.Empty;
        int messageType = 0;

		
		if(www == null)
		{
            UnityEngine.Debug.LogError("HandleServerRequestsHTTP: ERROR www null !!");
			InvokeErrorCallback(request, errorCallback, null);
			return;
		}
		
        if (www.responseHeaders.TryGetValue(HEADER_KEY_MESSAGE_TYPE_ID, out value))
        {
            // A non-numeric header value makes int.Parse throw a FormatException out of the
            // coroutine.
            messageType = int.Parse(value);
        }
        else if (CHECK_HEADERS)
        {
            UnityEngine.Debug.LogError("HandleServerRequestsHTTP: Response Header Missing: msg_type_id");
			hasError = true;
        }

        value = string.Empty;
        // The version and sig headers only have to be present; their values are not read further
        // here.
        if (www.responseHeaders.TryGetValue(HEADER_KEY_VERSION, out value))
        {
        }
        else if (CHECK_HEADERS)
        {
            UnityEngine.Debug.LogError("HandleServerRequestsHTTP: Response Header Missing: device_version");
			hasError = true;
        }

        value = string.Empty;
        if (www.responseHeaders.TryGetValue(HEADER_KEY_SIG, out value))
        {
        }
        else if (CHECK_HEADERS)
        {
            UnityEngine.Debug.LogError("HandleServerRequestsHTTP: Response Header Missing: sig");
			hasError = true;
        }
        value = string.Empty;
        if (www.responseHeaders.TryGetValue(HEADER_CONTENT_ENCODING, out value))
        {
            UnityEngine.Debug.Log("CONTENT-ENCODING : " + value);
            if(value == "gzip")
            {
                UnityEngine.Debug.LogError("Data from server is comressed. Currently client cant accept compressed data on Android");
                json = www.text;
            }else {
                json = www.text;
            }
        }
        json = www.text;
				
        ServiceResponse response = null;
		if(!hasError)
		{
			if(request != null)
			{
				string status = string.Empty;
				
				// The raw status string is compared with "204" so that an empty body on a
				// no-content reply isn't logged as an error.
				if(!www.responseHeaders.TryGetValue(HEADER_KEY_STATUS, out status))
				{
					status = string.Empty;
				}
				
				//Debugging some wake-phone halfway response issue: (seems to cause www.text to be null)
				if ((www.text == null || www.text == string.Empty) && status != "204")
				{
					UnityEngine.Debug.LogError("HandleServerRequestsHTTP: ERROR in Response or Still Compressed: www.text for request: " + request.Name);
				}
				else
					UnityEngine.Debug.Log("HandleServerRequestsHTTP: Handling Response: " + json + " for request: " + request.Name);
			}
			
			JSONNode jsonNode = JSON.Parse(json);
			
	        // Each known response type has its own ParseJson. A type that yields no response
	        // object falls through to the error callback below.
	        switch (messageType)
	        {
				case ServiceMessageTypes.GET_CONFIG_RESPONSE:
					response = com.valnoza.services.account.GetConfigResponse.ParseJson(jsonNode);
					break;
				case ServiceMessageTypes.FACEBOOK_CONNECT_RESPONSE:
					response = com.valnoza.services.account.FacebookConnectResponse.ParseJson(jsonNode);
					break;
				case ServiceMessageTypes.GET_FRIENDS_ON_MAP_RESPONSE:
					response = com.valnoza.services.account.GetFriendsOnMapResponse.ParseJson(jsonNode);
					break;
				case ServiceMessageTypes.GET_TOP_SCORES_AT_LEVEL_RESPONSE:
					response = com.valnoza.services.account.GetTopScoresAtLevelResponse.ParseJson(jsonNode);
					break;
				case ServiceMessageTypes.SET_LEVEL_INFO_RESPONSE:
					response = com.valnoza.services.account.SetLevelInfoResponse.ParseJson(jsonNode);
					break;
				case ServiceMessageTypes.GET_INBOX_INFO_RESPONSE:
					response = com.valnoza.services.account.GetInboxReponse.ParseJson(jsonNode);
					break;
				case ServiceMessageTypes.SEND_ITEM_RESPONSE:
					response = com.valnoza.services.account.SendItemReponse.ParseJson(jsonNode);
					break;
				case ServiceMessageTypes.UPDATE_AND_GET_ACCOUNT_INFO_RESPONSE:
					response = com.valnoza.services.account.UpdateAndGetAccountInfoResponse.ParseJson(jsonNode);
					break;
				case ServiceMessageTypes.GET_INBOX_SIZE_RESPONSE:
					response = com.valnoza.services.account.GetInboxSizeReponse.ParseJson(jsonNode);
					break;
				case ServiceMessageTypes.USED_ITEM_RESPONSE:
					response = com.valnoza.services.account.UsedItemReponse.ParseJson(jsonNode);
					break;
				case ServiceMessageTypes.TEST_TAKES_TIME_RESPONSE:
					response = com.valnoza.services.account.TestTakesTimeReponse.ParseJson(jsonNode);
					break;
				case ServiceMessageTypes.GET_SERVER_TIME_RESPONSE:
					response = com.valnoza.services.account.GetServerTimeResponse.ParseJson(jsonNode);
					break;
                case ServiceMessageTypes.VALIDATE_AND_TRACK_PAYMENTS_RESPONSE:
                    {
                        response = com.valnoza.services.ValidateAndTrackPaymentResponse.ParseJson(jsonNode);
                        break;
                    }
				// A ping reply returns without calling either callback.
				case ServiceMessageTypes.PING_RESPONSE:
					return;//pong was given!
				// response stays null here, so the error callback runs.
				case ServiceMessageTypes.GENERIC_ERROR_RESPONSE:
	                UnityEngine.Debug.LogError("ERROR FROM SERVER: RECEIVED ERROR MSG 0");
	                break;
				default:
	                // The exception message uses the request's type, although the case was chosen
	                // by the header type.
	                throw new System.NotImplementedException("Unrecognized response message: " + request.MessageType);
				}
			}
			
			// Reached when the headers failed the check too, with response still null, so the
			// error callback gets null.
			if(response != null)
			{
				InvokeSuccessCallback(request, successCallback, response);
			}
			else
			{
				InvokeErrorCallback(request, errorCallback, response);
			}
		}
	
	/// <summary>
	/// Clears the shared password; the timeout path also calls it.
	/// </summary>
	public static void resetState()
	{
		_Password = string.Empty;
	}

    private static void InvokeErrorCallback(ServiceRequest request, Callback errorCallback, ServiceResponse response)
    {
        // An exception thrown by the callback is logged as a warning and swallowed, so it never
        // stops the coroutine.
        try
        {
            if (errorCallback != null)
            {
                errorCallback(response);
                errorCallback = null;
            }
            else if(request != null)
            {
                UnityEngine.Debug.Log("Request Error Callback Call Dismissed For Request Id: " + request.MessageType);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning("Catched Exception in InvokeErrorCallBack: " + e);
        }
    }

    private static void InvokeSuccessCallback(ServiceRequest request, Callback successCallback, ServiceResponse response)
    {
        try
        {
            if (successCallback != null)
            {
                successCallback(response);
            }
            else if(request != null)
            {
                UnityEngine.Debug.Log("Request Success Callback Call Dismissed For Request Id: " + request.MessageType);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning("Catched Exception in InvokeSuccessCallback " + e);
        }
    }

    public static bool tryRemoveCallback(Callback call)
    {
        return true;
    }

    public static bool isBusy()
    {
        return _CorutineCounter > 0;
    }
    /// <summary>
    /// Only NotReachable counts as offline; carrier or local network reachability counts as access
    /// even if the server can't be reached.
    /// </summary>
    public static bool NetworkAccess
	{
        get {
            NetworkReachability reachable = Application.internetReachability;
            if (reachable == NetworkReachability.NotReachable)
                return false;
            return true;
        }
	}
}
