/*
 * Store screen that lists the items of one subcategory and lets the player scroll, switch
 * characters, go back, enter edit mode or redeem a code. Init(screenType, previousScreen) sets the
 * screen up. Clothing screens show the preview character and filter items by the current
 * character's age and sex, while the four household categories show the placed-item counter.
 * StoreListFilter rebuilds the scroll list from XMLStoreItemProvider, creating a StoreListItem row
 * for each match. The displayed label doubles as state, because ChangeStoreCharacter reads it back
 * to know which clothing list to rebuild after a character switch.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreScreen : AFUIPanel 
{
	[SerializeField] protected SimpleSprite _characterSprite;
	[SerializeField] protected UIScrollList _storeList;
	[SerializeField] protected UIButton _rightCharacterButton;
	[SerializeField] protected UIButton _leftCharacterButton;
	[SerializeField] protected SpriteText _storeLabel;
	[SerializeField] protected UIButton _itemLimitButton;
    [SerializeField] protected ItemCount _itemCount;

	/// <summary>
	/// Row prefab, loaded from _storeListItemResourcePath the first time Init runs and kept
	/// afterwards.
	/// </summary>
	protected GameObject _storeListItemPrefab;
	
	[SerializeField] protected string _storeListItemResourcePath;
	
	/// <summary>
	/// The screen type and previous screen are remembered for the back button and for
	/// OpenRedeemCode.
	/// </summary>
	private string _screenType = string.Empty;
	
	private string _previousScreen = string.Empty;
    private HouseGame _houseGame;
	
	public override void Init()
	{
		base.Init();
		
		if (_storeListItemPrefab == null)
		{
			_storeListItemPrefab = Resources.Load(_storeListItemResourcePath) as GameObject;
		}
		
		if (_storeListItemPrefab == null)
		{
			Debug.Log("Failed to load storelistitem from resource path: " + _storeListItemResourcePath);
		}
        GameObject gameObj = GameObject.Find("HouseGame");
        if (gameObj != null)
        {
            _houseGame = gameObj.GetComponent<HouseGame>();
        }
	}
	
	protected override void ButtonPressed(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		UIButton pressedButton = ptr.targetObj as UIButton;
		if (pressedButton == null || !pressedButton.enabled)
			return;

		switch (pressedButton.name.ToLower())
		{
		case "leftbutton":
			// Moves by one item's share of the scroll range, clamped to 0..1. For example, 7 items
			// give a step of 1/4, while 4 or fewer items give a step of 1, which jumps straight to
			// an end.
			_storeList.ScrollListTo(Mathf.Clamp(_storeList.ScrollPosition - 1f/Mathf.Max(_storeList.Count-3, 1), 0f, 1f));
			break;
		case "rightbutton":
			_storeList.ScrollListTo(Mathf.Clamp(_storeList.ScrollPosition + 1f/Mathf.Max(_storeList.Count-3, 1), 0f, 1f));
			break;
		case "leftcharacterbutton":
			ChangeCharacterLeft();
			break;
		case "rightcharacterbutton":
			ChangeCharacterRight();
			break;
		case "backbutton":
            // Returns to the screen recorded by the last Init(screenType, previousScreen) call.
            UIPanelManager.instance.BringIn(_previousScreen);
			break;
        case "edit":
            EnterEditMode();
            break;
        case "redeem":
            OpenRedeemCode();
            break;
		}
	}

	public override void Dispose()
	{
		if (_storeList != null)
			_storeList.ClearList(true);
		base.Dispose();
	}
	
	/// <summary>
	/// Expects Init() to have loaded the row prefab; clothing screens also read
	/// globalDataModel.CurrentCharacter.
	/// </summary>
	public void Init(string screenType, string previousScreen)
	{
		if (screenType == "Shirts" || screenType == "Accessories" || screenType == "Hairstyles")
		{
			if (_characterSprite != null)
			{
				_characterSprite.Hide(false);
			}
			if (_rightCharacterButton != null)
			{
				_rightCharacterButton.Hide(false);
			}
			if (_leftCharacterButton != null)
			{
				_leftCharacterButton.Hide(false);
			}
			DressCurrentCharacter();
            // The clothing catalogue is chosen by age, then sex: babies get BoyClothing or
            // GirlClothing, and others get MaleClothing or FemaleClothing.
            if (globalDataModel.CurrentCharacter.CharacterType == (int)CharacterDataModel.CHARACTER_TYPE.BABY)
			{
            	if (globalDataModel.CurrentCharacter.Profile.Sex == (int)CharacterDataModel.SEX.MALE)
				{
					StoreListFilter(screenType, "BoyClothing");
				}
				else
				{
					StoreListFilter(screenType, "GirlClothing");
				}
			}
			else
			{
            	if (globalDataModel.CurrentCharacter.Profile.Sex == (int)CharacterDataModel.SEX.MALE)
				{
					StoreListFilter(screenType, "MaleClothing");
				}
				else
				{
					StoreListFilter(screenType, "FemaleClothing");
				}
			}
		}
		else
		{
			if (_characterSprite != null)
			{
				_characterSprite.Hide(true);
			}
			
			if (_rightCharacterButton != null)
			{
				_rightCharacterButton.Hide(true);
			}
			if (_leftCharacterButton != null)
			{
				_leftCharacterButton.Hide(true);
			}
			StoreListFilter(screenType);
		}
		
		// Only Electronics, Appliances, Furniture and Outdoor show the placed-item limit; the
		// other screens hide both the button and the counter.
		if (screenType != "Electronics" && screenType != "Appliances" && screenType != "Furniture" && screenType != "Outdoor")
		{
			if (_itemLimitButton != null)
			{
				_itemLimitButton.Hide(true);
                _itemLimitButton.gameObject.SetActive(false);
			}
            if (_itemCount != null)
            {
                _itemCount.Hide(true);
            }
		}
		else
		{
            _itemLimitButton.gameObject.SetActive(true);
            _itemLimitButton.Hide(false);
            _itemCount.Hide(false);
            int itemCount = EquipedHouseholdItemManager.instance.GetPlacedItemsCount();
            // The counter reads as placed/max. It turns red only when the count exceeds the
            // maximum, so a count equal to the maximum stays white.
            _itemCount.Text = itemCount.ToString() + '/' + Settings.MAX_ITEM_COUNT;
            if (itemCount > Settings.MAX_ITEM_COUNT)
            {
                _itemCount.Color = new Color(1, 0, 0);
            }
            else
            {
                _itemCount.Color = new Color(1, 1, 1);
            }
		}
		
		if (_storeLabel != null)
		{
            // Shirts is shown as Outfits, and ChangeStoreCharacter maps that label back to Shirts,
            // so the two must change together.
            if (screenType == "Shirts")
            {
                _storeLabel.Text = "Outfits";
            }
            else
            {
                _storeLabel.Text = screenType;
            }
		}
			
		_screenType = screenType;
		
		_previousScreen = previousScreen;
	}
	
	public override void OnDismiss()
	{
        // Deactivates every row, then calls Dress on the current store character before the base
        // dismissal.
        for (int i = 0; i < _storeList.Count; i++)
        {
            _storeList.GetItem(i).gameObject.SetActive(false);
        }
		DressCurrentCharacter();
		base.OnDismiss();
	}
	
	private void StoreListFilter(string filter)
	{
		StoreListFilter(filter, null);
	}
	
	/// <summary>
	/// Rebuilds the list from scratch. An item is listed when its subcategory equals filter, it is
	/// purchasable, and its catagory matches or catagory is null. Each new row is stored back in
	/// the item's listItem, gets its storeItem set, and has UpdateItem called to fill it in.
	/// </summary>
	private void StoreListFilter(string filter, string catagory)
	{
		if (_storeList == null)
		{
			Debug.Log("Store List is null in the StoreScreen.  Not building the list.");
			return;
		}
		
		_storeList.ClearList(true);
		
		for (int i = 0; i < XMLStoreItemProvider.storeItems.Count; i++)
		{
			if((XMLStoreItemProvider.storeItems[i] as StoreItem).subcatagory == filter && 
                !(XMLStoreItemProvider.storeItems[i] as StoreItem).unpurchasable)
			{
                if (catagory == null || (XMLStoreItemProvider.storeItems[i] as StoreItem).catagory == catagory)
                {
                    (XMLStoreItemProvider.storeItems[i] as StoreItem).listItem = _storeList.CreateItem(_storeListItemPrefab) as UIListItemContainer;
                    ((((XMLStoreItemProvider.storeItems[i] as StoreItem).listItem).GetComponent("StoreListItem")) as StoreListItem).storeItem = XMLStoreItemProvider.storeItems[i] as StoreItem;
                    ((((XMLStoreItemProvider.storeItems[i] as StoreItem).listItem).GetComponent("StoreListItem")) as StoreListItem).UpdateItem();
                }
			}
		}
		
	}
	
	/// <summary>
	/// Does nothing when the current character has no store character object or that object lacks a
	/// StoreCharacter.
	/// </summary>
	private void DressCurrentCharacter()
	{
		GameObject storeCharacterObject = globalDataModel.CurrentCharacter.storeCharacter; 
		if (storeCharacterObject != null)
		{
			StoreCharacter storeCharacter = storeCharacterObject.GetComponent<StoreCharacter>();
			if (storeCharacter != null)
			{
				storeCharacter.Dress();
			}
		}
	}
	
	private void ChangeCharacterRight()
	{	
		// The old store character must be captured before the switch, because afterwards
		// CurrentCharacter refers to the new character and the old object could no longer be
		// reached to turn it off.
		GameObject storeCharacterObject = globalDataModel.CurrentCharacter.storeCharacter;     // this refers to the player character
		
		_houseGame.switchCharacterRight();
		
		EZGUIController.PointCameraAtHead(globalDataModel.CurrentCharacter);
		storeCharacterObject.SetActive(false);                              // turns off player character
		storeCharacterObject = globalDataModel.CurrentCharacter.storeCharacter;				  // goes back to get new player
		storeCharacterObject.SetActive(true);                               // new player character is turned on
		
		storeCharacterObject.GetComponent<StoreCharacter>().Dress();
		
		// Rebuilds the clothing list for the new character, whose age or sex may select a
		// different catalogue.
		ChangeStoreCharacter();
	}
	
	private void ChangeCharacterLeft()
	{	
		GameObject storeCharacterObject = globalDataModel.CurrentCharacter.storeCharacter;     // this refers to the player character
		
		_houseGame.switchCharacterLeft();
		
		EZGUIController.PointCameraAtHead(globalDataModel.CurrentCharacter);
		storeCharacterObject.SetActive(false);                              // turns off player character
		storeCharacterObject = globalDataModel.CurrentCharacter.storeCharacter;				  // goes back to get new player
		storeCharacterObject.SetActive(true);                               // new player character is turned on
		
		storeCharacterObject.GetComponent<StoreCharacter>().Dress();
		
		ChangeStoreCharacter();
	}
	
	private void ChangeStoreCharacter()
	{
		// Recovers the clothing subcategory from the label set in Init; on any other screen the
		// list is left unchanged.
		string screenName = _storeLabel.Text.ToUpper();
		if (screenName == "OUTFITS")
			screenName = "Shirts";
		else if (screenName == "ACCESSORIES")
			screenName = "Accessories";
		else if (screenName == "HAIRSTYLES")
			screenName = "Hairstyles";
		else
			return;
		
		if (globalDataModel.CurrentCharacter.CharacterType == (int)CharacterDataModel.CHARACTER_TYPE.BABY)
		{
        	if (globalDataModel.CurrentCharacter.Profile.Sex == (int)CharacterDataModel.SEX.MALE)
			{
				StoreListFilter(screenName, "BoyClothing");
			}
			else
			{
				StoreListFilter(screenName, "GirlClothing");
			}
		}
		else
		{
        	if (globalDataModel.CurrentCharacter.Profile.Sex == (int)CharacterDataModel.SEX.MALE)
			{
				StoreListFilter(screenName, "MaleClothing");
			}
			else
			{
				StoreListFilter(screenName, "FemaleClothing");
			}
		}
	}
    protected void OpenRedeemCode()
    {
        //Need to Temp the type and previous, b/c I'm passing around out side of the stack
        EZGUIController.BringInCodeRedemption("StoreScreen", _screenType, _previousScreen);
    }

    /// <summary>
    /// Dismisses the panel before entering edit mode; _houseGame stays null if Init found no
    /// HouseGame object.
    /// </summary>
    protected void EnterEditMode()
    {
        UIPanelManager.instance.Dismiss();
        _houseGame.EnterEdit();
    }
}
