using System;

/// <summary>
/// One offer of the shop catalogue: what it sells, how many, and its price in blueberries.
/// </summary>
[Serializable]
public class shopItem
{
	public string type;
	public int price;
	public int quantity;
}
