/*
 * Tracks quest completion for the player. Init builds a name-keyed table of QuestListItem from
 * "quest" XML nodes. Game code then reports actions through HandleQuestRelatedAction, which maps
 * each action to quest names and calls MarkQuestCompleted, and the server's answer arrives in
 * QuestCompleteResultHandler. MarkQuestCompleted treats a quest as done once its id is in the
 * player's OwnedItems; the handler adds the id there, raises UpdateUnfinishedQuestCount and shows
 * a sound and popup. Counter quests keep their progress in ItemStateManager under the quest id,
 * and the list and count queries first recompute which sets are fully complete.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BrinoVia.WebServices.Enums;

public class QuestManager : IDisposable 
{
	/// <summary>
	/// Keys and values are both the set number. A set is present only if every quest in it was
	/// complete at the last CheckForCompletedSets.
	/// </summary>
	private Hashtable _completedSets = new Hashtable();
	
	/// <summary>
	/// Maps quest name to item; a name repeated in the XML overwrites the earlier entry.
	/// </summary>
	private Dictionary<string, QuestListItem> _questLookupTable;
	private IFacebookWallWriter _fbWallWriter;

	private static QuestManager _instance = null;
	private HouseGame _houseGame;
	private GlobalDataModel _globalDataModel;
	private SoundFXManager _soundManager;
	private PopupPanel _popupPanel;
	
	public event BraveBexUtils.Action UpdateUnfinishedQuestCount; 

	public enum QuestRelatedActions
	{
		SendGift = eQuestActionType.sendGift
	}

	/// <summary>
	/// Created lazily on first access. After Dispose clears _instance, the next access builds a
	/// fresh manager that needs Init again.
	/// </summary>
	public static QuestManager instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new QuestManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The error is logged only when new is called directly while an instance exists. The instance
	/// property never triggers it, and the constructor does not store itself in _instance.
	/// </summary>
	public QuestManager()
	{
		if(_instance != null)
		{
			Debug.LogError("ERROR: QuestManager instantiated more than once.  Its a singleton!");
		}
	}

	/// <summary>
	/// Must run before any method that reads _questLookupTable or _globalDataModel, and calling it
	/// again replaces the whole table. Attributes missing from a node leave numbers at 0 and
	/// strings empty.
	/// </summary>
	public void Init(XMLNode i_questXMLData, GlobalDataModel i_gdm)
	{
		if(i_gdm == null)
		{
			Debug.LogError("Trying to start Quest Manager with a null GlobalDataModel reference");
		}
		
		_questLookupTable = new Dictionary<string, QuestListItem>();
		_globalDataModel = i_gdm;

		XPath path = new XPath();
		XMLNodeList questNodes = path.parse(i_questXMLData, "quest");
		
		string name = string.Empty;
		long id = 0;
		string displayName = string.Empty;
		string description = string.Empty;
		string eventDependancy = string.Empty;
		string eventValue = string.Empty;
		string questDependancyName = string.Empty;
		int displayOrder = 0;
		int setNum = 0;
		
		foreach(XMLNode quest in questNodes)
		{
			// Need to reset each time since the XML file just drops attributes if they don't have a value
			name = string.Empty;
			id = 0;
			displayName = string.Empty;
			description = string.Empty;
			eventDependancy = string.Empty;
			eventValue = string.Empty;
			questDependancyName = string.Empty;
			displayOrder = 0;
			setNum = 0;

			foreach(KeyValuePair<string, string> attr in quest.attributes)
			{
				switch(attr.Key)
				{
					case "name":
						name = attr.Value;
						break;
					case "uniqueID":
						// Convert.ToInt64 and Convert.ToInt32 throw FormatException on non-numeric
						// attribute text.
						id = Convert.ToInt64(attr.Value);
						break;
					case "displayName":
						displayName = attr.Value;
						break;
					case "description":
						description = attr.Value;
						break;
					case "eventDependancy":
						eventDependancy = attr.Value;
						break;
					case "eventValue":
						eventValue = attr.Value;
						break;
					case "questDependancy":
						questDependancyName = attr.Value;
						break;
					case "displayOrder":
						displayOrder = Convert.ToInt32(attr.Value);
						break;
					case "set":
						setNum = Convert.ToInt32(attr.Value);
						break;
				}
			}
			_questLookupTable[name] = new QuestListItem(id, displayName, description, eventDependancy, eventValue, questDependancyName, displayOrder, setNum, _globalDataModel);
		}
		
		// Listeners are told the unfinished count may have changed now that quests exist.
		if(UpdateUnfinishedQuestCount != null)
		{
			UpdateUnfinishedQuestCount();
		}
	}
	
	/// <summary>
	/// Stores the HouseGame that the dirtPile and leafPile checks need; until it is set, those
	/// checks stay false.
	/// </summary>
	public void SetHouseGame(HouseGame i_houseGame)
	{
		if(_houseGame != null)
		{
			Debug.LogWarning("Trying to set HouseGame in Quest Manager after its already been set once.  Setting it to the new value anyway.");
		}
		
		_houseGame = i_houseGame;
		if(UpdateUnfinishedQuestCount != null)
		{
			UpdateUnfinishedQuestCount();
		}
	}
	
	public void Dispose()
	{
		_globalDataModel = null;
		_houseGame = null;
		if(_questLookupTable != null)
		{
			_questLookupTable.Clear();
			_questLookupTable = null;
		}
		UpdateUnfinishedQuestCount = null;
		
		// Dropping _instance makes the next access to instance construct a new manager.
		_instance = null;
	}
	
	public bool IsSetComplete(int setNumber)
	{
		return _completedSets.ContainsKey(setNumber);
	}
	
	/*
	 * Method determines if a set has been completed. If so, adds it to the completed sets hash table.
	 * In Getting Started All UI sets are always reported as complete before the last Quest is completed.
	 * Pattern for resolving:
	 * 		1) loop through all of the quests to find a set.
	 * 		2) if the Set is '0' or the set has already been check then continue
	 * 		3) if the quest is complete: if the set is not yet in the completed sets hash table then add it 
	 * 		   else if the quest is not complete: remove the set from the hash table, modify the "checked" sets data structure with the set id and continue
	 */
	private void CheckForCompletedSets()
	{
		// Holds sets already found to contain an incomplete quest, so later quests of those sets
		// are skipped and cannot re-add them. For example, if set 3 is visited as A complete, B
		// incomplete, C complete, then A adds 3, B removes it and marks it checked, and C is
		// skipped, so set 3 ends up absent. Set 0 means the quest belongs to no set.
		Dictionary<int,int> checkedSets = new Dictionary<int, int>();
		int currSet;
		QuestListItem quest = null;
		
		foreach(KeyValuePair<string, QuestListItem> kvp in _questLookupTable)
		{
			quest = kvp.Value;
			currSet = quest.Set;
			if(currSet == 0)
			{
				 continue;
			}
			
			if(checkedSets.ContainsKey(currSet))
			{
				continue;
			}			
			else if(quest.Completed)
			{
				if(!_completedSets.ContainsKey(currSet))
				{
					_completedSets[currSet] = currSet;
				}
			}
			else
			{
				_completedSets.Remove(currSet);
				checkedSets[currSet] = currSet;
				continue;
			}
		}
	}

	public QuestListItem[] GetQuestListProvider()
	{
		List<QuestListItem> listRendererOrder = new List<QuestListItem>();
		// Refreshes _completedSets before the Available flags are read.
		CheckForCompletedSets();
		
		QuestListItem itemForRendererOrder = null;
		
		foreach(KeyValuePair<string, QuestListItem> kvp in _questLookupTable)
		{
			itemForRendererOrder = kvp.Value;
			if(itemForRendererOrder.Available)
			{	
				listRendererOrder.Add(itemForRendererOrder);
			}
		}

		// Incomplete quests sort first because false compares below true, then ascending
		// DisplayOrder; an incomplete quest with order 5 therefore precedes a complete one with
		// order 1.
		listRendererOrder.Sort(delegate(QuestListItem a, QuestListItem b)
		{
			int queryComparison = a.Completed.CompareTo(b.Completed);
			if(queryComparison==0)
			{
				return a.DisplayOrder.CompareTo(b.DisplayOrder);
			}
			else 
			{
				return queryComparison;
			}
		});
		
		return listRendererOrder.ToArray();
	}
	
	public int GetUnfinishedQuestCount()
	{
		CheckForCompletedSets();
		
		int numUnfinished = 0;

		QuestListItem quest = null;
		foreach(KeyValuePair<string, QuestListItem> kvp in _questLookupTable)
		{
			quest = kvp.Value;
			// Counts only quests that are both available and not complete.
			if(!(quest.Completed) && quest.Available)
			{
				numUnfinished++;
			}
		}
		
		return numUnfinished;
	}
	
	/// <summary>
	/// Returns true only when all three conditions hold. The quest dependency must be complete (an
	/// empty name passes, a name not in the table fails). The set dependency must be 0 or equal to
	/// CurrentDreamQuest. The named event condition must also pass.
	/// </summary>
	public bool CheckPrerequisitesForVisibility(string eventDependancyName, string eventValue, string questDependancyName, int setDependancy)
	{
		List<Character> householdMembers = new List<Character>();
		bool eventDependancyIsMet = false;
		bool questDependancyIsMet = false;
		bool setDependancyIsMet = false;
		
		// Determine if Previous Quest is Dependent Upon and is in Complete State
		if(questDependancyName.Length > 0)
		{
			if(_questLookupTable.ContainsKey(questDependancyName))
			{
				questDependancyIsMet = _questLookupTable[questDependancyName].Completed;
			}
		}
		else
		{
			questDependancyIsMet = true;
		}
		
		// Determine if event is dependant upon a particular Series
		if(setDependancy == 0 || _globalDataModel.CurrentDreamQuest == setDependancy)
		{
			setDependancyIsMet = true;    
		}

		// Check Event Dependancy
		switch(eventDependancyName)
		{
			// An empty event name means there is no event condition; any name not listed falls to
			// default and fails.
			case "":
				eventDependancyIsMet = true;
				break;
			case "anyPromotion":
				// Passes once PositionId is above 1.
				eventDependancyIsMet = _globalDataModel.You.PositionId > 1;
				break;
			case "nearMaxCareer":
				// In every threshold case an empty eventValue leaves the condition false.
				// nearMaxCareer with "8" passes from PositionId 9 upward.
				if(eventValue.Length > 0)
				{
					eventDependancyIsMet = _globalDataModel.You.PositionId > Convert.ToInt32(eventValue);
				}
				break;
			case "dirtPile":
				if(_houseGame != null) 
				{
					eventDependancyIsMet = _houseGame.HasDirtPiles();
				}
				break;
			case "leafPile":
				if(_houseGame != null) 
				{
					eventDependancyIsMet = _houseGame.HasLeafPiles();
				}
				break;
			case "autoOwned":
				// Passes if any id in ItemOwnType.cars is owned; the motorcycle and boat cases
				// work the same way with their own lists.
				long[] cars = ItemOwnType.cars;
				foreach(long val in cars)
				{
					if(_globalDataModel.You.OwnedItems.Contains(val))
					{
						eventDependancyIsMet = true;
					}
				}
				break;
			case "motoOwned":
				long[] motorcycles = ItemOwnType.motorcycles;
				foreach(long val in motorcycles)
				{
					if(_globalDataModel.You.OwnedItems.Contains(val))
					{
						eventDependancyIsMet = true;
					}
				}
				break;
			case "boatOwned":
				long[] boats = ItemOwnType.boats;
				foreach(long val in boats)
				{
					if(_globalDataModel.You.OwnedItems.Contains(val))
					{
						eventDependancyIsMet = true;
					}
				}
				break;
			case "anyFamily":
				householdMembers = _globalDataModel.YourHousehold.members;
				// More than one member means someone besides the player is in the household.
				eventDependancyIsMet = (householdMembers.Count > 1);
				break;
			case "anyChild":
				eventDependancyIsMet = (_globalDataModel.YourHousehold.Kids.Count > 0);
				break;
			case "highBankBalance":
				if(eventValue.Length > 0)
				{
					eventDependancyIsMet = _globalDataModel.YourHousehold.BankBalance > Convert.ToInt32(eventValue);
				}
				break;
			case "damageExists":
				eventDependancyIsMet = _globalDataModel.YourHousehold.getDisasters().Count > 0;
				break;
			case "claimPossible":
				// Passes when the household holds the insurance type of at least one active
				// disaster.
				List<DisasterType> activeDisasters = _globalDataModel.YourHousehold.getDisasters();
				foreach(DisasterType disaster in activeDisasters)
				{
					if(_globalDataModel.YourHousehold.hasInsuranceType(disaster.insuranceType))
					{
						eventDependancyIsMet = true;
					}
				}
				break;
			case "lowEnergy":
				// Passes if any single member is below the value; with "30", one member at 25 is
				// enough.
				if(eventValue.Length > 0)
				{
					householdMembers = _globalDataModel.YourHousehold.members;
					foreach(Character member in householdMembers)
					{
						if(member.Energy < Convert.ToInt32(eventValue))
						{
							eventDependancyIsMet = true;
						}
					}
				}
				break;
			case "lowHappiness":
				if(eventValue.Length > 0)
				{
					householdMembers = _globalDataModel.YourHousehold.members;
					foreach(Character member in householdMembers)
					{
						if(member.Happiness < Convert.ToInt32(eventValue))
						{
							eventDependancyIsMet = true;
						}
					}
				}
				break;
			case "lowFood":
				if(eventValue.Length > 0)
				{
					eventDependancyIsMet = _globalDataModel.YourHousehold.FoodSupply < Convert.ToInt32(eventValue);
				}
				break;
			case "lowVitamin":
				if(eventValue.Length > 0)
				{
					eventDependancyIsMet = _globalDataModel.YourHousehold.VitaminSupply < Convert.ToInt32(eventValue);
				}
				break;
			case "petOwnedAndLowPetFood":
				if(eventValue.Length > 0)
				{
					eventDependancyIsMet = PetController.instance.HasPet() && _globalDataModel.YourHousehold.PetFoodSupply < Convert.ToInt32(eventValue);
				}				
				break;
			default:
				eventDependancyIsMet = false;
				break;
		}
		
		return (eventDependancyIsMet && questDependancyIsMet && setDependancyIsMet);
	}

	public void HandleQuestRelatedAction(int questAction)
	{
		HandleQuestRelatedAction(questAction, null);
	}
	
	public void HandleQuestRelatedAction(int questAction, System.Object arg)
	{
		// Note: do not allow QuestRelated actions to occur when the player is somewhere other than their Home.
		// The only time they are not on their home is while visiting a friend's home, which occurs through the UI Action 
		// of Setter: 'gotoVisitFriend'.  So, the only exception occurs my allowing the QuestAction associated wtih which is 
		// through the VistFriend2 key QUEST_VISIT_FRIEND.  If you add additional methods here please honor the AtHome flag
		// on the GlobalDataModel in order to prevent unintended Quest progression from occurring.
		if(_globalDataModel.AtHome == false && questAction != eQuestActionType.visitFriend) 
		{
			return;
		}
		
		QuestListItem quest = null;
		int tempCount = 0;
		// Each completion below goes through MarkQuestCompleted, which ignores names missing from
		// the table and quests already recorded as owned.
		switch(questAction)
		{
			case eQuestActionType.promotion:
				// MoreCareerPromotions is tried only if FirstCareerPromotion was not sent.
				// MaxOutCareer is tried only if neither was, and it also needs a Player-type
				// character at position level 10.
				if(!MarkQuestCompleted("FirstCareerPromotion") && !MarkQuestCompleted("MoreCareerPromotions"))
				{
					Character cPromote = arg as Character;
					if(cPromote == null)
					{
						Debug.Log("Error in handleQuestRelatedAction...  Promotion Quest Type sent without a character parameter.");
						break;
					}
					
					if(cPromote.CharacterType == (int)GlobalConstants.CharacterType.Player && cPromote.Position.level == 10)
					{
						MarkQuestCompleted("MaxOutCareer");
					}
				}
				break;
			case eQuestActionType.purchaseItem:
				// arg is a StoreItem here. Each furniture purchase bumps a counter stored in
				// ItemStateManager under the quest id, and the quest completes when the counter
				// reaches EventValue; "3" completes on the third counted purchase.
				StoreItem sItemPurchased = arg as StoreItem;
				
				if(sItemPurchased.subcatagory == "Furniture")
				{
					quest = _questLookupTable["BuyNewFurniture"];
					tempCount = ItemStateManager.instance.GetItemState(quest.Id.ToString());
					tempCount++;
					ItemStateManager.instance.SetQuestEventValue(quest.Id, tempCount);
					if(tempCount >= Convert.ToInt32(quest.EventValue))
					{
						MarkQuestCompleted("BuyNewFurniture");
					}
				}
				// Matches any item whose lower-cased name contains "pool".
				if(System.Text.RegularExpressions.Regex.IsMatch(sItemPurchased.name.ToLower(), "pool"))
				{
					MarkQuestCompleted("BuyPool");
				}
				break;
			case eQuestActionType.purchaseInsurance:
				// Insurance types other than home and life complete nothing.
				InsuranceType iPurchased = arg as InsuranceType;
				if(iPurchased == InsuranceType.HOME_INSURANCE)
				{
					MarkQuestCompleted("BuyHomeInsurance");
				}
				else if(iPurchased == InsuranceType.LIFE_INSURANCE)
				{
					MarkQuestCompleted("BuyLifeInsurance");
				}
				break;
			case eQuestActionType.clean:
				HouseholdItemDefinition hItemClicked = arg as HouseholdItemDefinition;
				
				if(hItemClicked.clickAction == eActionType.SWEEP)
				{
					quest = _questLookupTable["CleanHouse2"];
					tempCount = ItemStateManager.instance.GetItemState(quest.Id.ToString());
					tempCount++;
					ItemStateManager.instance.SetQuestEventValue(quest.Id, tempCount);
					if(tempCount >= Convert.ToInt32(quest.EventValue))
					{
						MarkQuestCompleted("CleanHouse2");
					}
				}
				else if(hItemClicked.clickAction == eActionType.RAKE)
				{
					quest = _questLookupTable["RakeLeaves2"];
					tempCount = ItemStateManager.instance.GetItemState(quest.Id.ToString());
					tempCount++;
					ItemStateManager.instance.SetQuestEventValue(quest.Id, tempCount);
					if(tempCount >= Convert.ToInt32(quest.EventValue))
					{
						MarkQuestCompleted("RakeLeaves2");
					}
				}
				break;
			case eQuestActionType.marriage:
				MarkQuestCompleted("GetSpouse");
				break;
			case eQuestActionType.child:
				MarkQuestCompleted("GetKid");
				break;
			case eQuestActionType.happiness:
				// arg must be a boxed float. The cast to int truncates, so 89.9 counts as 89. The
				// thresholds are cumulative: 96 marks all three quests.
				int happinesslevel = (int)(float)arg;
				if(happinesslevel >= 85)
				{
					MarkQuestCompleted("HappinessEightyFive");
				}
				if(happinesslevel >= 90)
				{
					MarkQuestCompleted("HappinessNinety");
				}
				if(happinesslevel >= 95)
				{
					MarkQuestCompleted("HappinessNinetyFive");
				}
				break;
			case eQuestActionType.visitFriend:
				MarkQuestCompleted("VisitFriend2");
				break;
			case eQuestActionType.exercise:
				quest = _questLookupTable["DailyFitness"];
				// IncrementDailyCount returns -1 on a repeat the same day, which stays below any
				// non-negative EventValue.
				tempCount = IncrementDailyCount(quest);
				if(tempCount >= Convert.ToInt32(quest.EventValue))
				{
					MarkQuestCompleted("DailyFitness");
				}
				break;
			case eQuestActionType.childToCollege:
				MarkQuestCompleted("ChildGraduates");
				break;
			case eQuestActionType.childToJob:
				MarkQuestCompleted("ChildHired");
				break;
			case eQuestActionType.purchaseNewHouse:
				MarkQuestCompleted("Remodel");
				break;
			case eQuestActionType.eatMeal:
				quest = _questLookupTable["RegularMeals"];
				tempCount = IncrementDailyCount(quest);
				if(tempCount >= Convert.ToInt32(quest.EventValue))
				{
					MarkQuestCompleted("RegularMeals");
				}
				break;
			case eQuestActionType.playMinigame:
				MarkQuestCompleted("PlayAtticGame");
				break;
		}
	}
	
	/// <summary>
	/// Packs a date as (Year - 2000) * 1000000 + Month * 10000 + Day * 100. This leaves the last
	/// two decimal digits zero for a counter, and later dates give larger values.
	/// </summary>
	private long GetShortTime(DateTime date)
	{
		long currShort = (date.Year - 2000) * 1000000;
		currShort += date.Month * 10000;
		currShort += date.Day * 100;
		return currShort;
	}

	/// <summary>
	/// The state holds the short date of the last counted day plus the count in its last two
	/// digits, and zero means never counted, so the first call stores 1. Otherwise the count is
	/// itemState % 100 and the day is the remainder. A call on that day or earlier returns -1 and
	/// changes nothing, while a later day E turns D + 2 into E + 3. The count carries on across
	/// days and a gap does not reset it.
	/// </summary>
	private int IncrementDailyCount(QuestListItem quest)
	{
		int itemState = ItemStateManager.instance.GetItemState(quest.Id.ToString());
		int currentDate = (int)GetShortTime(DateTime.Now);
		int tempCount = 0;

		if(itemState == 0)
		{
			itemState = currentDate;
		}
		else
		{
			tempCount = (itemState % 100);
			if(currentDate <= (itemState - tempCount))
			{
				Debug.Log("Only count one exercise each day");
				return -1;
			}
		}
		tempCount++;
		
		itemState = currentDate + tempCount;
		ItemStateManager.instance.SetQuestEventValue(quest.Id, itemState);
		
		return tempCount;
	}
	
	/// <summary>
	/// Returns true only when a completion request was sent. It returns false when the name is
	/// absent, when the id lies outside 450000 to 459999, or when the id is already in
	/// You.OwnedItems. The id is added to OwnedItems only later, in QuestCompleteResultHandler.
	/// </summary>
	private bool MarkQuestCompleted(string questName)
	{
		if(!_questLookupTable.ContainsKey(questName))
		{
			Debug.Log("Warning: corresponding QuestName: " + questName + " not found in the data.  Make sure you tell your programmer if you changed the quests.");
			return false;
		}
		
		long ID = _questLookupTable[questName].Id;
		if(ID < 450000L || ID > 459999L)
		{
			Debug.Log("Error: Quest ID out of acceptable range.  Check the data files and make sure they are between 450000 & 459999.  ID attempted was: " + ID);
			return false;
		}
		
		if(!_globalDataModel.You.OwnedItems.Contains(ID))
		{
			_globalDataModel.MarkQuestCompleted(_questLookupTable[questName], QuestCompleteResultHandler);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// On success, records the id in OwnedItems so later MarkQuestCompleted calls for this quest
	/// return false, then notifies listeners. The sound and popup appear only for available quests.
	/// The sound manager and popup panel are looked up on first need and cached in fields.
	/// </summary>
	private void QuestCompleteResultHandler(int errorVal, QuestListItem quest)
	{
		if(errorVal == (int)eBraveBexError.eBraveBexErrorSuccess)
		{
			_globalDataModel.You.OwnedItems.Add(quest.Id);

			if(UpdateUnfinishedQuestCount != null)
			{
				UpdateUnfinishedQuestCount();
			}
			
			if(quest.Available)
			{
				if(_soundManager == null)
				{
					_soundManager = SoundFXManager.FindSoundFXManager();
				}
				
				if(_soundManager != null)
				{
					_soundManager.PlaySound(SoundType.UI_ALERT_02);
				}
				else
				{
					Debug.Log("Could not find soundManager for Quest Manager.  No sounds can play for quest completion");
				}
	
				if(_popupPanel == null)
				{
					_popupPanel = EZGUIController.FindPopupPanel();
				}
				
				if(_popupPanel != null)
				{
					EZGUIController.AddPopup("Congratulations", "You just completed quest: " + quest.Name + ".\n\nNice Work!");
				}
				else
				{
					Debug.LogError("Still Could Not Find PopupPanel in Quest Manager");
				}
			}
		}
		else
		{
			// A failure leaves OwnedItems unchanged, so a later action can request the same quest
			// again.
			Debug.Log("Error: QuestCompleteResultHandler... Error was: " + eBraveBexErrorLookup.eBraveBexErrorToString((eBraveBexError)errorVal) + "  : " + errorVal);
		}
	}
}
