/*
 * Reads uid and level as strings from the top scores reply and keeps its leaderboard child node
 * unparsed.
 */
using SimpleJSON;

namespace com.valnoza.services.account{
	public class GetTopScoresAtLevelResponse : ServiceResponse {
		public const int messageType = 12;
		public string _Uid = string.Empty;
		public string _Level = string.Empty;
		public JSONNode _Leaderboard;
		
		public GetTopScoresAtLevelResponse(JSONNode node){
			_Uid = node["uid"].Value;
			// The level stays a string, as the request sent it.
			_Level = node["level"].Value;
			_Leaderboard = node["leaderboard"];
		}
		
		public override int MessageType {
			get { return messageType; }
		}
		
		public override void WriteTo(JSONClass x){
		}	
		
		public static GetTopScoresAtLevelResponse ParseJson(JSONNode node)
		{
			return new GetTopScoresAtLevelResponse(node);
		}	
	}
}
