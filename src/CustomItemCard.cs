using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card of CustomizationGUI's item list: the item's icon, a frame while selected, and a lock
/// with the price while locked. A tap hands the item and the card to the screen.
/// </summary>
public class CustomItemCard : MonoBehaviour
{
    public Image icon;
    public Image selectedFrame;
    public Image lockImg;
    public Text priceLbl;

    private int itemID = -1;
    private bool isUnlocked = false;
    private int price = 0;
    private CustomizationGUI.OnSelectDelegate onSelect;

    public int ItemID
    {
        get { return itemID; }
    }

    /// <summary>
    /// Setting it does not redraw the lock; updateSelection with updateLock does.
    /// </summary>
    public bool IsUnlocked
    {
        get { return isUnlocked; }
        set { isUnlocked = value; }
    }

    public int Price
    {
        get { return price; }
    }

    public void setInfo(Sprite sprite, int item, bool isSelected, bool unlocked, int p, CustomizationGUI.OnSelectDelegate onSelectDelegate)
    {
        icon.sprite = sprite;
        itemID = item;
        isUnlocked = unlocked;
        price = p;
        onSelect = onSelectDelegate;
        priceLbl.text = price + "o";

        updateSelection(isSelected, true);
    }

    /// <summary>
    /// updateLock also redraws the lock and price from IsUnlocked, as after a purchase.
    /// </summary>
    public void updateSelection(bool selected, bool updateLock = false)
    {
        selectedFrame.gameObject.SetActive(selected);
        if (updateLock)
        {
            lockImg.gameObject.SetActive(!isUnlocked);
            priceLbl.gameObject.SetActive(!isUnlocked);
        }
    }

    public void onSelected()
    {
        if (onSelect != null)
        {
            onSelect(itemID, this);
        }
    }
}
