/*
 * Contract for a gold balance: credit, debit with a success flag, purchase of a consumables entry,
 * and a balance query.
 */
using com.valnoza.config.generated;

public interface IGoldCurrencyManager
{
    string CurrencyIdentifier { get; }
	void CreditBalance( int gold );
    bool DebitBalance( int gold );

    bool purchase( ConsumablesEntry item );

    int getBalance();
}
