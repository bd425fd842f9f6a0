using SimpleJSON;

namespace com.valnoza.services.account
{
	/// <summary>
	/// The server's acknowledgement of saved level info (type 6). The reply carries nothing the client
	/// reads, so the node is kept as given.
	/// </summary>
	public class SetLevelInfoResponse : ServiceResponse
	{
		public const int messageType = 6;

		private JSONNode _Data;

		public SetLevelInfoResponse(JSONNode node) : base()
		{
			_Data = node;
		}

		public override int MessageType
		{
			get { return messageType; }
		}

		public override void WriteTo(JSONClass x)
		{
		}

		public JSONNode data
		{
			get { return _Data; }
		}

		public static SetLevelInfoResponse ParseJson(JSONNode node)
		{
			return new SetLevelInfoResponse(node);
		}
	}
}
