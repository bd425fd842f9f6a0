/*
 * Parsing a send-item reply shows a popup right away, so ParseJson has a UI side effect.
 */
using System;
using SimpleJSON;

namespace com.valnoza.services.account {
	public class SendItemReponse : ServiceResponse 
	{
		public const int messageType = 10;
		
		public SendItemReponse( JSONNode node ) 
		{
			// Only when both lists exist; the popup gets the count of successes and the full fail
			// array.
			if( node["success"] != null && node["fail"] != null ) 
			{
				JSONArray successArray	= node["success"].AsArray;
				JSONArray failArray		= node["fail"].AsArray;
				
				RequestInfoPopper.show(successArray.Count, failArray);
			}
		}
		
		public override int MessageType { get { return messageType; } }
		
		public override void WriteTo(JSONClass x){}
		
		public static SendItemReponse ParseJson(JSONNode node)
		{
			return new SendItemReponse(node);
		}	
	}
}
