/*
 * Requests a level's top scores from get_fb_top_scores_at_level_request for one user.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account{
	public class GetTopScoresAtLevelRequest: ServiceRequestSync{
		public const int messageType = 11;
		private string _UserId = string.Empty;
		private string _LevelId = string.Empty;

		public GetTopScoresAtLevelRequest(string userId, int level){
			_UserId = userId;
			// The level is sent as text, so level 12 is written as "12".
			_LevelId = level+"";
		}

		public override string getRestfulURL()
		{
			return ServiceRequest.getRestfulURLBase() + "get_fb_top_scores_at_level_request";
		}

		public override int MessageType {
			get { return messageType; }
		}
		
		public override void WriteTo(JSONClass x){
			x["uid"] = _UserId;
			x["level"] = _LevelId;
		}
	}
}
