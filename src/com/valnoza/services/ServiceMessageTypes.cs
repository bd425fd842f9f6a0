using com.valnoza.services.account;

namespace com.valnoza.services
{
	/// <summary>
	/// Message type ids as they travel in the msg_type_id form field and the MSG_TYPE_ID response header.
	/// A reply's type is its request's type + 1; each constant is taken from its class so the two cannot drift.
	/// </summary>
	public static class ServiceMessageTypes
	{
		public const int GENERIC_ERROR_RESPONSE = 0;
		public const int FACEBOOK_CONNECT_RESPONSE = FacebookConnectResponse.messageType;
		public const int GET_CONFIG_RESPONSE = GetConfigResponse.messageType;
		public const int SET_LEVEL_INFO_RESPONSE = SetLevelInfoResponse.messageType;
		public const int GET_FRIENDS_ON_MAP_RESPONSE = GetFriendsOnMapResponse.messageType;
		public const int SEND_ITEM_REQUEST = SendItemRequest.messageType;
		public const int SEND_ITEM_RESPONSE = SendItemReponse.messageType;
		public const int GET_TOP_SCORES_AT_LEVEL_RESPONSE = GetTopScoresAtLevelResponse.messageType;
		public const int UPDATE_AND_GET_ACCOUNT_INFO_RESPONSE = UpdateAndGetAccountInfoResponse.messageType;
		public const int GET_INBOX_INFO_RESPONSE = GetInboxReponse.INBOX_MESSAGE_TYPE;
		public const int USED_ITEM_RESPONSE = UsedItemReponse.messageType;
		public const int GET_INBOX_SIZE_RESPONSE = GetInboxSizeReponse.messageType;
		/// <summary>
		/// A keep-alive answer: the client takes it and calls back nobody.
		/// </summary>
		public const int PING_RESPONSE = 22;
		public const int VALIDATE_AND_TRACK_PAYMENTS_RESPONSE = ValidateAndTrackPaymentResponse.messageType;
		public const int TEST_TAKES_TIME_RESPONSE = TestTakesTimeReponse.messageType;
		public const int GET_SERVER_TIME_RESPONSE = GetServerTimeResponse.messageType;
	}
}
