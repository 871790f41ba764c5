/*
 * Drives one row of the store list. StoreScreen assigns storeItem and calls UpdateItem to fill in
 * the name, price and preview image. Start wires the row's radio background and its purchase and
 * owned buttons to the three delegates. SetButtons decides whether the purchase or the owned
 * button shows, and it runs from both Start and OnEnable. Selecting a clothing row previews it on
 * the store character, tapping owned equips the item, and tapping purchase checks the household
 * item cap and the coin balance, applies the purchase by item type and reports the outcome in a
 * popup.
 */
using UnityEngine;

public class StoreListItem : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before UpdateItem or any delegate runs, because each of them reads it
    /// directly.
    /// </summary>
    public StoreItem storeItem;
    private UIRadioBtn itemBack;
    private UIButton purchaseButton;
    private UIButton ownedButton;
    /// <summary>
    /// Child object named "no"; SetButtons always hides it.
    /// </summary>
    private GameObject no;
    /// <summary>
    /// Preview character that clothing rows dress. Start takes it from the current character, and
    /// PurchaseDelegate uses it to decide whether a popup is shown.
    /// </summary>
    public GameObject storeCharacter;
    public GlobalDataModel globalDataModel;
	
    // Called at start
    void Start()
    {
        // The buttons are looked up here, so SetButtons returns early when OnEnable fires before
        // Start, which Unity does on first activation.
        itemBack = transform.Find("ItemBack").GetComponent<UIRadioBtn>();
        itemBack.AddValueChangedDelegate(new EZValueChangedDelegate(SelectDelegate));
		purchaseButton = transform.Find("PurchaseButton").GetComponent<UIButton>();
		purchaseButton.AddValueChangedDelegate(new EZValueChangedDelegate(PurchaseDelegate));
		ownedButton = transform.Find("OwnedButton").GetComponent<UIButton>();
		ownedButton.AddValueChangedDelegate(new EZValueChangedDelegate(OwnedDelegate));
        no = transform.Find("no").gameObject;
        // Finds the data model by its scene path. The store character is copied only when a
        // current character exists; otherwise the public field keeps any value set in the
        // inspector.
        globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
        if (globalDataModel != null && globalDataModel.CurrentCharacter != null)
        {
            storeCharacter = globalDataModel.CurrentCharacter.storeCharacter;
        }
        SetButtons();
    }

    // Update is called once per frame
    void Update()
    {
    }
	
	/// <summary>
	/// Refreshes the buttons each time the row is re-enabled, so they reflect ownership as it
	/// stands when the row is shown again.
	/// </summary>
	void OnEnable()
    {
		SetButtons();
    }
	
	private void SetButtons()
	{
		if (purchaseButton != null && ownedButton != null)
		{
            HouseholdStoreItem hsItem = storeItem as HouseholdStoreItem;
            int owned = storeItem.owned ? 1 : 0;
            // Pets ignore the stored owned flag. A pet counts as owned only when PetController
            // already holds a pet of that type, and only when the data model was found. An unknown
            // petType stays unowned.
            if (storeItem is StorePetItem)
            {
                owned = 0;
                if (globalDataModel != null)
                {
                    StorePetItem pItem = storeItem as StorePetItem;
                    if (pItem.petType == "cat" && PetController.instance.Cat != null)
                    {
                        owned = 1;
                    }
                    else if (pItem.petType == "dog" && PetController.instance.Dog != null)
                    {
                        owned = 1;
                    }
                    else if (pItem.petType == "fish" && PetController.instance.Fish != null)
                    {
                        owned = 1;
                    }
                }
            }
            no.SetActive(false);
			// Placeable household items keep the purchase button even when owned, so more copies
			// can be bought. For example, an owned item with allowPlacement true still shows
			// purchase, while an owned shirt shows owned.
			if (owned == 0 || (hsItem != null && hsItem.allowPlacement))
			{
                purchaseButton.gameObject.SetActive(true);
				ownedButton.gameObject.SetActive(false);
			}
			else
			{
                purchaseButton.gameObject.SetActive(false);
				ownedButton.gameObject.SetActive(true);
			}
		}
	}
	
    public void UpdateItem()
    {
        // Upgrade names show only the text before the first hyphen, e.g. "Sofa Upgrade-2" is
        // displayed as "Sofa Upgrade"; other names are shown whole.
        if (storeItem.name.IndexOf("Upgrade") == -1)
        {
            transform.Find("name").GetComponent<SpriteText>().Text = storeItem.name;
        }
        else
        {
            transform.Find("name").GetComponent<SpriteText>().Text = storeItem.name.Split(new char[] { '-' })[0];
        }
        transform.Find("price").GetComponent<SpriteText>().Text = storeItem.price + " coins";
		
        // Loads the preview prefab by icon name. If either the prefab or the picture placeholder
        // is missing, the row gets no image and the failure is only logged.
        GameObject storeImage = Resources.Load("StoreImagePrefabs/" + storeItem.iconName, typeof(GameObject)) as GameObject;
        Transform imagePlaceHolder = transform.Find("picture");

        if (storeImage != null && imagePlaceHolder != null)
        {
            GameObject sPicture = (GameObject)Instantiate(storeImage);
            // A copy placed under a hidden placeholder starts inactive, so it does not show before
            // its placeholder does.
            if (imagePlaceHolder.gameObject.activeSelf == false)
                sPicture.SetActive(false);

            // Reparents the picture onto the placeholder at its origin; the placeholder's parent
            // container then receives it through AddChild.
            sPicture.transform.parent = imagePlaceHolder;
            sPicture.transform.localPosition = Vector3.zero;
            (imagePlaceHolder.parent.GetComponent<UIListItemContainer>()).AddChild(sPicture);

            // Looked up locally rather than through the field, so UpdateItem does not depend on
            // Start having run, as StoreScreen calls it right after creating the row.
            Transform itemBack = transform.Find("ItemBack");

            //Set the layer, making it still hidden until the object is brought out
            sPicture.layer = 16;

            //Match the texture to the radarbutton, and the size if the image is too big.
            PackedSprite sTexture = sPicture.GetComponent<PackedSprite>();
            // The picture renders with the same camera as the row's radio button.
            sTexture.RenderCamera = (itemBack.GetComponent<UIRadioBtn>()).RenderCamera;
            Rect uvRect = sTexture.GetUVs();
            // Scales the longer side to 64 and keeps the aspect ratio, e.g. UVs 0.5 wide by 0.25
            // high give a 64 by 32 sprite. Square UVs go through the else branch and give 64 by
            // 64.
            if (uvRect.width > uvRect.height)
            {
                sTexture.SetSize(64, 64 * (uvRect.height / uvRect.width));
            }
            else
            {
                sTexture.SetSize(64 * (uvRect.width / uvRect.height), 64);
            }
        }
        else
        {
            Debug.Log("Failed to setup store image for " + storeItem.iconName);
        }
    }
	
    /// <summary>
    /// Previews clothing on the store character only when the radio button turns on, not when it
    /// turns off. The preview is not written to the current character, and subcategories other than
    /// the three listed do nothing.
    /// </summary>
    void SelectDelegate(IUIObject obj)
    {
        if (storeItem is StoreClothingItem && ((obj as UIRadioBtn).Value))
        {
            switch (storeItem.subcatagory)
            {
                case "Shirts":
                    storeCharacter.transform.GetComponent<StoreCharacter>().SetOutfit((storeItem as StoreClothingItem).clothingName);
                    break;
                case "Hairstyles":
                    storeCharacter.transform.GetComponent<StoreCharacter>().SetHair((storeItem as StoreClothingItem).clothingName);
                    break;
                case "Accessories":
                    storeCharacter.transform.GetComponent<StoreCharacter>().SetAccessory((storeItem as StoreClothingItem).clothingName);
                    break;
            }
        }
    }

    /// <summary>
    /// Equips an item the player already owns. Clothing is applied to both the current character
    /// and the preview, then sent through UpdateCharacter with PostResult as the callback; that
    /// call runs even when the subcategory matches no case.
    /// </summary>
    void OwnedDelegate(IUIObject obj)
    {
        if (storeItem is StoreClothingItem)
        {
            switch (storeItem.subcatagory)
            {
                case "Shirts":
                    globalDataModel.CurrentCharacter.SetOutfit((storeItem as StoreClothingItem).clothingName);
                    storeCharacter.transform.GetComponent<StoreCharacter>().SetOutfit((storeItem as StoreClothingItem).clothingName);
                    break;
                case "Hairstyles":
                    globalDataModel.CurrentCharacter.SetHair((storeItem as StoreClothingItem).clothingName);
                    storeCharacter.transform.GetComponent<StoreCharacter>().SetHair((storeItem as StoreClothingItem).clothingName);
                    break;
                case "Accessories":
                    globalDataModel.CurrentCharacter.SetAccessory((storeItem as StoreClothingItem).clothingName);
                    storeCharacter.transform.GetComponent<StoreCharacter>().SetAccessory((storeItem as StoreClothingItem).clothingName);
                    break;
            }
            globalDataModel.UpdateCharacter(globalDataModel.CurrentCharacter, PostResult);
        }
        else if (storeItem is StoreWallpaperItem)
        {
            // Wallpaper is equipped by its uid, wallpaper name and wall type.
            StoreWallpaperItem swi = (storeItem as StoreWallpaperItem);
            EquipedHouseholdItemManager.instance.equipWallpaper(swi.uid, swi.wallpaperName, swi.wallType);
        }
        else
        {
            HouseholdStoreItem hsItem = storeItem as HouseholdStoreItem;
            // Other household items are equipped only when they carry a household object key,
            // resolved through HouseholdItemManager.
            if (hsItem != null && hsItem.householdObjectKey != null)
            {
                EquippedHouseholdItem equipItem = EquippedHouseholdItem.CreateFromHouseholdItem(HouseholdItemManager.getHouseholdItemByKey(hsItem.householdObjectKey));
                EquipedHouseholdItemManager.instance.equipActiveItem(equipItem, true);
            }
        }
    }
	
	/// <summary>
	/// Checks run in a fixed order: the household item cap first, then affordability, and otherwise
	/// purchase denied. Coins are deducted in this method only for groceries, along with a tracking
	/// event. The other branches hand the purchase to Pet or PetController,
	/// HouseGame.BuyPlaceableItem or PurchaseController.
	/// </summary>
	private void PurchaseDelegate(IUIObject obj)
	{
        string popTitle = null;
        string popBody = null;
        // The cap applies only to household items and already blocks at equality, so a placed
        // count equal to MAX_ITEM_COUNT is refused.
        if (storeItem is HouseholdStoreItem && globalDataModel != null && globalDataModel.houseHold != null && globalDataModel.houseHold.placedItems.Count >= Settings.MAX_ITEM_COUNT)
        {
            popTitle = "TOO MANY ITEMS";
            popBody = "\n" + "\n" + "Oh no, you have too many items in your house." + "\n" + "\n" + "\n" + "To sell some of the items you currently have," + "\n" + "open Edit Mode and select items you want to sell.";
        }
        else if (globalDataModel.houseHold != null && globalDataModel.houseHold.CanAffordToSpend(storeItem.price))
        {
            popTitle = "Purchase Approved";
            popBody = "You have just purchased a " + storeItem.name + " for " + storeItem.price + " coins.";
            // Groceries add their units to the matching household stock; an unmatched subcategory
            // adds nothing but still spends the price.
            if (storeItem is StoreGroceryItem)
            {
                switch (storeItem.subcatagory)
                {
                    case "Food":
                        {
                            globalDataModel.houseHold.AddFood((storeItem as StoreGroceryItem).units);
                            break;
                        }
                    case "PetFood":
                        {
                            globalDataModel.houseHold.AddPetFood((storeItem as StoreGroceryItem).units);
                            break;
                        }
                    case "Vitamins":
                        {
                            globalDataModel.houseHold.AddVitamins((storeItem as StoreGroceryItem).units);
                            break;
                        }
                }
                globalDataModel.houseHold.SpendMoney(storeItem.price);
                OCTrackingSingleton.GenericEvent(new string[]{TrackingEvent.OCE_COIN_SPENT, TrackingEvent.OCE_GAME_ACTION},
                                                    TrackingEvent.OCGA_GROCERY_ITEM_PURCHASE,
                                                    string.Empty,
                                                    TrackingEvent.OCP_COIN_SPENT_VALUE,
                                                    storeItem.price);
            }
            else
            {
                // Pets are created and the row switches to owned. Cat and dog are added to the
                // scene only if creation succeeded, while fish go through PetController. Execution
                // then continues to the placement check below.
                if (storeItem is StorePetItem)
                {
                    StorePetItem petItem = storeItem as StorePetItem;
                    if (petItem.petType == "cat")
                    {
                        Pet cat = Pet.CreatePet(globalDataModel, ePetType.cat);
                        if (cat)
                        {
                            cat.AddToScene();
                        }
                        purchaseButton.gameObject.SetActive(false);
                        ownedButton.gameObject.SetActive(true);
                    }
                    else if (petItem.petType == "dog")
                    {
                        Pet dog = Pet.CreatePet(globalDataModel, ePetType.dog);
                        if (dog)
                        {
                            dog.AddToScene();
                        }
                        purchaseButton.gameObject.SetActive(false);
                        ownedButton.gameObject.SetActive(true);
                    }
                    else if (petItem.petType == "fish")
                    {
                        PetController.instance.CreateFish();
                        purchaseButton.gameObject.SetActive(false);
                        ownedButton.gameObject.SetActive(true);
                    }
                }
                HouseholdStoreItem hsItem = storeItem as HouseholdStoreItem;
                if (hsItem != null && hsItem.allowPlacement)
                {
                    // Counts the copies already placed plus one if owned, and maxAllowed 0 means
                    // no limit. E.g. maxAllowed 2 with one placed and owned gives 2, which is not
                    // below 2, so the limit message shows.
                    int placedCount = globalDataModel.YourHousehold.PlacedItemsCount(hsItem.uid) + (hsItem.owned ? 1 : 0);
                    if (hsItem.maxAllowed == 0 || hsItem.maxAllowed > placedCount)
                    {
                        EquippedHouseholdItem equipItem = EquippedHouseholdItem.CreateFromStoreItem(hsItem);
                        
                        // The item is bought only if its first furniture definition has a prefab
                        // under GameItems; otherwise the approved popup text is replaced by a
                        // coming-soon message.
                        if (Resources.Load("GameItems/" + equipItem.itemDefinition.furnitureItems[0].definitionName, typeof(GameObject)))
                        {
                            HouseGame houseGame = GameObject.Find("HouseGame").GetComponent<HouseGame>();
                            houseGame.BuyPlaceableItem(equipItem);
                            // After the item is handed to HouseGame for placement, the open panel
                            // is dismissed.
                            UIPanelManager.instance.Dismiss();
                        }
                        else
                        {
                            popTitle = "Sorry";
                            popBody = "Item Coming Soon";
                            print("FAILED TO LOAD ITEM: GameItems/" + equipItem.itemDefinition.furnitureItems[0].definitionName);
                        }
                    }
                    else
                    {
                        popTitle = "Sorry";
                        popBody = "You have reached the limit for this item.";
                    }
                }
                else
                {
                    // Non-placeable items go to PurchaseController, with clothing passed together
                    // with the current character, and the row then switches to owned.
                    if (storeItem is StoreClothingItem)
                    {
                        PurchaseController.instance.purchaseItem(storeItem, globalDataModel.CurrentCharacter);
                    }
                    else
                    {
                        PurchaseController.instance.purchaseItem(storeItem);
                    }
                    purchaseButton.gameObject.SetActive(false);
                    ownedButton.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            //Show Failure to Purchase
            popTitle = "Purchase Denied";
            popBody = "You do not have enough money to purchase this item right now.";
        }

        // The popup appears only when a store character is set and an EZGUIController object
        // exists in the scene.
        if (storeCharacter != null)
        {
            EZGUIController popper = GameObject.Find("EZGUIController").GetComponent<EZGUIController>();
            if (popper != null)
            {
                EZGUIController.AddPopup(popTitle, popBody);
            }
        }
    }

    /// <summary>
    /// Callback for UpdateCharacter. A value of 0 means success; any other value is cast to the
    /// error enum, only for the log message.
    /// </summary>
    private void PostResult(int errorVal)
    {
        if (errorVal == 0)
            Debug.Log("Post successful");
        else
        {
            Debug.Log("t#result.Erroval is: " + errorVal);
            Debug.Log("postResult Error in Household... Error was: " + BrinoVia.WebServices.Enums.eBraveBexErrorLookup.eBraveBexErrorToString((BrinoVia.WebServices.Enums.eBraveBexError)errorVal));
        }
    }
}
