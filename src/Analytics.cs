/*
 * Turns game events into log lines. Each public method names its event and passes alternating keys
 * and values to send, which writes "Analytics: " and the event name, then a " key=value" pair for
 * each key and value, through Debug.Log. No state is kept between calls.
 */
using UnityEngine;

/// <summary>
/// The game's analytics events. The tracking back-ends are not part of this build, so each event is
/// written to the log as "Analytics: Name key=value ...".
/// </summary>
public static class Analytics
{
	private static void send(string eventName, params object[] keysAndValues)
	{
		System.Text.StringBuilder line = new System.Text.StringBuilder("Analytics: ").Append(eventName);
		// Stepping by two while i + 1 is in range drops a trailing key that has no value: ("a", 1,
		// "b") writes only " a=1". An event with no arguments, such as UseMoreMoves, writes just
		// its name.
		for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
		{
			// Values go through StringBuilder.Append(object), so a bool prints as True or False
			// and a null prints nothing, leaving "key=".
			line.Append(' ').Append(keysAndValues[i]).Append('=').Append(keysAndValues[i + 1]);
		}
		Debug.Log(line.ToString());
	}

	public static void BuyBooster(string id, string amount)
	{
		send("BuyBooster", "id", id, "amount", amount);
	}

	public static void BuyPowerUp(string id, string amount)
	{
		send("BuyPowerUp", "id", id, "amount", amount);
	}

	public static void UseBooster(string id)
	{
		send("UseBooster", "id", id);
	}

	public static void UsePowerup(string id)
	{
		send("UsePowerup", "id", id);
	}

	public static void EndLevel(string result, bool won)
	{
		send("EndLevel", "result", result, "won", won);
	}

	public static void UseMoreMoves()
	{
		send("UseMoreMoves");
	}

	public static void GoalsLeft(string objectiveType, int left)
	{
		send("GoalsLeft", "objective", objectiveType, "left", left);
	}

	public static void SendRevenue(string id, int quantity, decimal priceLocal, string receipt, string signature)
	{
		send("SendRevenue", "id", id, "quantity", quantity, "price", priceLocal, "receipt", receipt, "signature", signature);
	}

	public static void BuyAttempt(string id, string state)
	{
		send("BuyAttempt", "id", id, "state", state);
	}

	public static void BuyGold(string name)
	{
		send("BuyGold", "name", name);
	}

	public static void BuyStarterPack()
	{
		send("BuyStarterPack");
	}

	public static void BuyExtraHeart()
	{
		send("BuyExtraHeart");
	}

	public static void BuyHelpPack()
	{
		send("BuyHelpPack");
	}

	public static void BuyHearts()
	{
		send("BuyHearts");
	}

	public static void BuySilver(string amount)
	{
		send("BuySilver", "amount", amount);
	}

	public static void ReceiveHeart()
	{
		send("ReceiveHeart");
	}

	public static void SendHeart()
	{
		send("SendHeart");
	}

	public static void AskHeart()
	{
		send("AskHeart");
	}

	public static void Invitation()
	{
		send("Invitation");
	}

	public static void SocialState(bool connected, string from, FacebookMe me)
	{
		// With no FacebookMe, fbId is null and the line ends in "fbId=".
		send("SocialState", "connected", connected, "from", from, "fbId", me != null ? me.facebookId : null);
	}
}
