/*
 * Request sent to the fb_connect_request endpoint with an auth token and per-level progression
 * values.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account{
	public class FacebookConnectRequest: ServiceRequestSync{
		public const int messageType = 1;
		private string _AuthToken = string.Empty;
		private int[] _ProgressionData;

		public FacebookConnectRequest(string authToken, int[] levelsData){
			_AuthToken = authToken;
			_ProgressionData = levelsData;
		}

		public override string getRestfulURL()
		{
			return ServiceRequest.getRestfulURLBase() + "fb_connect_request";
		}

		public override int MessageType {
			get { return messageType; }
		}
		
		public override void WriteTo(JSONClass x){
			x["auth_token"] = _AuthToken;
			for(int i=0; i<_ProgressionData.Length; i++){
				// Each value sits in its own object keyed by its index: {5, 3} writes
				// levels[0]["0"] = 5 and levels[1]["1"] = 3.
				x["levels"][i][i + ""].AsInt = _ProgressionData[i];
			}
		}
	}
}
