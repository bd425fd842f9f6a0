/*
 * Treats the first currency in Unibiller's currency list as gold; credits and debits are
 * range-checked, logged and passed to Unibiller, and the balance is read back from it as an int.
 */
using com.valnoza.config.generated;

public class GoldCurrencyManager : IGoldCurrencyManager
{

    public string CurrencyIdentifier {
        get {
            return Unibiller.AllCurrencies [0];
        }
    }

    public void CreditBalance(int gold)
    {
        if (gold < 0) {
            UnityEngine.Debug.LogError("Error: Cant Credit with<0");
            return;
        }

        int aux = getBalance();
        Unibiller.CreditBalance(CurrencyIdentifier, gold);
        UnityEngine.Debug.Log("Success: CreditBalance: +" + gold + " GOLD");
    }

    public bool DebitBalance(int gold)
    {
        if (gold < 0) {
            UnityEngine.Debug.LogError("Error: Cant Debit with<0");
            return false;
        }
        // Amounts from 0 to 10000 are debited and Unibiller's result is returned; larger amounts
        // return false and are only logged, leaving the balance as it was.
        if (gold <= 10000) {
            UnityEngine.Debug.Log("Success: DebitBalance: -" + gold + " GOLD");
            return Unibiller.DebitBalance(CurrencyIdentifier, gold);   
        } else {
            UnityEngine.Debug.Log("Cant afford price: " + gold + " balance" + getBalance());
            return false;
        }
    }

    public bool purchase (ConsumablesEntry item){
        return false;
    }
    
    public int getBalance ()
    {
        return (int)Unibiller.GetCurrencyBalance (CurrencyIdentifier);
    }
}
