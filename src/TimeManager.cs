/*
 * Keeps a game clock tied to server time. After the server reports its UTC time, Now and Today
 * return that time plus the time the client has run since, falling back to the device clock before
 * any sync. Update adds each frame's duration, while a resume from pause adds the paused span and
 * asks the server again. All state is static and shared by every caller.
 */
using UnityEngine;
using System.Collections;
using System;
using com.valnoza.services;
using com.valnoza.services.account;

public class TimeManager : MonoBehaviour {

	private static DateTime? serverTime;
	private static TimeSpan clientDeltaTime;
	private static float? lastPaused;

	void Awake() {
		DontDestroyOnLoad(gameObject);
		StartCoroutine(DoStart());
	}

	private IEnumerator DoStart() {
		while(!HandleServerRequestsHTTP.IsAlive()) {
			yield return null;
		}
		UpdateServerTime();
	}

	public static DateTime Now() {
		if(serverTime == null) {
			// Fallback is local time, while synced values are UTC.
			return DateTime.Now;
		} else {
			DateTime calculatedTime = serverTime.Value.AddTicks(clientDeltaTime.Ticks);
			return calculatedTime;
		}
	}

	public static DateTime Today() {
		if(serverTime == null) {
			return DateTime.Today;
		} else {
			DateTime calculatedTime = serverTime.Value.AddTicks(clientDeltaTime.Ticks);
			return new DateTime(calculatedTime.Year, calculatedTime.Month, calculatedTime.Day);
		}
	}

	public static AsyncResult<DateTime> UpdateServerTime() {
		AsyncResult<DateTime> result = new AsyncResult<DateTime>();
		if(HandleServerRequestsHTTP.NetworkAccess) {
			GetServerTimeRequest request = new GetServerTimeRequest();
			HandleServerRequestsHTTP.sendRequest(request, delegate(ServiceResponse response) {
			    GetServerTimeResponse getServerTimeResponse = (GetServerTimeResponse) response;
				string dateStr = getServerTimeResponse.dateString;
				DateTime parsedTime;
				// A date that fails to parse leaves the result pending and the stored time
				// unchanged.
				if(DateTime.TryParse(dateStr, out parsedTime)) {
					serverTime = parsedTime.ToUniversalTime();
					clientDeltaTime = TimeSpan.Zero;
					result.FillData(Now());
				}
			}, delegate(ServiceResponse error) {
				result.FillData(DateTime.Now);
			}, false);
		} else {
			result.FillData(DateTime.Now);
		}
		return result;
	}

	void Update() {
		if(serverTime != null) {
			// Seconds times 10,000,000 ticks per second; a 0.016 s frame adds 160,000 ticks.
			long delta = (long)(1000000 * 10 * Time.deltaTime);
			clientDeltaTime = clientDeltaTime.Add(new TimeSpan(delta));
		}
	}

	public void OnApplicationPause(bool paused) {
		if(serverTime == null) {
			return;
		}
		if(paused) {
			lastPaused = Time.realtimeSinceStartup;
		} else if (lastPaused != null) {
			float delta = Time.realtimeSinceStartup - lastPaused.Value;
			long deltaTicks = (long)(1000000 * 10 * delta);
			clientDeltaTime = clientDeltaTime.Add(new TimeSpan(deltaTicks));
			UpdateServerTime();
		}
	}
}
