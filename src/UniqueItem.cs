/*
 * Describes cosmetic items mounted on vehicles and animates a few of them. ItemCarData records an
 * item's vehicle, slot and local transform, and UniqueItem keeps a list of these beside its item
 * and slot settings. On Start, UniqueItem adds a CustomItemAnimator only for the police lights,
 * yellow flashing light and propeller items. The animator then acts on the first child of the
 * item's object: it switches the lights once at Start and spins the propeller every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
/************************************************************************/
[System.Serializable]
public class ItemCarData
{
    public int item;
    public int vehicleID;
    public int slot;

    public Vector3 pos;
    public Quaternion rot;
    public Vector3 scale;
}
/************************************************************************/
[System.Serializable]
public class ItemCarDataContainer
{
    public List<ItemCarData> carDatas;
}
/************************************************************************/
public class UniqueItem : MonoBehaviour
{
    public eUniqueItem      item            = eUniqueItem.AirIntake_1_Hood;
    public eItemSlot        slot            = eItemSlot.Hood;
    public PlayerVehicle.eVehicle vehicleDebugID  = PlayerVehicle.eVehicle.Invalid;

    public Sprite           itemCard;
    [HideInInspector]
    public List<ItemCarData> carDatas = new List<ItemCarData>();

    private CustomItemAnimator ciAnimator;

    /************************************************************************/
    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        specialEffectOn();
    }
    /************************************************************************/
    public bool isVehicleSupported(int vID)
    {
        // Support is decided by CustomizationManager from the vehicle ID and this item's enum
        // value cast to int.
        return CustomizationManager.CUMManager.isCustomItemSupported(vID, (int)item);
    }
    /************************************************************************/
    /// <summary>
    /// Gets the max.
    /// </summary>
    /// <returns>The max.</returns>
    /// <param name="slot">Slot.</param>
    public static eUniqueItem getMax(int slot)
    {
        eUniqueItem[] ends  = { eUniqueItem.Hood_COUNT_DONT_USE_THIS,   eUniqueItem.Max,  eUniqueItem.Back_Count_DONT_USE_THIS };
        return ends[slot - 1];
    }
    /************************************************************************/
    public static eUniqueItem getStart(int slot)
    {
        eUniqueItem[] starts = { eUniqueItem.AirIntake_1_Hood, eUniqueItem.Antenna_Top, eUniqueItem.ExtraWheel_1_Back };
        return starts[slot - 1];
    }
    /************************************************************************/
    public void specialEffectOn()
    {
        bool isAnimated = false;
        switch (item)
        {
            case eUniqueItem.PoliceLights_Top:
            case eUniqueItem.YellowFlashingLight_Top:
            case eUniqueItem.Propeller_Back:
                isAnimated = true;
                break;
        }
        if (isAnimated && ciAnimator == null)
        {
            ciAnimator = gameObject.AddComponent<CustomItemAnimator>();
            ciAnimator.uItem = this;
        }
    }
}
/************************************************************************/
public class CustomItemAnimator : MonoBehaviour
{
    public UniqueItem uItem;
    private const float eRotationSpeed = 1000f;
    public List<GameObject> objects = new List<GameObject>();
    /************************************************************************/
    private void Start()
    {
        // Only direct children are collected, and every effect targets the first one. The object
        // needs at least one child, or objects[0] throws ArgumentOutOfRangeException.
        for (int i = 0; i < transform.childCount; i++)
        {
            objects.Add(transform.GetChild(i).gameObject);
        }

        switch (uItem.item)
        {
            case eUniqueItem.PoliceLights_Top:
            case eUniqueItem.YellowFlashingLight_Top:
                // A non-null Gamelogic.GM() enables the light handler; otherwise the light child
                // is deactivated.
                if (Gamelogic.GM() != null)
                    turnOnTheLights();
                else
                    turnOFFTheLights();
                break;
        }
    }
    /************************************************************************/
    private void Update()
    {
        // Only the propeller animates each frame; the light items do all their work in Start.
        switch (uItem.item)
        {
            case eUniqueItem.Propeller_Back:
                rotateObject();
                break;
        }      
    }
    /************************************************************************/
    private void rotateObject()
    {
        // Multiplying by Time.deltaTime gives 1000 degrees per second about the local z axis,
        // whatever the frame rate.
        if (objects[0] != null)
            objects[0].transform.Rotate(0, 0, eRotationSpeed * Time.deltaTime);
    }
    /************************************************************************/
    private void turnOnTheLights()
    {
        if (objects[0] != null)
        {
            LightsHandler lh = objects[0].GetComponent<LightsHandler>();
            // A first child without a LightsHandler is left unchanged.
            if (lh != null)
                lh.enabled = true;
        }
    }
    /************************************************************************/
    private void turnOFFTheLights()
    {
        if (objects[0] != null)
        {
            objects[0].SetActive(false);
        }
    }
}
