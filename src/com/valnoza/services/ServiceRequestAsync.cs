namespace com.valnoza.services
{
	/// <summary>
	/// Base of the fire-and-forget requests (SendItemRequest); the client sends it like any other request.
	/// </summary>
	public abstract class ServiceRequestAsync : ServiceRequest
	{
		protected ServiceRequestAsync() : base()
		{
		}
	}
}
