/// <summary>
/// Contract for items that give a string ID for saving.
/// </summary>
public interface ISaveable
{
    string getItemID();
}
