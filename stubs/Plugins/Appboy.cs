// Stand-in for the Appboy (marketing analytics) plug-in: nothing is sent.
namespace Appboy
{
	/// <summary>Accepts the user change and sends nothing.</summary>
	public static class AppboyBinding
	{
		public static void ChangeUser(string userId)
		{
		}
	}
}
