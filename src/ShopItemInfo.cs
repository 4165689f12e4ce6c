/// <summary>
/// CustomizationGUI's record of an item: its type (0 paint job, 1 rim, 2 custom item), the slot of
/// a custom item (-1 otherwise), what it costs and whether it is unlocked and chosen.
/// </summary>
public class ShopItemInfo
{
    public int type;
    public int itemID;
    public bool isUnlocked;
    public bool isOn;
    public int slot;
    public int price;
    public ItemPrice priceInfo;

    /// <summary>
    /// A custom item a vehicle supports, with its price.
    /// </summary>
    public ShopItemInfo(ItemCarData data, ItemPrice priceInfo)
    {
        this.type = (int)eVehicleItemType.Custom;
        this.itemID = data.item;
        this.slot = data.slot;
        this.priceInfo = priceInfo;
        this.price = priceInfo.price;
    }

    public ShopItemInfo(int type, int itemID, bool isUnlocked, int slot, bool isOn)
    {
        this.type = type;
        this.itemID = itemID;
        this.isUnlocked = isUnlocked;
        this.slot = slot;
        this.isOn = isOn;
    }

    public ShopItemInfo(int type, int itemID, bool isUnlocked, int slot, int price, bool isOn)
    {
        this.type = type;
        this.itemID = itemID;
        this.isUnlocked = isUnlocked;
        this.slot = slot;
        this.price = price;
        this.isOn = isOn;
    }
}
