/*
 * Runs a timer with a random interval. When the timer fires, it draws positive event types at
 * random until one passes the household's requirements, applies that event's benefit, and shows a
 * popup with a sound. The constructor looks up GlobalDataModel and SoundFXManager in the scene.
 * init must then run to create the timer GameObject under the data model before pauseTimers,
 * resumeTimers or any firing can work. The showingPositive flag ties the timer handler to the
 * popup close callback, so this manager keeps only one positive popup open at a time.
 * _completeText carries the token-substituted description from buildReplacementText to
 * displayPositiveDialog.
 */
using UnityEngine;

public class PositiveEventManager
{
	private Household _houseHold;
	private string _completeText = string.Empty;
	/// <summary>
	/// Set just before an event is applied and cleared only by PopUpCloseHandler; while it is true,
	/// each timer firing only reschedules.
	/// </summary>
	private bool showingPositive = false;
	private Timer _positiveCheckTimer;
	
	private GlobalDataModel globalDataModel;
	private SoundFXManager soundFXManager;
	
	public PositiveEventManager(Household houseHold)
	{
		_houseHold  = houseHold;
		
		globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent(typeof(GlobalDataModel)) as GlobalDataModel;
		soundFXManager = GameObject.Find("SoundFXManager").GetComponent(typeof(SoundFXManager)) as SoundFXManager;
	}

	/// <summary>
	/// At -1, event types are picked at random. Any value of 0 or more makes the check walk
	/// allTypes in order from that index, wrapping to 0 after the last entry.
	/// </summary>
	private static int _testNum = -1;
	public void init()
	{
		KeyString.init();
		
		// The timer is a component on its own GameObject parented to the data model, so dispose
		// has to destroy that object and not just stop the timer.
		GameObject go = new GameObject("PositiveCheckTimer");
		_positiveCheckTimer = go.AddComponent(typeof(Timer)) as Timer;
		_positiveCheckTimer.call = positiveEventCheckHandler;
		go.transform.parent = globalDataModel.transform;
		startTimer();
	}
	
	public void dispose()
	{
		if(_positiveCheckTimer)
		{
			_positiveCheckTimer.stop();
			GameObject.Destroy(_positiveCheckTimer.gameObject);
			_positiveCheckTimer = null;
		}
		
		globalDataModel = null;
		soundFXManager = null;
		
		_houseHold = null;
	}
	
	private void startTimer()
	{
		// Stop and reset come first so that a countdown already running restarts with the new
		// delay instead of continuing.
		_positiveCheckTimer.stop();
		_positiveCheckTimer.reset();
		int diff = Settings.MAX_POSITIVE_INTERVAL - Settings.MIN_POSITIVE_INTERVAL;
		// The delay is drawn uniformly between the two settings and divided by 1000. For MIN 30000
		// and MAX 90000 with Random.value 0.25, it is (0.25 * 60000 + 30000) / 1000 = 45.
		_positiveCheckTimer.delay = ((Random.value * diff) + Settings.MIN_POSITIVE_INTERVAL) / 1000;
		_positiveCheckTimer.start();	
	}
	
	public void pauseTimers()
	{
		_positiveCheckTimer.stop();
	}
	
	public void resumeTimers()
	{
		_positiveCheckTimer.start();
	}
	
	private void positiveEventCheckHandler(Timer timer)
	{
		bool doEvent = false;

		// A popup from the last event is still open, so no new event is chosen; the timer is
		// simply rearmed.
		if (showingPositive) 
		{
			startTimer();
			return;
		}

		PositiveEventType positiveEventType;
		// Keeps drawing until checkRequirements passes; a null entry in allTypes counts as
		// failing.
		do
		{
			int allLength = PositiveEventType.allTypes.Length;
			int randomIndex = Random.Range(0, allLength);
			
			if(_testNum > -1)
			{
				positiveEventType = PositiveEventType.allTypes[_testNum];
				_testNum++;
				if(_testNum == allLength)
				{
					_testNum = 0;
				}
			}
			else
			{	
				positiveEventType = PositiveEventType.allTypes[randomIndex];
			}
			
			doEvent = checkRequirements(positiveEventType);
		}while(!doEvent);
		
		// The flag is set before the event is applied, so the popup raised inside
		// causePositiveEvent is already covered by it.
		showingPositive = true;
		causePositiveEvent(positiveEventType);
		startTimer();
	}
	
	
	/// <summary>
	/// Returns true only when every listed requirement holds, stopping at the first one that fails.
	/// Unrecognized requirement strings pass, and an empty list passes.
	/// </summary>
	private bool checkRequirements(PositiveEventType positive)
	{
		bool allPassed = true;
		
		if(positive == null)
			return false;
		
		string[] reqArray = positive.requirements;
		int numRequirements = reqArray.Length;
		
		for(int i=0; i<numRequirements; i++)
		{
			string currReq = reqArray[i];
		
			switch(currReq)
			{
				case "spouse":
					if(_houseHold.Spouse == null)
					{
						allPassed = false;
					}
					break;
				case "jobNotMaxed":
					// Position 10 is treated as the top of the ladder, so a player at 10 never
					// qualifies for a promotion event.
					if(_houseHold.Player.PositionId == 10)
					{
						allPassed = false;
					}
					break;
				case "spouseJobNotMaxed":
					if(_houseHold.Spouse == null || _houseHold.Spouse.PositionId == 10)
					{
						allPassed = false;
					}
					break;
				case "child":
					if(_houseHold.Kids.Count == 0)
					{
						allPassed = false;
					}
					break;
				// perfectGarden and perfectHome make the same test: Cleanliness must be at least
				// 10.
				case "perfectGarden":
					if(_houseHold.Cleanliness < 10)
					{
						allPassed = false;
					}
					break;
				case "pool":
					// Starts as failed and passes if the player owns any item listed in
					// ItemOwnType.pools.
					allPassed = false;
					int poolLength = ItemOwnType.pools.Length;
					for(int j=0; j<poolLength; j++)
					{
						if(globalDataModel.Player.OwnedItems.Contains(ItemOwnType.pools[j]))
						{
							allPassed = true;
						}
					}
					break;
				case "perfectHome":
					if(_houseHold.Cleanliness < 10)
					{
						allPassed = false;
					}
					break;
				case "pet":
					if(PetController.instance.Cat == null && PetController.instance.Dog == null)
					{
						allPassed = false;
					}
					break;
				case "treadmill":
					if(!globalDataModel.Player.OwnedItems.Contains(ItemOwnType.TREADMILL))
					{
						allPassed = false;
					}
					break;
				// changeHome and insuranceWeek always fail, so events that list either one are
				// never chosen.
				case "changeHome":
					allPassed = false;
					break;
				case "homeInsurance":
					if(!_houseHold.hasInsuranceType(InsuranceType.HOME_INSURANCE))
					{
						allPassed = false;
					}
					break;
				case "autoInsurance":
					if(!_houseHold.hasInsuranceType(InsuranceType.CAR_INSURANCE))
					{
						allPassed = false;
					}
					break;
				case "motorcycleInsurance":
					if(!_houseHold.hasInsuranceType(InsuranceType.MOTORCYCLE_INSURANCE))
					{
						allPassed = false;
					}
					break;
				case "insuranceWeek":
					allPassed = false;
					break;
				// Passes only while no grill-type item is equipped; the deluxeGrill benefit equips
				// one.
				case "noDeluxeGrill":
					if(EquipedHouseholdItemManager.instance.hasEquippedItemOfType(ItemOwnType.GRILL_TYPE))
					{
						allPassed = false;
					}
					break;
				default:
					break;
			}
			
			if(!allPassed)
			{
				// No need to keep checking
				break;
			}
		}
	
		return allPassed;
	}
	
	private void causePositiveEvent(PositiveEventType positive)
	{
		// forSpouse becomes true only for spousePromotion, which makes token substitution use
		// spouse text. The sound stays UI_ALERT_01 unless the benefit is money or a promotion,
		// which switch it to MONEY.
		bool forSpouse = false;
		string soundToPlay = SoundType.UI_ALERT_01;
		
		switch(positive.benefit)
		{
			case "money":
				_houseHold.AddToBankBalance(positive.value);
				OCTrackingSingleton.GenericEvent(new string[]{TrackingEvent.OCE_COIN_EARNED}, string.Empty, string.Empty, TrackingEvent.OCP_COIN_EARNED_VALUE, positive.value);
				soundToPlay = SoundType.MONEY;
				break;
			case "promotion":
				_houseHold.Player.promotePlayer();
				// The rate is read after promotePlayer, so the bonus paid is the rate of the new
				// position.
				_houseHold.AddToBankBalance(_houseHold.Player.Position.rate);
				OCTrackingSingleton.GenericEvent(new string[]{TrackingEvent.OCE_COIN_EARNED}, string.Empty, string.Empty, TrackingEvent.OCP_COIN_EARNED_VALUE, _houseHold.Player.Position.rate);
				soundToPlay = SoundType.MONEY;
				// Only the player's promotion is reported to QuestManager; the spouse branch sends
				// nothing.
				QuestManager.instance.HandleQuestRelatedAction(eQuestActionType.promotion, _houseHold.Player);
				break;
			case "spousePromotion":
				_houseHold.Spouse.promotePlayer();
				_houseHold.AddToBankBalance(_houseHold.Spouse.Position.rate);
				OCTrackingSingleton.GenericEvent(new string[]{TrackingEvent.OCE_COIN_EARNED}, string.Empty, string.Empty, TrackingEvent.OCP_COIN_EARNED_VALUE, _houseHold.Spouse.Position.rate);
				soundToPlay = SoundType.MONEY;
				forSpouse = true;
				break;
			case "food":
			    _houseHold.AddFood(positive.value);
				break;
			case "vitamins":
				_houseHold.AddVitamins(positive.value);
				break;
			case "deluxeGrill":
				PurchaseController.instance.equipItem(ItemOwnType.DELUXE_GRILL);
				break;
			default:
				break;
		}
		
		// Descriptions containing "[" have their tokens substituted into _completeText before the
		// dialog reads it.
		if(positive.description.IndexOf("[") > -1)
		{
			buildReplacementText(positive.description, forSpouse);
		}
		displayPositiveDialog(positive);
		soundFXManager.PlaySound(soundToPlay);
	}
	
	private void displayPositiveDialog(PositiveEventType positive)
	{
		string title = positive.title;
		string msg;
		// _completeText is non-empty only if substitution ran for this event. It is cleared after
		// the popup is queued, so the next event without tokens shows its own description.
		if(_completeText != string.Empty)
		{
			msg = _completeText;
		}
		else
		{
			msg = positive.description;
		}
		
		// PopUpCloseHandler, given as the close callback, is what clears showingPositive and lets
		// the next event through.
		EZGUIController.AddPopup(title, msg, PopUpCloseHandler);
		_completeText = string.Empty;
	}
	
	private void PopUpCloseHandler()
	{
		showingPositive = false;
	}
	
	private void buildReplacementText(string positiveString)
	{
		buildReplacementText(positiveString, false);
	}
	
	/// <summary>
	/// Replaces "[key]" for every key in KeyString.allKeys with getReplacementText's value. Keys
	/// absent from the text change nothing, and bracketed names that are not keys stay as written.
	/// </summary>
	private void buildReplacementText(string positiveString, bool forSpouse)
	{
		_completeText = positiveString;
		
		int numKeys = KeyString.allKeys.Length;
		for(int i=0; i<numKeys; i++)
		{
			string replacementStr = KeyString.getReplacementText(KeyString.allKeys[i], forSpouse);
			_completeText = _completeText.Replace("[" + KeyString.allKeys[i] + "]", replacementStr);
		}
	}
}
