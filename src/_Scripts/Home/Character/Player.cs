using System;
using System.Collections;
using System.Collections.Generic;
using BrinoVia.WebServices.ReturnObjects;
using BrinoVia.WebServices.ReturnObjects.Structs;
	
public class Player : Character, IDisposable {
	
	/////////////////////////////////////////////// PRIVATE VARIABLES ///////////////////////////////////////////////
	private string _userName;
	
	private Int64 _facebookID;
	
	private Int64 _userStatus;
	private List<Int64> _ownedItems = new List<Int64>();

	/// <summary>
	/// Traditional Constructor.
	/// </summary>
	public override void Init( AFCharacter source, CharacterProfile inProfile, Household houseHold ){
		base.Init( source, inProfile, houseHold );
	}
	
	/// <summary>
	/// 	Bit string that contains Flags about user:
	///         bit 0: Dlg_LockedHouse.Build_dont_show_again_
	///         bit 1: Dlg_LockedQuest.DontShowAgain
	///         bit 2: Dlg_UnlockedHouse.DontShowAgain
	///         bit 3: WorldMapDialogActivity.DontShowAgain
	/// </summary>
	public Int64 UserStatus {
		get { return _userStatus; }
		set { _userStatus = value; }
	}

	/// <summary>
	/// List of Long---indicates objects that have been purchased.
	/// </summary>
	public List<Int64> OwnedItems {
		get { return _ownedItems; }
	}

	public override void Dispose() {
		base.Dispose();
	}

	/// <summary>
	/// Posting is switched off while the fields are filled from the service data and switched back
	/// on afterwards.
	/// </summary>
	public void InitPlayerFromWebServiceData(
		BraveBexUser afUser,
		List<long> ownedItems
		)
	{
		_allowPost = false;
		_userName = afUser.UserName;
		_facebookID = Convert.ToInt64(afUser.FacebookID);
		// This keeps the caller's list rather than a copy, so later edits through OwnedItems also
		// change that list.
		_ownedItems = ownedItems;
		UserStatus = Convert.ToInt64(afUser.StatusFlags);

		_allowPost = true;
	}

	public override void SetDefaults()
	{
		base.SetDefaults();
		// The list is cleared first so that calling this again does not add the starting items
		// twice.
		if ( _ownedItems.Count > 0 )
		{
			UnityEngine.Debug.LogWarning( "Warning: Household.setDefaultValues - _ownedItems is not empty, clearing it." );
			_ownedItems.Clear();
		}

		//hard code in items that the player starts with.
		_ownedItems.Add( 410008 );   // cookware
		_ownedItems.Add( 410011 );   // beach tennis set
		_ownedItems.Add( 410049 );   // soccer ball
		_ownedItems.Add( 410015 );   // fish figurine
		_ownedItems.Add( 410019 );   // jogging stroller
		_ownedItems.Add( 410023 );   // vacuum
		_ownedItems.Add( 410085 );   // kitchen window decal
		_ownedItems.Add( 410086 );   // living room window decal
		_ownedItems.Add( 410087 );   // utility window decal
		_ownedItems.Add( 410088 );   // bedroom window decal
		_ownedItems.Add( 410089 );   // kids bedroom window decal
		_ownedItems.Add( 410024 );   // handy tool set
	}
	
	/// <summary>
	/// Sums store prices for owned ids with a nested scan that runs owned-count times store-count.
	/// An id counts once for each store entry that matches it, so duplicates in either list add
	/// again. An id missing from the store adds 0. If the store data is not ready, the result is 0.
	/// </summary>
	public int GetValueOfAllOwnedItems()
	{
		int ownedItemsLength = _ownedItems.Count;
		Int64 currentUID = 0;
		int combinedItemValue = 0;
		if( XMLStoreItemProvider.IsDataReady() )
		{
			ArrayList storeItems = XMLStoreItemProvider.storeItems;
			int storeItemsLength = storeItems.Count;
			StoreItem currentStoreItem = null;
			for(int loop1 = 0; loop1 < ownedItemsLength; loop1++)
			{
				currentUID = _ownedItems[ loop1 ];
				//search to find the price of the current item.
				for(int loop2 = 0; loop2 < storeItemsLength; loop2++)
				{
					currentStoreItem = storeItems[loop2] as StoreItem;
					if( currentStoreItem.uid == currentUID )
					{
						combinedItemValue += currentStoreItem.price;
					}
				}
				
			}
		}
		else
		{
			UnityEngine.Debug.Log( "XMLStoreItemProvider's Data is not ready yet in GetValueOfAllOwnedItems in Player object" );
		
		}
		return combinedItemValue; 
	}
	
	//rename character
	public string UserName{
		get{ return _userName; }
		set{ _userName = value;
		}
	}
	
	public TimedAction storkWait{
		get{ return TimedActionManager.instance.getActionByType( TimedActionType.WAITING_FOR_STORK_SERVICE ); }
	}
	
	/// <summary>
	/// Returns true only when a stork wait action exists and has uses since its last update, and
	/// only then calls update() on it.
	/// </summary>
	public bool requestChild(){
		bool isRightTime = false;
		TimedAction timedAction = storkWait;
		
		if ( timedAction != null && timedAction.usesSinceLastUpdate > 0 ){
			isRightTime = true;

			timedAction.update();
		}
		
		return isRightTime;
	}
	
	public string childRequestWait
	{
		get
		{
			TimedAction timedAction = storkWait;
			// Empty when there is no stork wait action.
			return timedAction != null ? timedAction.timeStringBeforeNextUse : string.Empty;
		}
	}
	
	public Int64 FacebookID
	{
		get { return _facebookID; }
		set 
		{
			_facebookID = value; 
			UnityEngine.Debug.Log( "Setting FacebookID in Household.  Not queing for post." );
		}
	}
}
