/*
 * Inventory entry with an id, display name and amount; the constructor takes a float amount and
 * stores it as a double.
 */
using UnityEngine;



/// <summary>
/// 背包物品
/// </summary>
public class BagItem
{
    public string Id = "1";
    public string Name = "";
    public double Amount = 1;
    public BagItem() { }
    public BagItem(string id, string name="", float amount = 1)
    {
        Id = id;
        Name = name;
        Amount = amount;
    }
}
