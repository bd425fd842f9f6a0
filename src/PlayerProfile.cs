/*
 * A lazily created singleton holding the player's inventory and a one-shot list of pre-game
 * consumables. The first read of Instance loads the inventory from PlayerPrefs and saves it
 * straight back.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerProfile
{
    protected const string KEY_SAVE_VERSION = "saveversion";

    protected const string KEY_PROFILE = "playerprofile";

    private static PlayerProfile _Instance;

    private InventoryManager _Inventory;
    private List<PreGameConsumable> _PreGameConsus;

    public PlayerProfile()
    {
        _Inventory = new InventoryManager();
        _Inventory.loadFromPrefs();

        save();
    }

    /// <summary>
    /// Returns null when nothing was added. Clearing means each queued batch is handed out only
    /// once.
    /// </summary>
    public List<PreGameConsumable> getAndClearPreGameConsus()
    {
        List<PreGameConsumable> consus = _PreGameConsus;
        _PreGameConsus = null;
        return consus;
    }

    /// <summary>
    /// The list is created on the first add after each clear.
    /// </summary>
    public void addPreGameBooster(PreGameConsumable c)
    {
        if (_PreGameConsus == null)
        {
            _PreGameConsus = new List<PreGameConsumable>();
        }
        _PreGameConsus.Add(c);
    }

    public InventoryManager Inventory { get { return _Inventory; } }

    public static PlayerProfile Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = new PlayerProfile();
            return _Instance;
        }
    }

    public void save()
    {
		_Inventory.save();
    }

	/// <summary>
	/// Always returns 1.
	/// </summary>
	public int getLevel()
	{
		return 1;
	}

    public InventoryManager getInventory()
    {
        return _Inventory;
    }
}
