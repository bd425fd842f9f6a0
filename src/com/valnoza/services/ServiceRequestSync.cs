namespace com.valnoza.services
{
	/// <summary>
	/// Base of the requests whose reply the caller waits for; the client sends it like any other request.
	/// </summary>
	public abstract class ServiceRequestSync : ServiceRequest
	{
		protected ServiceRequestSync() : base()
		{
		}
	}
}
