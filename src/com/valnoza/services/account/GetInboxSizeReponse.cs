/*
 * Reads the inbox size as an integer and the user id from the reply.
 */
using SimpleJSON;

namespace com.valnoza.services.account 
{
	public class GetInboxSizeReponse : ServiceResponse 
	{
		public const int messageType = 20;
		
		public string _Uid = string.Empty; 
		/// <summary>
		/// -1 before the constructor reads the size field.
		/// </summary>
		public int _Size = -1;
		
		public GetInboxSizeReponse(JSONNode node) 
		{
			_Size	= node["size"].AsInt;
			_Uid	= node["uid"].Value;
		}
		
		public override int MessageType { get { return messageType; } }
		
		public override void WriteTo(JSONClass x) {}
		
		public static GetInboxSizeReponse ParseJson( JSONNode node )
		{
			return new GetInboxSizeReponse( node );
		}
	}
}
