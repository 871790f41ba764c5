/*
 * Keeps one family's state (members, supplies, money, cleanliness, owned and placed items, garden
 * plots and disasters) and sends changes to the server through GlobalDataModel. State is loaded by
 * either SetDefaultValues or InitFromWebServiceData. When the player is at home, both subscribe
 * handleTimedAction to completed timed actions and start four post timers. Each mutator marks data
 * pending with a priority, and the timers flush pending posts in batches, or at once for priority
 * 0. Timed actions feed back into the same mutators, so supply decay, insurance charges and login
 * coins all pass through that posting scheme. QuestListItem wraps one quest row and asks the
 * player's owned items and QuestManager whether it is done or visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrinoVia.WebServices.Enums;
using BrinoVia.WebServices.ReturnObjects.Structs;

/// <summary>
/// Dispose must be the final call: it leaves _kids and postDataTimers null, so later member or
/// posting calls would fail.
/// </summary>
[Serializable]
public class Household : IDisposable
{
	/// <summary>
	/// VitaminPoints scales the supply against MIN_VITAMIN_COUNT up to MAX_VITAMIN_POINTS, and
	/// AddCleanliness clamps cleanliness to 0..MAX_CLEANLINESS_POINTS.
	/// </summary>
	public const int MIN_VITAMIN_COUNT = 10;
	public const int MAX_VITAMIN_POINTS = 5;
	public const int MAX_CLEANLINESS_POINTS = 10;

	private Player _player;
	private SpouseCharacter _spouse;
	private PetController petController;
	private int _petFoodSupply;
	private int _foodSupply;
	private int _vitaminSupply;
	private int _lemonSupply;
	private int _netWorth;
	private int _cleanliness;
	private int _bankBalance;
	/// <summary>
	/// Set by the basic-data mutators and cleared in PostData; it decides whether the household row
	/// itself is sent.
	/// </summary>
	private bool _basicHouseholdDataDirty;
	private int _flowersGathered;
	private string _nHappiness;
	private GlobalDataModel globalDataModel;
	private PopupPanel _popupPanel;
	public RandomEventManager randomEventManager;
	public PositiveEventManager positiveEventManager;
	private List<Character> _kids = new List<Character>();
	private List<TeenProfile> _formerKids = new List<TeenProfile>();
	/// <summary>
	/// Stays -1 until InitFromWebServiceData sets it from HomeType; _agentID works the same way.
	/// </summary>
	private int _houseType = -1;
	private List<long> _activeItems = new List<long>();
	private List<PlacedItemData> _placedItems = new List<PlacedItemData>();
	private List<GardenPlotData> _gardenPlots = new List<GardenPlotData>();
	private List<DisasterType> _disasters = new List<DisasterType>();
	private int _agentID = -1;
	private bool _allowPost = true;
	/// <summary>
	/// Lowest pending priority requested. 5 is one past the highest timer priority, so no timer
	/// posts until a mutator lowers it.
	/// </summary>
	private int _postPriority = 5;
	/// <summary>
	/// One timer per TICK_PRI entry; a timer's position in this list plus one is the priority it
	/// serves.
	/// </summary>
	private List<Timer> postDataTimers = new List<Timer>();
	/// <summary>
	/// Characters awaiting an UpdateCharacter call; QueueCharacterForPost keeps out duplicates.
	/// </summary>
	private List<Character> _charactersToPost = new List<Character>();

	/// <summary>
	/// Delays in seconds for priorities 1 to 4. Priority 1 is checked every 1.5 s, and priority 4
	/// only after 18 s without a post.
	/// </summary>
	private static float[] TICK_PRI = new float[] { 1.5f, 6.5f, 13f, 18f };

	/// <summary>
	/// Raised by AddCleanliness when a decrease leaves cleanliness at an even, non-negative value.
	/// </summary>
	public event BraveBexUtils.Action MakeHouseDirty;

	public Household()
	{
		petController = PetController.instance;
	}

	/// <summary>
	/// Finds the panel through the object named EZGUIController on first use and caches it. While
	/// it is not found, each access logs an error and searches again.
	/// </summary>
	private PopupPanel popupPanel
	{
		get
		{
			if (_popupPanel == null)
			{
				GameObject controllerObject = GameObject.Find("EZGUIController");
				if (controllerObject != null)
				{
					EZGUIController controller = controllerObject.GetComponent<EZGUIController>();
					if (controller != null)
					{
						_popupPanel = controller.PopupPanel;
					}
				}
				if (_popupPanel == null)
				{
					Debug.LogError("Still Could Not Find PopupPanel");
				}
			}
			return _popupPanel;
		}
	}

	/// <summary>
	/// Flushes pending posts first when at home. It then unsubscribes so handleTimedAction stops
	/// running for this household, and destroys the timer objects it created.
	/// </summary>
	public void Dispose()
	{
		if (globalDataModel.AtHome)
		{
			PostData();
		}
		TimedActionEvent.Complete -= handleTimedAction;
		foreach (Timer timer in postDataTimers)
		{
			GameObject.Destroy(timer.gameObject);
		}
		postDataTimers = null;
		if (_player)
		{
			_player.Dispose();
			_player = null;
		}
		if (_spouse)
		{
			_spouse.Dispose();
			_spouse = null;
		}
		foreach (Character kid in _kids)
		{
			kid.Dispose();
		}
		_kids = null;
		if (petController != null)
		{
			petController.Dispose();
		}
	}

	public int HouseType
	{
		get { return _houseType; }
		set { _houseType = value; }
	}

	/// <summary>
	/// Runs for each completed TimedAction once subscribed, and does nothing until Player is set.
	/// </summary>
	private void handleTimedAction(TimedAction action)
	{
		if (Player == null)
		{
			return;
		}
		bool updateAction = true;
		bool postNow = false;
		// factoredValue is added as given, so the sign supplied by the action decides whether a
		// value rises or falls.
		switch (action.actionType.name)
		{
		case "cleanlinessDegrade":
			AddCleanliness(action.factoredValue);
			postNow = true;
			break;
		case "foodUsagePerMember":
			AddFood(action.factoredValue);
			break;
		case "petFoodUsage":
			AddPetFood(action.factoredValue);
			break;
		case "energyDegrade":
			AddEnergy(action.factoredValue);
			postNow = true;
			break;
		case "payInsurance":
		{
			// Charges once per use since the last update; e.g. payment 50 with two uses deducts
			// 100 coins and reports 100 in the message. AddToBankBalance has no floor, so the
			// balance may go negative.
			InsuranceType insurance = InsuranceType.getTypeByUID(Convert.ToInt32(action.objectId));
			int uses = action.usesSinceLastUpdate;
			for (int i = 0; i < uses; i++)
			{
				payForInsurance(insurance);
			}
			if (action.usesSinceLastUpdate > 0)
			{
				string message = "You have paid your " + insurance.displayName + ".  It cost " + (insurance.payment * action.usesSinceLastUpdate) + " coins and will be charged again in " + insurance.paymentInterval + " days.";
				if (BankBalance < 0)
				{
					message += "  Unfortunately this caused your bank balance to go negative.  You can go work or collect coins to earn more money!";
				}
				// The popup is queued only if the panel can be found.
				if (popupPanel != null)
				{
					EZGUIController.AddPopup("Insurance Payment", message);
				}
				postNow = true;
			}
			break;
		}
		case "positivesDegrade":
			AddPositives(action.factoredValue);
			postNow = true;
			break;
		case "vitaminUsagePerMember":
			AddVitamins(action.factoredValue);
			break;
		// These actions only gate when something may be done again, so they are not updated here.
		case "activateTreasure":
		case "waitBeforeWorking":
		case "waitBeforeUsingStorkService":
		case "waitBeforeGardening":
		case "waitBeforeZenRaking":
			updateAction = false;
			break;
		// Gives a flat 100 coins however many uses built up since the last update.
		case "giveLoginCoins":
			if (action.usesSinceLastUpdate > 0)
			{
				AddToBankBalance(100);
				OCTrackingSingleton.GenericEvent(new string[] { TrackingEvent.OCE_COIN_EARNED }, string.Empty, string.Empty, TrackingEvent.OCP_COIN_EARNED_VALUE, 100f);
				postNow = true;
			}
			break;
		case "gardenDegrade":
			// Degrades the first scene object that matches the action's objectId.
			ItemStateManager.instance.DegradeGarden(action.objectId, XMLData.GetAllObjectsWithIdString(action.objectId)[0].gameObject);
			break;
		case "waitForFlowers":
			// Resets the flower count when this wait completes.
			_flowersGathered = 0;
			break;
		// Attic reward waits are updated but change no household state.
		case "waitBeforeAtticReward1":
		case "waitBeforeAtticReward2":
		case "waitBeforeAtticReward3":
			break;
		default:
			// Unknown actions are logged and not updated.
			Debug.Log("timed action could not be handled: " + action);
			updateAction = false;
			break;
		}
		// The action is updated first, then a priority-1 post is queued for values the player sees
		// change, then each member's stats are refreshed. UpdateMembers runs for unknown actions
		// too.
		if (updateAction)
		{
			action.update();
		}
		if (postNow)
		{
			PostBasicHouseholdDataOnNextTick(1);
		}
		UpdateMembers();
	}

	public Player Player
	{
		get { return _player; }
		set { _player = value; }
	}

	public List<Character> Kids
	{
		get { return _kids; }
	}

	public List<TeenProfile> FormerKids
	{
		get { return _formerKids; }
	}

	public SpouseCharacter Spouse
	{
		get { return _spouse; }
		set { _spouse = value; }
	}

	public int BankBalance
	{
		get { return _bankBalance; }
	}

	/// <summary>
	/// Priority 0 posts immediately, so each balance change is sent at once rather than batched.
	/// </summary>
	public void AddToBankBalance(int amount)
	{
		_bankBalance += amount;
		PostBasicHouseholdDataOnNextTick(0);
	}

	public bool CanAffordToSpend(int amount)
	{
		return amount <= _bankBalance;
	}

	/// <summary>
	/// Deducts only when the balance covers the amount; e.g. balance 400 and amount 500 returns
	/// false and changes nothing.
	/// </summary>
	public bool SpendMoney(int amount)
	{
		if (CanAffordToSpend(amount))
		{
			AddToBankBalance(-amount);
			return true;
		}
		return false;
	}

	public List<long> activeItems
	{
		get { return _activeItems; }
	}

	/// <summary>
	/// Linear scan for an exact id match.
	/// </summary>
	public bool activeItemsContains(long i_id)
	{
		bool found = false;
		foreach (long id in _activeItems)
		{
			if (id == i_id)
			{
				found = true;
				break;
			}
		}
		return found;
	}

	public List<GardenPlotData> gardenPlots
	{
		get { return _gardenPlots; }
	}

	public List<GardenPlotData> GetGardenPlots(long gardenID)
	{
		List<GardenPlotData> plots = new List<GardenPlotData>();
		foreach (GardenPlotData plot in _gardenPlots)
		{
			if (plot.PlacedItemID == gardenID)
			{
				plots.Add(plot);
			}
		}
		return plots;
	}

	/// <summary>
	/// Returns true when at least one plot of that garden was removed.
	/// </summary>
	public bool RemoveGardenPlots(long gardenID)
	{
		int countBefore = _gardenPlots.Count;
		_gardenPlots.RemoveAll(plot => plot.PlacedItemID == gardenID);
		if (_gardenPlots.Count < countBefore)
		{
			return true;
		}
		return false;
	}

	public List<PlacedItemData> placedItems
	{
		get { return _placedItems; }
	}

	public int PlacedItemsCount(long uid)
	{
		int count = 0;
		foreach (PlacedItemData item in _placedItems)
		{
			if (item.ItemId == uid)
			{
				count++;
			}
		}
		return count;
	}

	public int FoodSupply
	{
		get { return _foodSupply; }
	}

	/// <summary>
	/// Supplies are floored at 0 but have no upper cap; e.g. 3 food plus -5 leaves 0. Lemons, pet
	/// food and vitamins follow the same rule.
	/// </summary>
	public void AddFood(int amount)
	{
		_foodSupply += amount;
		if (_foodSupply < 0)
		{
			_foodSupply = 0;
		}
		PostBasicHouseholdDataOnNextTick(3);
	}

	public int LemonSupply
	{
		get { return _lemonSupply; }
	}

	public void AddLemons(int amount)
	{
		_lemonSupply += amount;
		if (_lemonSupply < 0)
		{
			_lemonSupply = 0;
		}
		PostBasicHouseholdDataOnNextTick(3);
	}

	public int PetFoodSupply
	{
		get { return _petFoodSupply; }
	}

	public void AddPetFood(int amount)
	{
		_petFoodSupply += amount;
		if (_petFoodSupply < 0)
		{
			_petFoodSupply = 0;
		}
		PostBasicHouseholdDataOnNextTick(2);
	}

	public int VitaminSupply
	{
		get { return _vitaminSupply; }
	}

	public void AddVitamins(int amount)
	{
		_vitaminSupply += amount;
		if (_vitaminSupply < 0)
		{
			_vitaminSupply = 0;
		}
		PostBasicHouseholdDataOnNextTick(3);
	}

	public int NumKids
	{
		// Capped at four even when more kids are stored, unlike NumFamilyMemebers.
		get { return Math.Min(_kids.Count, 4); }
	}

	public int NumFamilyMemebers
	{
		get
		{
			// Counts the player as always present, plus the spouse if set and every kid entry,
			// null ones included.
			int count = 1;
			count += _spouse != null ? 1 : 0;
			count += _kids.Count;
			return count;
		}
	}

	public int AgentID
	{
		get { return _agentID; }
	}

	public int FlowersGathered
	{
		get { return _flowersGathered; }
		set { _flowersGathered = value; }
	}

	public int UnadjCleanlinessForDB
	{
		get { return _cleanliness; }
	}

	public int Cleanliness
	{
		get { return _cleanliness; }
	}

	public void AddCleanliness(int amount)
	{
		AddCleanliness(amount, true);
	}

	/// <summary>
	/// The dirty check uses the unclamped sum and fires only for decreases. E.g. 9 plus -1 gives 8
	/// and fires, 8 plus -1 gives 7 and does not, and 0 plus -1 gives -1 and does not before being
	/// clamped to 0.
	/// </summary>
	public void AddCleanliness(int amount, bool canMakeDirty)
	{
		_cleanliness += amount;
		PostBasicHouseholdDataOnNextTick(3);
		if (amount < 0 && _cleanliness >= 0 && _cleanliness % 2 == 0 && canMakeDirty && MakeHouseDirty != null)
		{
			MakeHouseDirty();
		}
		if (_cleanliness < 0)
		{
			_cleanliness = 0;
		}
		if (_cleanliness > MAX_CLEANLINESS_POINTS)
		{
			_cleanliness = MAX_CLEANLINESS_POINTS;
		}
	}

	/// <summary>
	/// e.g. cleanliness 7 gives dirtiness 3.
	/// </summary>
	public int GetDirtiness()
	{
		return MAX_CLEANLINESS_POINTS - _cleanliness;
	}

	public void AddPositives(int positives)
	{
		List<Character> familyMembers = members;
		for (int i = 0; i < familyMembers.Count; i++)
		{
			familyMembers[i].AddPositives(positives);
		}
	}

	public void AddEnergy(int energy)
	{
		List<Character> familyMembers = members;
		for (int i = 0; i < familyMembers.Count; i++)
		{
			Character member = familyMembers[i];
			if (member != null)
			{
				member.AddEnergy(energy);
			}
		}
	}

	/// <summary>
	/// Builds a fresh list on each access (player, spouse, then kids), skipping nulls, so editing
	/// it does not change the household.
	/// </summary>
	public List<Character> members
	{
		get
		{
			List<Character> list = new List<Character>();
			if (_player != null)
			{
				list.Add(_player);
			}
			if (_spouse != null)
			{
				list.Add(_spouse);
			}
			for (int i = 0; i < _kids.Count; i++)
			{
				if (_kids[i] != null)
				{
					list.Add(_kids[i]);
				}
			}
			return list;
		}
	}

	public int VitaminPoints
	{
		get
		{
			// e.g. 7 vitamins gives ratio 0.7 and 3.5 points, truncated to 3. 25 vitamins is
			// capped at ratio 1 and gives 5.
			double ratio = VitaminSupply / (double)MIN_VITAMIN_COUNT;
			if (ratio >= 1d)
			{
				ratio = 1d;
			}
			return (int)(MAX_VITAMIN_POINTS * ratio);
		}
	}

	/// <summary>
	/// Averages member Happiness. With no members, 0 divided by 0 yields NaN.
	/// </summary>
	public float GetFamilyHappiness()
	{
		float total = 0f;
		foreach (Character member in members)
		{
			total += member.Happiness;
		}
		return total / members.Count;
	}

	private void UpdateMembers()
	{
		foreach (Character member in members)
		{
			member.UpdateStats();
		}
	}

	/// <summary>
	/// Run either this or InitFromWebServiceData once, since each call subscribes the handler again
	/// and creates four more timers.
	/// </summary>
	public void SetDefaultValues()
	{
		_vitaminSupply = 10;
		_foodSupply = 10;
		_petFoodSupply = 10;
		_bankBalance = 400;
		_cleanliness = 10;
		globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
		if (globalDataModel == null)
		{
			Debug.LogError("GlobalDataModel not found.");
		}
		// Subscribing before updateActions lets any Complete raised during that update reach
		// handleTimedAction.
		if (globalDataModel.AtHome)
		{
			TimedActionEvent.Complete += handleTimedAction;
			TimedActionManager.instance.updateActions();
			InitPostDataTimers();
		}
	}

	public void RemoveChildFromHousehold(ChildCharacter child)
	{
		Kids.Remove(child);
	}

	/// <summary>
	/// Returns the first active item id at or above 500000 in list order, or -1 if there is none.
	/// </summary>
	public long getCurrentWallpaperID()
	{
		long wallpaperID = -1L;
		for (int i = 0; i < _activeItems.Count; i++)
		{
			if (_activeItems[i] >= 500000L)
			{
				wallpaperID = _activeItems[i];
				break;
			}
		}
		return wallpaperID;
	}

	/// <summary>
	/// True when the treasure action exists and has uses since its last update.
	/// </summary>
	public bool canWeTreasureHunt()
	{
		bool canHunt = false;
		TimedAction action = TimedActionManager.instance.getActionByType(TimedActionType.ACTIVATE_TREASURE);
		if (action != null && action.usesSinceLastUpdate != 0)
		{
			canHunt = true;
		}
		return canHunt;
	}

	public string waitTimeForTreasure()
	{
		TimedAction action = TimedActionManager.instance.getActionByType(TimedActionType.ACTIVATE_TREASURE);
		if (action != null)
		{
			return action.timeStringBeforeNextUse;
		}
		return string.Empty;
	}

	public void addInsuranceType(InsuranceType newType)
	{
		_player.OwnedItems.Add(newType.uid);
	}

	public void payForInsurance(InsuranceType insuranceType)
	{
		if (insuranceType != null)
		{
			AddToBankBalance(-insuranceType.payment);
			OCTrackingSingleton.GenericEvent(new string[] { TrackingEvent.OCE_COIN_SPENT }, string.Empty, string.Empty, TrackingEvent.OCP_COIN_SPENT_VALUE, insuranceType.payment);
		}
	}

	public bool hasInsuranceType(InsuranceType type)
	{
		return _player.OwnedItems.Contains(type.uid);
	}

	/// <summary>
	/// The disaster list may hold duplicates, but its uid enters activeItems only once. So two adds
	/// followed by one remove leave one disaster and no active id.
	/// </summary>
	public void addDisaster(DisasterType disaster)
	{
		_disasters.Add(disaster);
		if (!_activeItems.Contains(disaster.uid))
		{
			_activeItems.Add(disaster.uid);
		}
	}

	public void removeDisaster(DisasterType disaster)
	{
		if (disaster == null)
		{
			return;
		}
		_disasters.Remove(disaster);
		_activeItems.Remove(disaster.uid);
	}

	public List<DisasterType> getDisasters()
	{
		return _disasters;
	}

	/// <summary>
	/// Compares by reference, so the argument must be the same instance the DisasterType lookups
	/// return.
	/// </summary>
	public bool hasDisaster(DisasterType type)
	{
		bool found = false;
		for (int i = 0; i < _disasters.Count; i++)
		{
			if (ReferenceEquals(_disasters[i], type))
			{
				found = true;
				break;
			}
		}
		return found;
	}

	/// <summary>
	/// True when any current disaster names this exact insurance instance.
	/// </summary>
	public bool isInsuranceNeeded(InsuranceType insurance)
	{
		bool needed = false;
		for (int i = 0; i < _disasters.Count; i++)
		{
			if (ReferenceEquals(_disasters[i].insuranceType, insurance))
			{
				needed = true;
				break;
			}
		}
		return needed;
	}

	/// <summary>
	/// Priority 0 bypasses the timers. Any other value only lowers the pending priority, so the
	/// most urgent request wins until the next post; e.g. requests of 3 then 1 leave 1, which the
	/// 1.5 s timer serves.
	/// </summary>
	protected void PostDataOnNextTick(int priority)
	{
		if (priority == 0)
		{
			Debug.Log("Warning!  Immediate update used.  Try to limit these to only the most crucial of data, or find another way");
			PostData();
			return;
		}
		if (priority < _postPriority)
		{
			_postPriority = priority;
		}
	}

	public void PostBasicHouseholdDataOnNextTick(int priority)
	{
		_basicHouseholdDataDirty = true;
		PostDataOnNextTick(priority);
	}

	/// <summary>
	/// The priority is requested even when the character was already queued.
	/// </summary>
	public void QueueCharacterForPost(Character i_character, int i_priority)
	{
		bool alreadyQueued = false;
		foreach (Character character in _charactersToPost)
		{
			if (character == i_character)
			{
				alreadyQueued = true;
			}
		}
		if (!alreadyQueued)
		{
			_charactersToPost.Add(i_character);
		}
		PostDataOnNextTick(i_priority);
	}

	/// <summary>
	/// Timers are parented under the GlobalDataModel object, so globalDataModel must be set before
	/// this runs.
	/// </summary>
	public void InitPostDataTimers()
	{
		for (int i = 0; i < TICK_PRI.Length; i++)
		{
			GameObject timerObject = new GameObject("Household-PostDataTimer");
			timerObject.transform.parent = globalDataModel.transform;
			Timer timer = timerObject.AddComponent<Timer>();
			timer.delay = TICK_PRI[i];
			postDataTimers.Add(timer);
			timer.start();
			timer.call = UpdatePriTick;
		}
	}

	private void ResetPostDataTimers()
	{
		foreach (Timer timer in postDataTimers)
		{
			timer.reset();
			timer.start();
		}
	}

	/// <summary>
	/// Returns the timer's 1-based position; a timer not in the list gets Count + 1.
	/// </summary>
	private int GetTimerPriority(Timer i_timer)
	{
		int priority = 1;
		foreach (Timer timer in postDataTimers)
		{
			if (i_timer == timer)
			{
				break;
			}
			priority++;
		}
		return priority;
	}

	/// <summary>
	/// A timer posts only when the pending priority is at or below its own. E.g. pending 2 is
	/// ignored by timer 1 and sent by timer 2 after 6.5 s. The firing timer is reset and started
	/// again either way.
	/// </summary>
	private void UpdatePriTick(Timer timer)
	{
		int priority = GetTimerPriority(timer);
		if (_postPriority <= priority)
		{
			Debug.Log("Posting User Data - Priority: " + priority);
			PostData();
		}
		timer.reset();
		timer.start();
	}

	/// <summary>
	/// More than three pending items go out as one PostUserData call; otherwise the household and
	/// the characters post separately. E.g. a dirty household plus three characters makes four and
	/// uses the combined call, while plus two makes three separate calls.
	/// </summary>
	private void PostData()
	{
		int pendingPosts = 0;
		pendingPosts += _charactersToPost.Count;
		pendingPosts += _basicHouseholdDataDirty ? 1 : 0;
		if (pendingPosts > 3)
		{
			globalDataModel.PostUserData(PostResult);
		}
		else
		{
			if (_basicHouseholdDataDirty)
			{
				globalDataModel.PostUserHousehold(PostResult);
			}
			foreach (Character character in _charactersToPost)
			{
				globalDataModel.UpdateCharacter(character, PostResult);
			}
		}
		// State resets as soon as the calls are issued, not when PostResult reports, and
		// PostResult only logs. All timers are reset and started again.
		_postPriority = postDataTimers.Count + 1;
		ResetPostDataTimers();
		_basicHouseholdDataDirty = false;
		_charactersToPost = new List<Character>();
	}

	/// <summary>
	/// 0 means success; other values are logged through the eBraveBexError lookup.
	/// </summary>
	private void PostResult(int errorVal)
	{
		if (errorVal == 0)
		{
			Debug.Log("Post successful");
		}
		else
		{
			Debug.Log("t#result.Erroval is: " + errorVal);
			Debug.Log("postResult Error in Household... Error was: " + eBraveBexErrorLookup.eBraveBexErrorToString((eBraveBexError)errorVal));
		}
	}

	/// <summary>
	/// The passed lists are stored by reference, so the caller and the household share them.
	/// </summary>
	public void InitFromWebServiceData(HouseholdData hhData, List<long> activeItems, List<PlacedItemData> placedItems, List<GardenPlotData> gardenPlots)
	{
		_vitaminSupply = hhData.Vitamins;
		_foodSupply = hhData.Food;
		_petFoodSupply = hhData.PetFood;
		_bankBalance = hhData.Money;
		_cleanliness = hhData.Cleanliness;
		_houseType = hhData.HomeType;
		_agentID = hhData.AgentID;
		_activeItems = activeItems;
		_placedItems = placedItems;
		_gardenPlots = gardenPlots;
		_lemonSupply = hhData.Lemons;
		// Disasters are rebuilt from the active item ids the DisasterType lookup recognises, and
		// are appended to any already present.
		foreach (long itemID in activeItems)
		{
			DisasterType disaster = DisasterType.getTypeByID((int)itemID);
			if (disaster != null)
			{
				_disasters.Add(disaster);
			}
		}
		globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
		if (globalDataModel == null)
		{
			Debug.LogError("GlobalDataModel not found.");
		}
		if (globalDataModel.AtHome)
		{
			TimedActionEvent.Complete += handleTimedAction;
			TimedActionManager.instance.updateActions();
			InitPostDataTimers();
		}
	}
}

[SerializeField]
public class QuestListItem
{
	public const string STORE_ASSET_KEY = "storeAssets";

	private long _uniqueID;
	private string _questDisplayName;
	private string _questDescription;
	private string _eventDependancy;
	private string _eventValue;
	private string _questDependancy;
	private int _displayOrder;
	private int _set;
	private GlobalDataModel globalDataModel;

	public QuestListItem(long i_uid, string i_name, string i_description, string i_eventDependancy, string i_eventValue, string i_questDependancy, int i_displayOrder, int i_set, GlobalDataModel i_gdm)
	{
		_uniqueID = i_uid;
		_questDisplayName = i_name;
		_questDescription = i_description;
		_eventDependancy = i_eventDependancy;
		_eventValue = i_eventValue;
		_questDependancy = i_questDependancy;
		_displayOrder = i_displayOrder;
		_set = i_set;
		globalDataModel = i_gdm;
	}

	public long Id
	{
		get { return _uniqueID; }
	}

	public string Name
	{
		get { return _questDisplayName; }
	}

	public string Description
	{
		get { return _questDescription; }
	}

	public string EventDependancy
	{
		get { return _eventDependancy; }
	}

	public string EventValue
	{
		get { return _eventValue; }
	}

	public string QuestDependancy
	{
		get { return _questDependancy; }
	}

	public int Set
	{
		get { return _set; }
	}

	public int DisplayOrder
	{
		get { return _displayOrder; }
	}

	/// <summary>
	/// A quest counts as completed when the player owns an item with the quest's id; id 0 never
	/// counts.
	/// </summary>
	public bool Completed
	{
		get
		{
			if (_uniqueID != 0L)
			{
				return globalDataModel.You.OwnedItems.Contains(_uniqueID);
			}
			return false;
		}
	}

	/// <summary>
	/// QuestManager decides visibility from the event and quest dependencies and the set.
	/// </summary>
	public bool Available
	{
		get { return QuestManager.instance.CheckPrerequisitesForVisibility(_eventDependancy, _eventValue, _questDependancy, _set); }
	}
}
