/// <summary>
/// Base for saveable inventory items; each must report a string item id.
/// </summary>
public abstract class InventoryItem : ISaveable
{

        public abstract string getItemID();

}
