using UnityEngine;



/// <summary>
/// 背包物品
/// </summary>
public class BagItem
{
    public string Id = "1";
    public string Name = "";
    /// <summary>
    /// Stored as double even though the constructor takes a float. Displays cast it to int.
    /// </summary>
    public double Amount = 1;
    public BagItem() { }
    public BagItem(string id2, string Name2="", float amount2 = 1)
    {
        Id = id2;
        Name = Name2;
        Amount = amount2;
    }
}
