using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using SimpleJSON;

/// <summary>
/// Sending this request without entering Play mode is the purpose of the SEND context-menu entry
/// below.
/// </summary>
[ExecuteInEditMode]
public class httpTester : MonoBehaviour
{
	private WWWForm form;
	public string _Url = string.Empty;

#if UNITY_EDITOR
	private IEnumerator editorRoutine;

	private void editorStep()
	{
		WWW pending = editorRoutine.Current as WWW;
		if (pending != null && !pending.isDone) return;
		if (!editorRoutine.MoveNext()) UnityEditor.EditorApplication.update -= editorStep;
	}
#endif

	[ContextMenu("SEND")]
	void test()
	{
		load("https://dev.game-server.example/match/base");
	}

	public void load(string url)
	{
		_Url = url;
		// The URL is unescaped before use, so a percent-encoded address is sent in decoded form.
		_Url = WWW.UnEscapeURL(_Url);
		Debug.Log("Trying to load URL: " + _Url);
		if (_Url != null)
		{
			form = new WWWForm();
			JSONClass node = new JSONClass();
			node["fb_id"] = "testfb0";
			node["fb_first_name"] = "lalala";
			node["fb_profile_img_url"] = "lalalalalalala";

			form.AddField("type", "1");
			form.AddField("message", node.ToString());
			form.AddField("sig", "YOUR_REQUEST_SIGNATURE");

			Debug.Log("Node: " + node.ToString ());
			Debug.Log("Form: " + form);

			// The callback is static on ServicePointManager, so it applies to every later
			// connection made through it, not just this request.
			ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;

#if UNITY_EDITOR
			if (!Application.isPlaying)
			{
				UnityEditor.EditorApplication.update -= editorStep;
				editorRoutine = load();
				UnityEditor.EditorApplication.update += editorStep;
			}
			else
#endif
			StartCoroutine(load());
		}
		else
		{
			Debug.LogError("ERROR: Cant Start Loading URL Empty");
		}
	}

	IEnumerator load()
	{
		// Passing a form makes WWW send a POST carrying the three fields set above.
		WWW www = new WWW(_Url, form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("WWW ERROR: " + www.error);
		}
		else
		{
			Debug.Log("WWW Response: " + www.text);
			Debug.Log("WWW Bytes: " + www.bytesDownloaded);
		}
	}

	public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
	{
		// if there are no policy errors, it's fine
		if (sslPolicyErrors != SslPolicyErrors.None) {
			Debug.LogError("Certificate Error " + sslPolicyErrors);
			return false;

		} else {
			Debug.Log("Certificate FINE: " + certificate.GetPublicKeyString());
			return true;
		}
	}
}
