/*
 * Lazily created singleton that loads car customization items from the "items" JSON resource once
 * and answers lookups on them. init indexes each entry twice: by vehicle id into allItemIds, and
 * by slot into one of three slot lists. getItemData scans a slot list and isCustomItemSupported
 * scans the per-vehicle id list. init must run before either lookup, or both find nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomizationManager
{
    private bool inited = false;

    private static CustomizationManager _instance = null;

    public static CustomizationManager CUMManager
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CustomizationManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Filled only by init; entries whose slot is not Back, Hood or Top appear in none of these
    /// lists.
    /// </summary>
    private List<ItemCarData> itemsOnHood = new List<ItemCarData>();
    private List<ItemCarData> itemsOnTop = new List<ItemCarData>();
    private List<ItemCarData> itemsOnBack = new List<ItemCarData>();

    /// <summary>
    /// Indexed directly by vehicleID, so every vehicle id must be 0 to 19, or init and
    /// isCustomItemSupported throw IndexOutOfRangeException.
    /// </summary>
    private List<int>[] allItemIds = new List<int>[20];

    public void init()
    {
        // The flag is set before the resource is loaded, so a missing "items" asset is not retried
        // on later calls.
        if (inited)
            return;
        inited = true;

        TextAsset itemData = Resources.Load<TextAsset>("items");
        if (itemData == null)
            return;

        ItemCarDataContainer itemCarContainer = JsonUtility.FromJson<ItemCarDataContainer>(itemData.text);

        for (int i = 0, iL = itemCarContainer.carDatas.Count; i < iL; ++i)
        {
            int vID = itemCarContainer.carDatas[i].vehicleID;
            if (allItemIds[vID] == null)
            {
                allItemIds[vID] = new List<int>();
            }
            allItemIds[vID].Add(itemCarContainer.carDatas[i].item);

            switch ((eItemSlot)itemCarContainer.carDatas[i].slot)
            {
                case eItemSlot.Back:
                    itemsOnBack.Add(itemCarContainer.carDatas[i]);
                    break;
                case eItemSlot.Hood:
                    itemsOnHood.Add(itemCarContainer.carDatas[i]);
                    break;
                case eItemSlot.Top:
                    itemsOnTop.Add(itemCarContainer.carDatas[i]);
                    break;
            }
        }
    }

    /// <summary>
    /// Maps a numeric slot to its list; any other slot value gives null.
    /// </summary>
    private List<ItemCarData> getItemList(int slot)
    {
        switch ((eItemSlot)slot)
        {
            case eItemSlot.Back:
                return itemsOnBack;
            case eItemSlot.Hood:
                return itemsOnHood;
            case eItemSlot.Top:
                return itemsOnTop;
        }

        return null;
    }

    /// <summary>
    /// Linear search for the first entry matching both vehicle and item; an unknown slot yields
    /// count 0 and so null.
    /// </summary>
    public ItemCarData getItemData(int slot, int item, int vID)
    {
        List<ItemCarData> itemList = getItemList(slot);
        int count = itemList != null ? itemList.Count : 0;

        for (int i = 0; i < count; ++i)
        {
            if (itemList[i].vehicleID == vID && itemList[i].item == item)
            {
                return itemList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// True only when init recorded this item id for the vehicle, in any slot.
    /// </summary>
    public bool isCustomItemSupported(int vehicleID, int item)
    {
        if (allItemIds[vehicleID] == null)
            return false;

        for (int i = 0, iL = allItemIds[vehicleID].Count; i < iL; ++i)
        {
            if (allItemIds[vehicleID][i] == item)
                return true;
        }

        return false;
    }
}
