// Stand-in for the game's native store-availability bridge (OBJCPlugin): payments count as available.
/// <summary>
/// Says the store can be used, so the shops offer their items; the billing stand-in still answers
/// every purchase unpaid.
/// </summary>
public static class OBJCPlugin
{
	public static bool paymentsAvailable()
	{
		return true;
	}
}
