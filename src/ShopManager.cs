/*
 * Holds the character and gun catalogue that item-id lookups search. The first copy to wake
 * becomes instance and later ones destroy their object; it does not survive scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-local singleton holding the shop's catalogue and the menu character's camera spot.
/// </summary>
public class ShopManager : MonoBehaviour
{
    public static ShopManager instance = null;

    public GameObject activeGunItem;
    public GameObject CameraCharacterPos;

    public List<ShopData.Characters> Characters = new List<ShopData.Characters>();
    public List<ShopData.Guns> Guns = new List<ShopData.Guns>();

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
        {
            GameObject.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Both lookups return the first entry whose ItemID equals the argument, or null when none
    /// matches, e.g. for an id saved on the account but missing from the catalogue.
    /// </summary>
    public ShopData.Characters GetCharacterWithItemID(string _itemID)
    {
        return Characters.Find(item => item.ItemID == _itemID);
    }

    public ShopData.Guns GetGunWithItemID(string _itemID)
    {
        return Guns.Find(item => item.ItemID == _itemID);
    }
}
