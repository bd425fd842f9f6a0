/*
 * Keeps consumable item counts by item id in memory and mirrors them to PlayerPrefs, using each
 * item id as the pref key. Hard currency is stored under KEY_HC. loadFromPrefs rebuilds the counts
 * for every consumable listed in the config. Reads and removals also consult TutorialManager's
 * fake counts, and those are used before the real stock.
 */
using UnityEngine;
using com.valnoza.config.generated;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;

public class InventoryManager
{

    public const string KEY_HC = "hardcurrency";

    private Dictionary<string, int> _ConsumableAmounts;

    private int _HardCurrency;
    public int HardCurrency
    {
        get { return _HardCurrency; }
        // The setter persists right away; loadFromPrefs writes the field directly so that loading
        // does not write the value back.
        set { _HardCurrency = value; PlayerPrefs.SetInt(KEY_HC, _HardCurrency); }
    }

    public InventoryManager()
    {
        _ConsumableAmounts = new Dictionary<string, int>();
    }

    public int getItemCount(InventoryItem item)
    {
        return this.getItemCount(item.getItemID());
    }

    /// <summary>
    /// Adds the tutorial's fake amount to the stored count: stored 3 with fake 2 gives 5. A
    /// negative fake amount forces 0 whatever is stored.
    /// </summary>
    public int getItemCount(String itemID)
    {
        int count = 0;
        _ConsumableAmounts.TryGetValue(itemID, out count);

        int tutorialCount = TutorialManager.fakeConsumableAmount(itemID);
        if (tutorialCount < 0)
        {
            return 0;
        }

        return count + tutorialCount;
    }

    public void removeItem(InventoryItem item)
    {
        this.removeItem(item.getItemID());
    }

    /// <summary>
    /// A positive fake amount is spent first and the stored count is untouched. Otherwise an
    /// unknown id or a count of 0 throws InvalidOperationException.
    /// </summary>
    public void removeItem(String id)
    {
        if (TutorialManager.fakeConsumableAmount(id) > 0)
        {
            TutorialManager.useFakeConsumable();
            return;
        }

        int amount = 0;
        if (_ConsumableAmounts.TryGetValue(id, out amount))
        {
            if (amount > 0)
            {
                _ConsumableAmounts[id] = amount - 1;
                save();
            }
            else
            {
                throw new InvalidOperationException("Trying to remove inventory item but there was 0 left");
            }
        }
        else
        {
            throw new InvalidOperationException("Trying to remove inventory item but id " + id + " wasn't found in inventory");
        }
    }

    public void add(InventoryItem item, int amount, bool doSave = true)
    {
        this.add(item.getItemID(), amount, doSave);
    }

    /// <summary>
    /// No range check is made, so a negative amount lowers the count. Pass doSave false to batch
    /// several adds and call save once.
    /// </summary>
    public void add(String id, int amount, bool doSave = true)
    {
        int origVal = 0;
        if (_ConsumableAmounts.TryGetValue(id, out origVal))
        {
            _ConsumableAmounts[id] = origVal + amount;
        }
        else
        {
            _ConsumableAmounts.Add(id, amount);
        }
        
        if (doSave)
            save();
    }

    /// <summary>
    /// Writes only the keys now in the dictionary and never deletes pref keys. After
    /// initFromScratch, earlier pref values remain until overwritten.
    /// </summary>
    public void save()
    {
        foreach (KeyValuePair<String, int> pair in _ConsumableAmounts)
        {
            PlayerPrefs.SetInt(pair.Key, pair.Value);
        }
    }

    public void initFromScratch()
    {
        _ConsumableAmounts = new Dictionary<string, int>();
        save();
    }

    /// <summary>
    /// Needs Config loaded. Ids missing from the config are not loaded even if stored, and config
    /// ids with no pref get 0.
    /// </summary>
    public void loadFromPrefs()
    {
        // load hardcurrency
        _HardCurrency = PlayerPrefs.GetInt(KEY_HC, 0);

        _ConsumableAmounts = new Dictionary<String, int>();
        foreach (var consumable in Config.Instance.ConsumablesManager.All)
        {
            int value = PlayerPrefs.GetInt(consumable.Id, 0);
            _ConsumableAmounts.Add(consumable.Id, value);
        }
    }
}
