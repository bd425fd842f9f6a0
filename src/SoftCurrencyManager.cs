/*
 * Keeps the silver balance as one integer in PlayerPrefs, defaulting to 0; credits add to it, and
 * a purchase subtracts only when the balance covers the price.
 */
using UnityEngine;

/// <summary>
/// Serves as an interface between the game and Soft Currency UnityPrefs system
/// </summary>
public static class SoftCurrencyManager
{
	private const string PREFS_KEY_SILVER_BALANCE = "Silver_Balance";
    private const string SILVER_IDENTIFIER = "Silver";

    public static string CurrencyIdentifier
    {
        get
        {
            return SoftCurrencyManager.SILVER_IDENTIFIER;
        }
    }


	public static void creditBalance (int silver)
	{
		int aux = getBalance ();
		PlayerPrefs.SetInt (SoftCurrencyManager.PREFS_KEY_SILVER_BALANCE, aux + silver);
	}

	public static bool purchase (ISoftCurrencyPurchasable item)
	{
		int price = item.getSoftPrice ();
		return purchase (price);
	}

	public static bool purchase (int price)
	{
		int balance = getBalance ();

		// A price equal to the balance is accepted: with 50 silver, a price of 50 leaves 0, while
		// 51 returns false and changes nothing.
		if (price <= balance) {
			setBalance (balance - price);
			return true;
		}

		return false;
	}

	public static int getBalance ()
	{
		return PlayerPrefs.GetInt (SoftCurrencyManager.PREFS_KEY_SILVER_BALANCE, 0);
	}

	private static void setBalance (int balance)
	{
		PlayerPrefs.SetInt (SoftCurrencyManager.PREFS_KEY_SILVER_BALANCE, balance);
	}


}
