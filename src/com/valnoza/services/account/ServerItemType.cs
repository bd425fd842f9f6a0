namespace com.valnoza.services.account
{
	/// <summary>
	/// Item types of the messages sent between players (the item_type field of send_item_request and the
	/// inbox): 0 heart, 1 heart request, 2 key, 3 key request, 5 invitation reward (see InboxPanel.composeContent).
	/// </summary>
	public static class ServerItemType
	{
		/// <summary>
		/// The road block popup asks friends for keys: a key request, which the server turns into a key (2)
		/// for the asker once a friend accepts it.
		/// </summary>
		public const int KEY = 3;
	}
}
