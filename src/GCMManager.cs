/*
 * On Start, initializes the GCM class, sets one callback each for errors, incoming messages,
 * registration, unregistration and deleted messages, and only then registers with the sender ID
 * list. Every callback logs the event and shows a toast only in development builds. The message
 * callback is the only one with further effect: it pulls a title and body out of the payload table
 * and raises a local notification through NotificationManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GCMManager : MonoBehaviour {
    static Action<string> registeredDel;
    static Action<Dictionary<string, object>> messageDel;
    static Action<string> unregisteredDel;
    static Action<string> errorDel;
    static Action<int> deleteMessagesDel;

    readonly string[] SENDER_IDS = { "YOUR_GCM_SENDER_ID", "YOUR_GCM_SENDER_ID" };

    void Start(){

		GCM.Initialize();
		GCM.SetErrorCallback( ( errorId ) => {
			Debug.Log( "GCM Error!!! " + errorId );

			if( Debug.isDebugBuild )
			{
				GCM.ShowToast( "GCM Error!!!" );
			}
            Debug.LogWarning("GCM ERROR: " + errorId);
        } );

		GCM.SetMessageCallback( ( table ) =>
		{
			Debug.Log( "GCM Message!!!" );

			if( Debug.isDebugBuild )
			{
				GCM.ShowToast( "GCM Message!!!" );
			}
            // Both fields start empty, so a payload without a "title" or "message" key still
            // produces a notification with that part blank; any other keys in the table are
            // ignored.
            string titulo = string.Empty;
            string mensage = string.Empty;
            foreach (KeyValuePair<string, object> kvp in table)
            {
                if (kvp.Key == "title")
                {
                    titulo = (string)kvp.Value;
                }
                if (kvp.Key == "message")
                {
                    mensage = (string)kvp.Value;
                }
            }
            NotificationManager.LaunchGCMessageNotification(5, titulo, mensage);
        } );

		GCM.SetRegisteredCallback( ( registrationId ) => {
            Debug.Log( "GCM Registered!!! " + registrationId );

			if( Debug.isDebugBuild )
			{
				GCM.ShowToast( "GCM Registered!!!" );
			}
            Debug.LogWarning("GCM Registered ID: " + registrationId);
        } );

		GCM.SetUnregisteredCallback( ( registrationId ) => {
			Debug.Log( "GCM Unregistered!!! " + registrationId );

			if( Debug.isDebugBuild )
			{
				GCM.ShowToast( "GCM Unregistered!!!" );
			}
            Debug.LogWarning("GCM UnRegistered ID: " + registrationId);
        } );

		GCM.SetDeleteMessagesCallback( ( total ) => {
			Debug.Log( "GCM DeleteMessages!!! " + total );

			if( Debug.isDebugBuild )
			{
				GCM.ShowToast( "GCM DeleteMessaged!!!" );
			}
            Debug.LogWarning("GCM DeleteMessages: " + total);
        } );

		// Registration is requested last, after every callback above has been set.
		GCM.Register( SENDER_IDS );
    }
}
