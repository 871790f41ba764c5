/*
 * A lazily created singleton runs store purchases in two stages. purchaseItem refuses unaffordable
 * items locally, then asks GlobalDataModel.PurchaseItem and gets the reply in PurchaseResult. Only
 * on success does PurchaseResult spend the money, add the uid to the player's owned items and tell
 * QuestManager. Clothing bought for a character is then put on and the character saved. Anything
 * else goes to equipItem, which puts wallpaper on the walls or a household item in the house.
 */
using UnityEngine;
using System;

public class PurchaseController
{
    private static PurchaseController _instance = null;

    public static PurchaseController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PurchaseController();
            }
            return _instance;
        }
    }

    /// <summary>
    /// GlobalDataModel is found by scene path on every access, so that object must exist whenever a
    /// purchase runs.
    /// </summary>
    private GlobalDataModel globalDataModel
    {
        get { return GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>(); }
    }

    public void purchaseItem(StoreItem item)
    {
        purchaseItem(item, null);
    }

    // clothing is bought for one member of the family, who then wears it
    public void purchaseItem(StoreItem item, Character forCharacter)
    {
        if (!globalDataModel.houseHold.CanAffordToSpend(item.price))
        {
            EZGUIController.AddPopup("Purchase Denied", "You do not have enough money to purchase this item right now.");
            return;
        }

        // Passes the character through, so PurchaseResult gets it back alongside the item.
        globalDataModel.PurchaseItem(PurchaseResult, item, forCharacter);
    }

    private void PurchaseResult(int errorVal, StoreItem item, Character ch)
    {
        // Any non-zero code means failure: a popup shows, and neither money nor ownership changes.
        if (errorVal != 0)
        {
            Debug.Log("purchaseItem Error... Error was: " + BrinoVia.WebServices.Enums.eBraveBexErrorLookup.eBraveBexErrorToString((BrinoVia.WebServices.Enums.eBraveBexError)errorVal));
            EZGUIController.AddPopup("Purchase Failed", "Your purchase of " + item.name + " did not go through.");
            return;
        }

        // The balance is checked again when spending; if that fails, the item is not recorded as
        // owned.
        if (!globalDataModel.houseHold.SpendMoney(item.price))
        {
            EZGUIController.AddPopup("Purchase Denied", "You do not have enough money to purchase this item right now.");
            return;
        }

        globalDataModel.Player.OwnedItems.Add(item.uid);
        QuestManager.instance.HandleQuestRelatedAction(eQuestActionType.purchaseItem, item);

        // Clothing bought without a character falls through to equipItem like any other item.
        if (item is StoreClothingItem && ch != null)
        {
            string clothingName = (item as StoreClothingItem).clothingName;
            // Subcategories other than these three change nothing on the character, though the
            // character is still saved.
            switch (item.subcatagory)
            {
                case "Shirts":
                    ch.SetOutfit(clothingName);
                    break;
                case "Hairstyles":
                    ch.SetHair(clothingName);
                    break;
                case "Accessories":
                    ch.SetAccessory(clothingName);
                    break;
            }
            globalDataModel.UpdateCharacter(ch, PostResult);
        }
        else
        {
            equipItem(item.uid);
        }
    }

    // a placed item was saved with its price: pay for it now
    public void successfulPurchase(HouseholdStoreItem item)
    {
        globalDataModel.YourHousehold.SpendMoney(item.price);
        GATrackingSingleton.GenericEvent(TrackingEvent.HOUSE_ITEM_PURCHASE);
        QuestManager.instance.HandleQuestRelatedAction(eQuestActionType.purchaseItem, item);
    }

    // an owned (or given) item goes into the house
    public void equipItem(long itemId)
    {
        // Adds the uid only when missing; after PurchaseResult it is already present, so no
        // duplicate is added.
        if (!globalDataModel.Player.OwnedItems.Contains(itemId))
        {
            globalDataModel.Player.OwnedItems.Add(itemId);
        }

        // The as cast yields null for unknown uids and for non-wallpaper items, which then try the
        // household item path. If that also finds nothing, nothing is equipped.
        StoreWallpaperItem wallpaper = XMLStoreItemProvider.findItemByUID(itemId) as StoreWallpaperItem;
        if (wallpaper != null)
        {
            EquipedHouseholdItemManager.instance.equipWallpaper(wallpaper.uid, wallpaper.wallpaperName, wallpaper.wallType);
            return;
        }

        HouseholdItem hhi = HouseholdItemManager.getHouseholdItemByID(itemId);
        if (hhi != null)
        {
            EquipedHouseholdItemManager.instance.equipActiveItem(EquippedHouseholdItem.CreateFromHouseholdItem(hhi), true);
        }
    }

    private void PostResult(int errorVal)
    {
        if (errorVal != 0)
        {
            Debug.Log("postResult Error in PurchaseController... Error was: " + BrinoVia.WebServices.Enums.eBraveBexErrorLookup.eBraveBexErrorToString((BrinoVia.WebServices.Enums.eBraveBexError)errorVal));
        }
    }
}
