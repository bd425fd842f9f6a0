/*
 * Sends the user id, auth token and per-level progression values to
 * update_and_get_account_info_request as message type 13. It wraps the reply, type 14, by keeping
 * the node as levelsNode without parsing it.
 */
using com.zalratix.core.daemon;
using com.zalratix.core.services;
using com.zalratix.core.utilz.debug;
using com.zalratix.core.utilz.strings;
using SimpleJSON;

namespace com.valnoza.services.account {
	public class UpdateAndGetAccountInfoRequest : ServiceRequestSync{
		public const int messageType = 13;
		private int[] _ProgressionData;

		private string _UserId=string.Empty;
		private string _AuthToken=string.Empty;


		public UpdateAndGetAccountInfoRequest( string userId, string authToken, int[] levelsData) : base(){
			_UserId = userId;
			_AuthToken = authToken;
			_ProgressionData = levelsData;
		}

		public override string getRestfulURL() {
			return getRestfulURLBase() + "update_and_get_account_info_request";
		}
		public override int MessageType{
			get{ return messageType;}
		}

		public override void WriteTo(JSONClass x){ 
			x["uid"] = _UserId;
			x["auth_token"] = _AuthToken;
			// Each value becomes its own object inside the levels array, keyed by its index as a
			// string: for {3, 5} the body gets levels [{"0":3},{"1":5}]. A null array throws here,
			// and an empty one writes no levels key at all.
			for ( int i=0; i<_ProgressionData.Length; ++i){
				x["levels"][i][i+string.Empty].AsInt = _ProgressionData[i];
			}
		}


	}

	public class UpdateAndGetAccountInfoResponse : ServiceResponse{
		public const int messageType = 14;

		public UpdateAndGetAccountInfoResponse(JSONNode node) : base(){
			this.levelsNode = node;
		}

		public override int MessageType{
			get{ return messageType;}
		}

		public override void WriteTo(JSONClass x){ }

		public static UpdateAndGetAccountInfoResponse ParseJson(JSONNode node){
			return new UpdateAndGetAccountInfoResponse( node);
		}

		public JSONNode levelsNode;
	}
}
