/*
 * Spends gold through Payments. A heart refill is charged only when hearts aren't already full,
 * and hearts are filled only if the debit succeeds. A consumable is charged at the given price.
 * Each method returns whether the gold was debited.
 */
using UnityEngine;

public struct BuyHandler
{
	public static bool buyHeartRefill()
    {
		bool isTransactionSuccess = false;
		if(!HeartManager.instance.isHeartsFull())
		{
            decimal amount = (decimal)GeneralManager.HEART_REFILL_COST;
            string currType = Payments.currencyGoldIdentifier;
            if (Payments.DebitBalance(currType, amount))
            {
			    HeartManager.instance.fillHearts();
                isTransactionSuccess = true;
            }
		}
		return isTransactionSuccess;
	}

	public static bool buyConsu(decimal price)
	{
        string currType = Payments.currencyGoldIdentifier;
        if (Payments.DebitBalance(currType, price))
            return true;
        else return false;
        
	}
}
