/*
 * Contract for items that expose an integer soft currency price.
 */
using UnityEngine;

public interface ISoftCurrencyPurchasable
{
    int getSoftPrice();
}
