using UnityEngine;

/// <summary>
/// price is what is charged and shown, already discounted; bonus is the percent off.
/// </summary>
public class ItemPrice
{
	public int price;
	public int bonus;

	public ItemPrice(int p, int discountedPrice, int b)
	{
		price = discountedPrice;
		bonus = b;
	}
}
