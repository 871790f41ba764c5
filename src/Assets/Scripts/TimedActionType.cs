/*
 * Defines the fixed set of timed game actions as shared static instances with names and 1-based
 * ids, then fills their tuning values from XML. initFromXML must run before any lookup: it builds
 * the id-indexed array, then for each XML node finds the type by name and sets recurrence, value
 * and a wait time converted to milliseconds and divided by Settings.TIME_FACTOR. getActionByName
 * and getActionByTypeId both read that array. Because the instances are shared statics, parsed
 * values are seen by all code that holds them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimedActionType  {
	
	/// <summary>
	/// Each id is one more than its slot in _allTypes, so ids must stay unique and run from 1 to
	/// 34; a new type needs a new id, a larger array and its own slot line in initFromXML.
	/// </summary>
	public static TimedActionType USE_VITAMIN = new TimedActionType("vitaminUsagePerMember", 1);
	
	public static TimedActionType CONSUME_FOOD = new TimedActionType("foodUsagePerMember", 2);
	
	public static TimedActionType CONSUME_PET_FOOD = new TimedActionType("petFoodUsage", 3);
	
	public static TimedActionType POSITIVE_POINTS_DEGRADE = new TimedActionType("positivesDegrade",4);
	
	public static TimedActionType ENERGY_DEGRADE = new TimedActionType("energyDegrade",5);
	
	public static TimedActionType CLEANLINESS_DEGRADE = new TimedActionType("cleanlinessDegrade",6);
	
	public static TimedActionType WAITING_TO_WORK = new TimedActionType("waitBeforeWorking",7);
	
	public static TimedActionType PAY_INSURANCE = new TimedActionType("payInsurance",8);
	
	public static TimedActionType WAITING_FOR_STORK_SERVICE = new TimedActionType("waitBeforeUsingStorkService",9);
	
	public static TimedActionType GIVE_LOGIN_COINS = new TimedActionType("giveLoginCoins",10);
	
	public static TimedActionType GARDEN_DEGRADE = new TimedActionType("gardenDegrade",11);
	
	public static TimedActionType WAIT_FOR_FLOWERS = new TimedActionType("waitForFlowers", 12);
	public static TimedActionType WAIT_FOR_GARDEN = new TimedActionType("waitBeforeGardening", 13);
	
	public static TimedActionType ACTIVATE_TREASURE = new TimedActionType("activateTreasure", 14);
	
	public static TimedActionType WAIT_FOR_ZEN_RAKE = new TimedActionType("waitBeforeZenRaking",15);
	
	public static TimedActionType WAIT_FOR_ATTIC_REWARD1 = new TimedActionType("waitBeforeAtticReward1",16);
	public static TimedActionType WAIT_FOR_ATTIC_REWARD2 = new TimedActionType("waitBeforeAtticReward2",17);
	public static TimedActionType WAIT_FOR_ATTIC_REWARD3 = new TimedActionType("waitBeforeAtticReward3",18);
	
	public static  TimedActionType WAIT_FOR_SHED_REWARD1 = new TimedActionType("waitBeforeShedReward1",19);
	public static  TimedActionType WAIT_FOR_SHED_REWARD2 = new TimedActionType("waitBeforeShedReward2",20);
	public static  TimedActionType WAIT_FOR_SHED_REWARD3 = new TimedActionType("waitBeforeShedReward3",21);
	
	public static  TimedActionType WAIT_FOR_GARAGE_REWARD1 = new TimedActionType("waitBeforeGarageReward1",22);
	public static  TimedActionType WAIT_FOR_GARAGE_REWARD2 = new TimedActionType("waitBeforeGarageReward2",23);
	public static  TimedActionType WAIT_FOR_GARAGE_REWARD3 = new TimedActionType("waitBeforeGarageReward3",24);
	
	public static  TimedActionType WAIT_FOR_CELLAR_REWARD1 = new TimedActionType("waitBeforeCellarReward1",25);
	public static  TimedActionType WAIT_FOR_CELLAR_REWARD2 = new TimedActionType("waitBeforeCellarReward2",26);
	public static  TimedActionType WAIT_FOR_CELLAR_REWARD3 = new TimedActionType("waitBeforeCellarReward3",27);
	
	public static TimedActionType WAIT_FOR_CLOSET_REWARD1 = new TimedActionType("waitBeforeClosetReward1",28);
	public static  TimedActionType WAIT_FOR_CLOSET_REWARD2 = new TimedActionType("waitBeforeClosetReward2",29);
	public static  TimedActionType WAIT_FOR_CLOSET_REWARD3 = new TimedActionType("waitBeforeClosetReward3",30);
	
	public static  TimedActionType UNUSED_HOG_REWARD1 = new TimedActionType("unusedHogReward1",31);
	public static  TimedActionType UNUSED_HOG_REWARD2 = new TimedActionType("unusedHogReward2",32);
	public static  TimedActionType UNUSED_HOG_REWARD3 = new TimedActionType("unusedHogReward3",33);
	public static  TimedActionType UNUSED_HOG_REWARD4 = new TimedActionType("unusedHogReward4",34);
	
	/// <summary>
	/// Both lookups read this without a null check, so initFromXML must have run before either is
	/// called.
	/// </summary>
	private static TimedActionType[] _allTypes;
	
	public static TimedActionType[] allTypes{ get{ return _allTypes; }}
	
	public string name;
	
	/// <summary>
	/// Defaults to recurring; the XML can only switch it off.
	/// </summary>
	public bool isRecurring = true;
	
	public int id;
	
	/// <summary>
	/// Stays zero unless the XML node has a value attribute.
	/// </summary>
	public int value;
	
	public float waitTime;
	
	/// <summary>
	/// Starts at 1; the XML parsing here never sets it.
	/// </summary>
	public float chance = 1;

	public TimedActionType (string name, int id) {
		this.name = name;
		this.id = id;
	}
	
	public static void initFromXML(XMLNodeList timedActions){
		// Sized for ids 1 to 34; every slot is filled below, and the order of the lines does not
		// matter because each instance goes to id-1.
		_allTypes = new TimedActionType[34];
		_allTypes[USE_VITAMIN.id-1] = USE_VITAMIN;
		_allTypes[CONSUME_FOOD.id-1] = CONSUME_FOOD;
		_allTypes[CONSUME_PET_FOOD.id-1] = CONSUME_PET_FOOD;
		_allTypes[POSITIVE_POINTS_DEGRADE.id-1] = POSITIVE_POINTS_DEGRADE;
		_allTypes[ENERGY_DEGRADE.id - 1] = ENERGY_DEGRADE;
		_allTypes[WAITING_TO_WORK.id-1] = WAITING_TO_WORK;
		_allTypes[PAY_INSURANCE.id-1] = PAY_INSURANCE;
		_allTypes[CLEANLINESS_DEGRADE.id - 1] = CLEANLINESS_DEGRADE;
		_allTypes[WAITING_FOR_STORK_SERVICE.id-1] = WAITING_FOR_STORK_SERVICE;
		_allTypes[GIVE_LOGIN_COINS.id-1] = GIVE_LOGIN_COINS;
		_allTypes[GARDEN_DEGRADE.id-1] = GARDEN_DEGRADE;
		_allTypes[WAIT_FOR_FLOWERS.id-1] = WAIT_FOR_FLOWERS;
		_allTypes[WAIT_FOR_GARDEN.id - 1] = WAIT_FOR_GARDEN;
		_allTypes[ACTIVATE_TREASURE.id - 1] = ACTIVATE_TREASURE;
		_allTypes[WAIT_FOR_ZEN_RAKE.id-1] = WAIT_FOR_ZEN_RAKE;
		
		_allTypes[WAIT_FOR_ATTIC_REWARD1.id-1] = WAIT_FOR_ATTIC_REWARD1;
		_allTypes[WAIT_FOR_ATTIC_REWARD2.id-1] = WAIT_FOR_ATTIC_REWARD2;
		_allTypes[WAIT_FOR_ATTIC_REWARD3.id-1] = WAIT_FOR_ATTIC_REWARD3;
		
		_allTypes[WAIT_FOR_SHED_REWARD1.id-1] = WAIT_FOR_SHED_REWARD1;
		_allTypes[WAIT_FOR_SHED_REWARD2.id-1] = WAIT_FOR_SHED_REWARD2;
		_allTypes[WAIT_FOR_SHED_REWARD3.id-1] = WAIT_FOR_SHED_REWARD3;
		
		_allTypes[WAIT_FOR_GARAGE_REWARD1.id-1] = WAIT_FOR_GARAGE_REWARD1;
		_allTypes[WAIT_FOR_GARAGE_REWARD2.id-1] = WAIT_FOR_GARAGE_REWARD2;
		_allTypes[WAIT_FOR_GARAGE_REWARD3.id-1] = WAIT_FOR_GARAGE_REWARD3;
		
		_allTypes[WAIT_FOR_CELLAR_REWARD1.id-1] = WAIT_FOR_CELLAR_REWARD1;
		_allTypes[WAIT_FOR_CELLAR_REWARD2.id-1] = WAIT_FOR_CELLAR_REWARD2;
		_allTypes[WAIT_FOR_CELLAR_REWARD3.id-1] = WAIT_FOR_CELLAR_REWARD3;
		
		_allTypes[WAIT_FOR_CLOSET_REWARD1.id-1] = WAIT_FOR_CLOSET_REWARD1;
		_allTypes[WAIT_FOR_CLOSET_REWARD2.id-1] = WAIT_FOR_CLOSET_REWARD2;
		_allTypes[WAIT_FOR_CLOSET_REWARD3.id-1] = WAIT_FOR_CLOSET_REWARD3;
		
		_allTypes[UNUSED_HOG_REWARD1.id-1] = UNUSED_HOG_REWARD1;
		_allTypes[UNUSED_HOG_REWARD2.id-1] = UNUSED_HOG_REWARD2;
		_allTypes[UNUSED_HOG_REWARD3.id-1] = UNUSED_HOG_REWARD3;
		_allTypes[UNUSED_HOG_REWARD4.id-1] = UNUSED_HOG_REWARD4;
		
		// Each node's name attribute picks an existing instance; unknown names are logged and
		// skipped rather than added.
		foreach (XMLNode actionElem in timedActions) {
			TimedActionType type = getActionByName(actionElem.attributes["name"]);
			if(type != null) {
				
				// Only the presence of the attribute is checked, so isRecurring="true" still makes
				// the type non-recurring.
				if(actionElem.attributes.ContainsKey("isRecurring")) {
					type.isRecurring = false;
				}
				if(actionElem.attributes.ContainsKey("value")) {
					type.value = System.Convert.ToInt32(actionElem.attributes["value"]);
				}
				
				// waitTime is required and has the form count:units, e.g. "3:hours" gives 3 *
				// 3600000 = 10800000 ms before the TIME_FACTOR division; the count goes through
				// Convert.ToInt32, so it must be a whole number.
				string waitTimeStr = actionElem.attributes["waitTime"];
				string[] ray = waitTimeStr.Split(':');
				float waitTime = System.Convert.ToInt32(ray[0]);
				string units = ray[1];
				units = units.ToLower();
				// Units match case-insensitively; an unrecognized unit leaves the count unscaled.
				switch(units){
				case "days":
					waitTime *= 1000*60*60*24;
					break;
				case "hours":
					waitTime *= 1000*60*60;
					break;
				case "minutes":
					waitTime *= 1000*60;
					break;
				case "seconds":
					waitTime *= 1000;
					break;
				}
				// Dividing by TIME_FACTOR scales every wait together, e.g. a factor of 2 halves
				// each wait.
				type.waitTime = waitTime / Settings.TIME_FACTOR;
			}else {
				Debug.Log("ERROR parsing Timed actions.  Could not find action named: "+ 
					actionElem.attributes["name"]);
			}
		}
	}
	
	public static TimedActionType getActionByName(string actionName) {
		// Scans in id order and returns the first name match, or null if none matches.
		foreach(TimedActionType type in _allTypes) {
			if(type.name == actionName) {
				return type;
			}
		}
		return null;
	}
	
	
	public static TimedActionType getActionByTypeId(int typeId) {
		// Ids outside 1 to the array length return null instead of throwing.
		if(typeId < 1 || typeId > _allTypes.Length) {
			return null;
		}
		return _allTypes[typeId-1];
	}
	
	/// <summary>
	/// Lowercase toString does not override object.ToString, so string concatenation of an instance
	/// will not call it.
	/// </summary>
	public string toString() {
		return "TimedActionType: " + this.name + " waitTime:" + waitTime + " value:" + value + " recurring: " + isRecurring + " chance: " + chance;
	}
}
