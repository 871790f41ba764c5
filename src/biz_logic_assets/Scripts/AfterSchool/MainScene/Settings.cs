/*
 * Holds game-wide tuning values in static fields, which init fills once from a settings XML node;
 * the rest of the game reads them through read-only properties. The time factor and the spawn
 * interval pairs default to 1 and keep that value unless the XML supplies one. The character
 * counts and maxItems have no default and are read unconditionally from element text. init also
 * hands groups of nodes to other types' initFromXML methods, so those registries are filled in the
 * same pass. Until init runs, the count properties return 0.
 */
using UnityEngine;
using System;

public class Settings
{
	//Default Values
	private static int _timeFactor = 1;
	
	/// <summary>
	/// Each min/max pair is overridden only by a "value" attribute on the element of the same name.
	/// Each side is read on its own, so a file that sets only maxCoinInterval="5" leaves the coin
	/// range at 1 to 5.
	/// </summary>
	private static int _minDisasterInterval = 1;
	private static int _maxDisasterInterval = 1;
	private static int _minPositiveInterval = 1;
	private static int _maxPositiveInterval = 1;

	private static int _minCoinInterval = 1;
	private static int _maxCoinInterval = 1;
	private static int _minFlowerInterval = 1;
	private static int _maxFlowerInterval = 1;
	private static int _minTruckInterval = 1;
	private static int _maxTruckInterval = 1;
	private static int _minLemonInterval = 1;
	private static int _maxLemonInterval = 1;
	private static int _minCustomerInterval = 1;
	private static int _maxCustomerInterval = 1;

	/// <summary>
	/// These take the inner text of numBodies, numHairs, numAccessories and numOutfits under the
	/// adult or child Male and Female nodes.
	/// </summary>
	private static int _adultMaleBodies;
	private static int _adultMaleHairs;
	private static int _adultMaleAccesories;
	private static int _adultMaleOutfits;
	private static int _adultFemaleBodies;
	private static int _adultFemaleHairs;
	private static int _adultFemaleAccesories;
	private static int _adultFemaleOutfits;
	private static int _careerNum;
	private static int _childMaleBodies;
	private static int _childMaleHairs;
	private static int _childMaleAccesories;
	private static int _childMaleOutfits;
	private static int _childFemaleBodies;
	private static int _childFemaleHairs;
	private static int _childFemaleAccesories;
	private static int _childFemaleOutfits;

	/// <summary>
	/// Both fields receive maxItems. Only _maxItems is exposed, through MAX_ITEM_COUNT.
	/// </summary>
	private static int _maxItemsFromXML;
	private static int _maxItems;
	
	//Boolean settings
	public static bool MINIGAMES_ENABLED = true;
	public static bool DRIVING_FEATURE_ENABLED = true;
	
	/*
	*	Getter Functions for all settings
	*/

	public static int TIME_FACTOR { get { return _timeFactor; } }
	
	/// <summary>
	/// These properties have getters only, so values change only through init.
	/// </summary>
	public static int MIN_DISASTER_INTERVAL { get { return _minDisasterInterval; } }
	public static int MAX_DISASTER_INTERVAL { get { return _maxDisasterInterval; } }	
	public static int MIN_POSITIVE_INTERVAL { get { return _minPositiveInterval; } }
	public static int MAX_POSITIVE_INTERVAL { get { return _maxPositiveInterval; } }

	public static int MIN_COIN_INTERVAL { get { return _minCoinInterval; } }
	public static int MAX_COIN_INTERVAL { get { return _maxCoinInterval; } }
	public static int MIN_FLOWER_INTERVAL { get { return _minFlowerInterval; } }
	public static int MAX_FLOWER_INTERVAL { get { return _maxFlowerInterval; } }
	public static int MIN_TRUCK_INTERVAL { get { return _minTruckInterval; } }
	public static int MAX_TRUCK_INTERVAL { get { return _maxTruckInterval; } }
	public static int MIN_LEMON_INTERVAL { get { return _minLemonInterval; } }
	public static int MAX_LEMON_INTERVAL { get { return _maxLemonInterval; } }
	public static int MIN_CUSTOMER_INTERVAL { get { return _minCustomerInterval; } }
	public static int MAX_CUSTOMER_INTERVAL { get { return _maxCustomerInterval; } }
	
	public static int ADULT_MALE_BODY_NUM { get { return _adultMaleBodies; } }
	public static int ADULT_MALE_HAIR_STYLE_NUM { get { return _adultMaleHairs; } }
	public static int ADULT_MALE_ACCESSORY_NUM { get { return _adultMaleAccesories; } }
	public static int ADULT_MALE_OUTFIT_NUM { get { return _adultMaleOutfits; } }
	public static int ADULT_FEMALE_BODY_NUM { get { return _adultFemaleBodies; } }
	public static int ADULT_FEMALE_HAIR_STYLE_NUM { get { return _adultFemaleHairs; } }
	public static int ADULT_FEMALE_ACCESSORY_NUM { get { return _adultFemaleAccesories; } }
	public static int ADULT_FEMALE_OUTFIT_NUM { get { return _adultFemaleOutfits; } }

	/// <summary>
	/// The career count comes from numCareers directly under AdultCharacterSettings, not from the
	/// Male or Female node.
	/// </summary>
	public static int CAREER_NUM { get { return _careerNum; } }
	
	public static int CHILD_MALE_BODY_NUM { get { return _childMaleBodies; } }
	public static int CHILD_MALE_HAIR_STYLE_NUM { get { return _childMaleHairs; } }
	public static int CHILD_MALE_ACCESSORY_NUM { get { return _childMaleAccesories; } }
	public static int CHILD_MALE_OUTFIT_NUM { get { return _childMaleOutfits; } }
	public static int CHILD_FEMALE_BODY_NUM { get { return _childFemaleBodies; } }
	public static int CHILD_FEMALE_HAIR_STYLE_NUM { get { return _childFemaleHairs; } }
	public static int CHILD_FEMALE_ACCESSORY_NUM { get { return _childFemaleAccesories; } }
	public static int CHILD_FEMALE_OUTFIT_NUM { get { return _childFemaleOutfits; } }
	public static int MAX_ITEM_COUNT { get { return _maxItems; } }

	//setting debug values
	
	public static void DebugToggleMaxItemCount()
	{
	}
	
	//Functions to read XML data into Setting variables
	public static void init(XMLNode settingsXML){
		// Each parse call returns the elements that match a name under the given node, and [0]
		// takes the first. The expected layout is settingsXML containing AdultCharacterSettings
		// and ChildCharacterSettings, each with a Male and a Female child.
		XPath xmlParser = new XPath();
		
		XMLNode adultCharXML = xmlParser.parse(settingsXML,"AdultCharacterSettings")[0];
		XMLNode childCharXML = xmlParser.parse(settingsXML,"ChildCharacterSettings")[0];
		XMLNode adultMaleCharXML = xmlParser.parse(adultCharXML,"Male")[0];
		XMLNode adultFemaleCharXML = xmlParser.parse(adultCharXML,"Female")[0];
		XMLNode childMaleCharXML = xmlParser.parse(childCharXML,"Male")[0];
		XMLNode childFemaleCharXML = xmlParser.parse(childCharXML,"Female")[0];
		
		// Max Items //
		_maxItemsFromXML = _maxItems = Convert.ToInt32(xmlParser.parse(settingsXML,"maxItems")[0].innerText);
		
		// Character Settings
		_adultMaleBodies = Convert.ToInt32(xmlParser.parse(adultMaleCharXML,"numBodies")[0].innerText);
		_adultMaleHairs = Convert.ToInt32(xmlParser.parse(adultMaleCharXML,"numHairs")[0].innerText);
		_adultMaleAccesories = Convert.ToInt32(xmlParser.parse(adultMaleCharXML,"numAccessories")[0].innerText);
		_adultMaleOutfits = Convert.ToInt32(xmlParser.parse(adultMaleCharXML,"numOutfits")[0].innerText);
		_adultFemaleBodies = Convert.ToInt32(xmlParser.parse(adultFemaleCharXML,"numBodies")[0].innerText);
		_adultFemaleHairs = Convert.ToInt32(xmlParser.parse(adultFemaleCharXML,"numHairs")[0].innerText);
		_adultFemaleAccesories = Convert.ToInt32(xmlParser.parse(adultFemaleCharXML,"numAccessories")[0].innerText);
		_adultFemaleOutfits = Convert.ToInt32(xmlParser.parse(adultFemaleCharXML,"numOutfits")[0].innerText);
		
		// The child counts use the same four element names as the adult counts, read from the
		// child Male and Female nodes.
		_childMaleBodies = Convert.ToInt32(xmlParser.parse(childMaleCharXML,"numBodies")[0].innerText);
		_childMaleHairs = Convert.ToInt32(xmlParser.parse(childMaleCharXML,"numHairs")[0].innerText);
		_childMaleAccesories = Convert.ToInt32(xmlParser.parse(childMaleCharXML,"numAccessories")[0].innerText);
		_childMaleOutfits = Convert.ToInt32(xmlParser.parse(childMaleCharXML,"numOutfits")[0].innerText);
		_childFemaleBodies = Convert.ToInt32(xmlParser.parse(childFemaleCharXML,"numBodies")[0].innerText);
		_childFemaleHairs = Convert.ToInt32(xmlParser.parse(childFemaleCharXML,"numHairs")[0].innerText);
		_childFemaleAccesories = Convert.ToInt32(xmlParser.parse(childFemaleCharXML,"numAccessories")[0].innerText);
		_childFemaleOutfits = Convert.ToInt32(xmlParser.parse(childFemaleCharXML,"numOutfits")[0].innerText);
		_careerNum = Convert.ToInt32(xmlParser.parse(adultCharXML,"numCareers")[0].innerText);
		
		//Temporary nodes for looping through all the settings we want to load.
		XMLNode tNode = null;
		
		// Time Factor //
		tNode = xmlParser.parse(settingsXML,"timeFactor")[0];		
		// Tunables are read from a "value" attribute, not from inner text as the counts are. For
		// example, <timeFactor value="2"/> sets TIME_FACTOR to 2, while <timeFactor/> with no
		// attribute leaves it at 1.
		if(tNode != null && tNode.attributes.ContainsKey("value"))
			_timeFactor = Convert.ToInt32(tNode.attributes["value"]);
		
		// Disaster intervals //
		tNode = xmlParser.parse(settingsXML, "minDisasterInterval")[0];
		if(tNode != null && tNode.attributes.ContainsKey("value"))
			_minDisasterInterval = Convert.ToInt32(tNode.attributes["value"]);
		
		// The max side is guarded on its own, so a file may set just one end of a range.
		tNode = xmlParser.parse(settingsXML, "maxDisasterInterval")[0];
		if(tNode != null && tNode.attributes.ContainsKey("value"))
			_maxDisasterInterval = Convert.ToInt32(tNode.attributes["value"]);
		
		// Positive intervals //
		tNode = xmlParser.parse(settingsXML, "minPositiveInterval")[0];
		if(tNode != null && tNode.attributes.ContainsKey("value"))
			_minPositiveInterval = Convert.ToInt32(tNode.attributes["value"]);
		
		tNode = xmlParser.parse(settingsXML, "maxPositiveInterval")[0];
		if(tNode != null && tNode.attributes.ContainsKey("value"))
			_maxPositiveInterval = Convert.ToInt32(tNode.attributes["value"]);

		// Intervals //
		tNode = xmlParser.parse(settingsXML, "minCoinInterval")[0];
		// The coin, flower, truck, lemon and customer pairs all follow the same guarded pattern
		// and share the default of 1.
		if(tNode != null && tNode.attributes.ContainsKey("value"))
			_minCoinInterval = Convert.ToInt32(tNode.attributes["value"]);
		tNode = xmlParser.parse(settingsXML, "maxCoinInterval")[0];
		if(tNode != null && tNode.attributes.ContainsKey("value"))
			_maxCoinInterval = Convert.ToInt32(tNode.attributes["value"]);
		
		tNode = xmlParser.parse(settingsXML, "minFlowerInterval")[0];
		if(tNode != null && tNode.attributes.ContainsKey("value"))
			_minFlowerInterval = Convert.ToInt32(tNode.attributes["value"]);
		tNode = xmlParser.parse(settingsXML, "maxFlowerInterval")[0];
		if(tNode != null && tNode.attributes.ContainsKey("value"))
			_maxFlowerInterval = Convert.ToInt32(tNode.attributes["value"]);
		
		tNode = xmlParser.parse(settingsXML, "minTruckInterval")[0];
		if(tNode != null && tNode.attributes.ContainsKey("value"))
			_minTruckInterval = Convert.ToInt32(tNode.attributes["value"]);
		tNode = xmlParser.parse(settingsXML, "maxTruckInterval")[0];
		if(tNode != null && tNode.attributes.ContainsKey("value"))
			_maxTruckInterval = Convert.ToInt32(tNode.attributes["value"]);
		
		tNode = xmlParser.parse(settingsXML, "minLemonInterval")[0];
		if(tNode != null && tNode.attributes.ContainsKey("value"))
			_minLemonInterval = Convert.ToInt32(tNode.attributes["value"]);
		tNode = xmlParser.parse(settingsXML, "maxLemonInterval")[0];
		if(tNode != null && tNode.attributes.ContainsKey("value"))
			_maxLemonInterval = Convert.ToInt32(tNode.attributes["value"]);
		
		tNode = xmlParser.parse(settingsXML, "minCustomerInterval")[0];
		if(tNode != null && tNode.attributes.ContainsKey("value"))
			_minCustomerInterval = Convert.ToInt32(tNode.attributes["value"]);
		tNode = xmlParser.parse(settingsXML, "maxCustomerInterval")[0];
		if(tNode != null && tNode.attributes.ContainsKey("value"))
			_maxCustomerInterval = Convert.ToInt32(tNode.attributes["value"]);
		
		// These calls pass the whole list of matching elements, without [0], so each type's
		// initFromXML receives every Insurance, Disaster or other entry of that name. They run
		// after the scalar settings have been assigned.
		InsuranceType.initFromXML(xmlParser.parse(settingsXML,"Insurance"));
		
		DisasterType.initFromXML(xmlParser.parse(settingsXML,"Disaster"));
		
		WeatherType.initFromXML(xmlParser.parse(settingsXML,"WeatherType"));
		
		ActionBonusType.initFromXML(xmlParser.parse(settingsXML,"ActionBonus"));
		
		TimedActionType.initFromXML(xmlParser.parse(settingsXML,"TimedAction"));
		
		PositiveEventType.initFromXML(xmlParser.parse(settingsXML,"Positive"));
		
		// Element names are matched as written, so these two groups are looked up under the
		// lowercase names "plant" and "destination".
		PlantSeedType.initFromXML(xmlParser.parse(settingsXML,"plant"));
		DrivingDestinationType.initFromXML(xmlParser.parse(settingsXML,"destination"));
	}
}
