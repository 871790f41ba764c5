/*
 * Runs random household disasters for one session. init rebuilds the scene objects for disasters
 * the household already has, then starts a timer with a random delay. Each tick may cause one new
 * disaster from the "Windy" weather's effects. Causing a disaster swaps the affected item for a
 * damaged prefab, keyed by disaster name in _disasterObjects. A new disaster also updates active
 * items, adds itself to the household and shows a popup, whose buttons lead to an insurance claim
 * or a paid repair through fixDisaster.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DisasterManager : IDisposable
{
	/// <summary>
	/// Set by the constructor and cleared by Dispose; the most recently constructed manager is the
	/// one exposed.
	/// </summary>
	public static DisasterManager instance;
	
	private Timer disasterCheckTimer;
	private Household _houseHold;
	/// <summary>
	/// Dictionary.Add throws if the same disaster name is added again before fixDisaster or reset
	/// removes it.
	/// </summary>
	private Dictionary<string, GameObject> _disasterObjects = new Dictionary<string, GameObject>();
	private HouseGame _houseGame;
	/// <summary>
	/// Set only after a non-initial disaster completes; from then on causeDisaster returns at its
	/// first check for the rest of this manager's life.
	/// </summary>
	private bool _disasterHasHappened = false;
	private EZGUIController ezguiController;
	
	/// <summary>
	/// Read by handleButtonClick and fixCurrentDisaster, so it must be set by displayDisasterDialog
	/// before any popup button is pressed.
	/// </summary>
	public DisasterType currentDisaster = null;
	
	private GlobalDataModel globalDataModel = null;
	public SoundFXManager soundFXManager = null;
	private Grid m_grid;
	
	private Transform _parent = null;
		
	
	public DisasterManager(Household houseHold)
	{
		// GameObject.Find returns null for a missing path, so construction throws if any of these
		// scene objects is absent.
		globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();		
		soundFXManager = GameObject.Find("SoundFXManager").GetComponent<SoundFXManager>();
		m_grid = GameObject.Find("House Architecture").GetComponent<Grid>();						
		
		_houseHold = houseHold;
		
		_houseGame = GameObject.Find("HouseGame").GetComponent<HouseGame>();
	
		instance = this;
	}
	
	/// <summary>
	/// Finds the container once and caches it; every spawned disaster or repaired object is
	/// parented under it.
	/// </summary>
	protected Transform parent
	{
		get
		{
			if (_parent == null)
			{
				_parent = GameObject.Find("House Architecture/Items").transform;
			}
			return _parent;
		}
	}
	
	public void Dispose()
	{
		if (disasterCheckTimer != null)
		{
			disasterCheckTimer.stop();
			GameObject.Destroy(disasterCheckTimer.gameObject);
			disasterCheckTimer = null;
		}
		instance = null;
	}
	
	public void init ()
	{
		ezguiController = GameObject.Find("EZGUIController").GetComponent<EZGUIController>();
		
		// The timer lives on its own GameObject under the global data model; Dispose stops and
		// destroys it.
		GameObject obj = new GameObject("DisasterCheckTimer");
		disasterCheckTimer = (Timer) obj.AddComponent(typeof(Timer));
		disasterCheckTimer.call = new BraveBexUtils.Action<Timer>(disasterCheckHandler);
		obj.transform.parent = globalDataModel.transform;		
		
		// Saved disasters are replayed with initialDisaster true, which skips the duplicate check
		// and all bookkeeping, so only their visuals are rebuilt.
		List<DisasterType> disasters = _houseHold.getDisasters();
		int len = disasters.Count;		
		for (int i = 0; i < len; i++)
		{
			causeDisaster(disasters[i],true);
		}
		
		startTimer();
	}
	
	public void reset ()
	{
		_disasterObjects.Clear();
	}
		
	private void enableDisasterClicks()
	{
		
	}
	
	private void disableDisasterClicks()
	{
		
	}
		
	private void disasterCheckHandler(Timer timer)
	{		
		// If no "Windy" type exists, the method returns before startTimer, so the timer is not
		// rescheduled and no later checks run.
		WeatherType type = WeatherType.getTypeByName("Windy");
		
		List<DisasterEffect> validDisasters = new List<DisasterEffect>();
		
		if (type == null) return;
		int len = type.disasterEffects.Count;
		for (int i = 0; i < len; i++)
		{
			DisasterEffect effect = type.disasterEffects[i];
			if (!_houseHold.hasDisaster(effect.disasterType))
			{
				validDisasters.Add(effect);
			}
		}
		
		// Shuffling means that when several effects' ranges contain the roll, which one fires
		// varies between ticks.
		BraveBexUtils.ShuffleList<DisasterEffect>(validDisasters);
		// One roll serves all candidates: Random.value 0.374 gives Ceil(37.4) = 38, which matches
		// an effect only if min <= 38 <= max (both bounds inclusive).
		int chance = (int) Mathf.Ceil(UnityEngine.Random.value * 100);
		len = validDisasters.Count;
		for (int j = 0; j < len; j++)
		{
			DisasterEffect disaster = validDisasters[j];
			if (chance >= disaster.percentChanceMin && chance <= disaster.percentChanceMax)
			{
				causeDisaster(disaster.disasterType);
				break;
			}
		}
		
				
		// Rescheduled whether or not a disaster fired.
		startTimer();
	}
	
	private void causeDisaster(DisasterType disaster)
	{
		causeDisaster(disaster,false);
	}
	
	public void DebugCauseDisaster(DisasterType disaster)
	{
		causeDisaster(disaster);
	}
	
	/// <summary>
	/// True as soon as any listed id is among the player's owned items; an empty array gives false.
	/// </summary>
	private bool hasItem(long[] itemIds)
	{
		bool has = false;
		int len = itemIds.Length;
		for (int i = 0; i < len; i++)
		{
			if (_houseHold.Player.OwnedItems.Contains(itemIds[i]))
			{
				has = true;
				break;
			}
		}
			
		return has;
	}
	
	/// <summary>
	/// The guards run in order and any of them cancels the disaster without side effects: once per
	/// session, not during a minigame, no duplicate unless replaying, no burst pipe together with a
	/// fire, and vehicle accidents only for owned vehicles.
	/// </summary>
	private void causeDisaster(DisasterType disaster, bool initialDisaster)
	{
		//Disasters only happen once per session
		if (_disasterHasHappened == true) 
			return;
		
		if (EZGUIController.minigameActive)
			return;
		
		//Don't add the same disaster when you're on a new game
		if (_houseHold.activeItemsContains(disaster.uid) && !initialDisaster)
			return;
		
		//Disallow pipe bursting on a fire
		if (disaster == DisasterType.BURST_PIPE && _houseHold.activeItemsContains(DisasterType.FIRE.uid))
			return;
		if (disaster == DisasterType.FIRE && _houseHold.activeItemsContains(DisasterType.BURST_PIPE.uid))
			return;
			
		
				
		//Disallow car crashes if the player doesn't have a car
		if (disaster == DisasterType.CAR_ACCIDENT && !hasItem(ItemOwnType.cars))
			return;
		
		//Disallow motorcycle crashes if the player doesn't have a motorcycle
		if (disaster == DisasterType.MOTORCYCLE_ACCIDENT && !hasItem(ItemOwnType.motorcycles))
			return;
		
		//Disallow boat crashes if the player doesn't have a boat
		if (disaster == DisasterType.BOAT_ACCIDENT && !hasItem(ItemOwnType.boats))
			return;
		
		
		// A null result means nothing in the house can receive this disaster; any result that is
		// not a StaticItem is treated as an EquippedHouseholdItem.
		object obj = EquipedHouseholdItemManager.instance.FindDisasterObject(disaster.name);
		if (obj == null)
		{
			//No object to do the disaster to
			return;
		}
		
		if (obj is StaticItem)
		{
			StaticItem item = obj as StaticItem;
			// With no scene object, the item's normal prefab is spawned at its stored coordinates;
			// if that prefab has a BoxCollider it also gets a footprint and is registered with the
			// grid.
			if (item.gameObject == null)
			{
				GameObject itemObj = (GameObject) Resources.Load("GameItems/" + item.Definition, typeof(GameObject));
				if (itemObj)
				{
					GameObject newObject = (GameObject) UnityEngine.Object.Instantiate(itemObj, item.Coordinates, itemObj.transform.rotation);  
					newObject.name = itemObj.name;
					newObject.transform.parent = parent;
					_disasterObjects.Add(disaster.name, newObject);
					
					if (newObject.transform.GetComponent<BoxCollider>() != null)
					{
						newObject.AddComponent(typeof(FootprintComponent));
						
						if (m_grid)
						{
							m_grid.AddObject(newObject);
						}
					}
				}
				else
				{
					//Can't find the object initiated from data model to prefab.
					return;
				}
			}
			else
			{
				// An existing object is swapped for the "<Definition>_Disaster_<name>" variant;
				// the original is destroyed only when the variant loads.
				GameObject itemObj = (GameObject) Resources.Load("GameItems/" + item.Definition + "_Disaster_" + disaster.name, typeof(GameObject));
				if (itemObj)
				{
					UnityEngine.Object.Destroy(item.gameObject);
					GameObject newObject = (GameObject) UnityEngine.Object.Instantiate(itemObj, item.Coordinates, itemObj.transform.rotation);  
					// The name is set back to the plain definition so fixDisaster can load the
					// undamaged prefab by this name.
					newObject.name = item.Definition;
					newObject.transform.parent = parent;
					_disasterObjects.Add(disaster.name, newObject);
				}
				else
				{
					return;
				}
			}
		}
		else
		{
			EquippedHouseholdItem item = obj as EquippedHouseholdItem;
			// Only the first furniture entry's definition name is used to locate the "_Disaster"
			// prefab.
			GameObject itemObj = (GameObject) Resources.Load("GameItems/" + item.itemDefinition.furnitureItems[0].definitionName + "_Disaster", typeof(GameObject));
			if (itemObj)
			{
				GameObject newObject = (GameObject) UnityEngine.Object.Instantiate(itemObj, item.gameObject.transform.position, item.gameObject.transform.rotation);  
				newObject.name = item.gameObject.name;
				newObject.transform.parent = parent;
				_disasterObjects.Add(disaster.name, newObject);
				
				UnityEngine.Object.Destroy(item.gameObject);
			}
			else
			{
				return;
			}
		}

		// Replayed disasters stop here: no active-item update, no popup and no session lock.
		if (initialDisaster == false)
		{
			// fixDisaster makes the mirrored call with the two arguments swapped.
			globalDataModel.UpdateActiveItems(disaster.uid, -1);
			addDisasterResultHandler(disaster);
			
			_disasterHasHappened = true;
		}
		
		return;
	}
	
	private void addDisasterResultHandler(DisasterType disaster)
	{		
		displayDisasterDialog(disaster);
		soundFXManager.PlaySound(SoundType.DISASTER);
		_houseHold.addDisaster(disaster);
	}
	
	private void startTimer()
	{
		disasterCheckTimer.stop();
		disasterCheckTimer.reset();
		
		// The delay is a uniform value between the min and max settings, divided by 1000: with
		// 60000 and 120000 and a roll of 0.5 it is (30000 + 60000) / 1000 = 90.
		int spread = Settings.MAX_DISASTER_INTERVAL - Settings.MIN_DISASTER_INTERVAL;
		disasterCheckTimer.delay = (UnityEngine.Random.value * (spread) + Settings.MIN_DISASTER_INTERVAL) / 1000f;
		
		
		disasterCheckTimer.start();
	}
	
	public void pauseTimers()
	{
		// Both pause and resume do nothing before init or after Dispose.
		if (disasterCheckTimer == null) return;
		disasterCheckTimer.stop();
	}
	
	public void resumeTimers()
	{
		if (disasterCheckTimer == null) return;
		disasterCheckTimer.start();
	}

	public void displayDisasterDialog(DisasterType type)
	{
		currentDisaster = type;
		string title = type.title;
		string text = type.description;
		
		// The button label doubles as the verb in handleButtonClick's messages.
		if (type == DisasterType.BURGLURY)
		{
			(ezguiController.disasterPopupPanel.transform.Find("RepairButton").GetComponent<UIButton>()).Text = "Replace";
		}
		
		(ezguiController.disasterPopupPanel.transform.Find("PopupLabel").GetComponent<SpriteText>()).Text = title;
		(ezguiController.disasterPopupPanel.transform.Find("PopupText").GetComponent<SpriteText>()).Text ="\n" + text;
		
		ezguiController.disasterPopupPanel.transform.Find("RepairButton").GetComponent<UIButton>().SetValueChangedDelegate(handleButtonClick);
		ezguiController.disasterPopupPanel.transform.Find("ClaimButton").GetComponent<UIButton>().SetValueChangedDelegate(handleButtonClick);
		ezguiController.disasterPopupPanel.transform.Find("IgnoreButton").GetComponent<UIButton>().SetValueChangedDelegate(handleButtonClick);
		ezguiController.disasterPopupPanel.BringIn();
		
		
	}
	
	private void handleButtonClick(IUIObject obj)
	{
		// The Ignore button reaches only this dismissal, because neither branch below sets a
		// message for it.
		ezguiController.disasterPopupPanel.Dismiss();
		
		string popupTitle = null;
		string popupMessage = null;
		
		
		if (obj.name == "ClaimButton")
		{
			// Claiming opens the claim screen only with matching insurance; nothing is fixed here.
			if (_houseHold.hasInsuranceType(currentDisaster.insuranceType))
			{
				UIPanelManager.instance.BringIn("ClaimScreen");
			}
			else
			{
				popupTitle = "No Insurance!";
				popupMessage = "We're sorry, but you do not have the required insurance coverage to repair this item.  You can visit the insurance center to save money on these types of problems down the road.";
			}
			
		}
		else if (obj.name == "RepairButton")
		{
			// The disaster is fixed only if the coins were spent.
			bool success = _houseHold.SpendMoney(currentDisaster.repairCost);
			string action = (obj as UIButton).Text;
			if (success)
			{
				// Builds the past tense from the label: "Replace" becomes "Replaced", "Repair"
				// becomes "Repaired".
				string pastAction = (action != null && action.EndsWith("e")) ? action + "d" : action + "ed";
				popupTitle = "Item Repaired!";
				popupMessage = "This item was succesfully " + pastAction + " for " + currentDisaster.repairCost + " coins.";
				fixCurrentDisaster();
			}
			else
			{
				popupTitle = "We're Sorry";
				popupMessage = "You do not have enough coins to " + action + " this item. You need " + currentDisaster.repairCost + " coins.";
			}
		}
		
		if (popupTitle != null && popupMessage != null)
		{
			EZGUIController.AddPopup(popupTitle,popupMessage);
		}
	}	
	
	/// <summary>
	/// Works even when no object was recorded: active items, household state and character needs
	/// are still updated.
	/// </summary>
	public void fixDisaster (DisasterType disaster)
	{
		globalDataModel.UpdateActiveItems(-1, disaster.uid);
		
		_houseHold.removeDisaster(disaster);
		
		if (_disasterObjects.ContainsKey(disaster.name))
		{
			GameObject obj = _disasterObjects[disaster.name];
			
			// Fallen trees and roof leaks only have their disaster object removed from the grid;
			// every other disaster respawns the undamaged prefab found by the stored object's
			// name.
			if (disaster != DisasterType.FALLEN_TREE && disaster != DisasterType.ROOF_LEAK)
			{
			
				GameObject originalObject = (GameObject) Resources.Load("GameItems/" + obj.name, typeof(GameObject));
				if (originalObject)
				{
					GameObject newObject = (GameObject) UnityEngine.Object.Instantiate(originalObject, obj.transform.position, obj.transform.rotation);  
					newObject.name = obj.name;
					newObject.transform.parent = parent;
				}
				else
				{
					Debug.LogWarning("couldn't find object " + obj.name);
				}
			}
			else
			{
				
				m_grid.RemoveItemFromGrid(obj);
			}
			
			UnityEngine.Object.Destroy(obj);
			_disasterObjects.Remove(disaster.name);
		}
		
		// Character needs are recomputed after every fix, including one with no recorded object.
		_houseGame.UpdateAllCharacterNeeds();
		
	}
	
	private void fixCurrentDisaster ()
	{		
		fixDisaster(currentDisaster);
	}
	
}
