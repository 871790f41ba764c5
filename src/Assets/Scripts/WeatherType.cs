/*
 * Defines twelve shared weather instances keyed by name, each given a temperature range and a list
 * of disaster chances from XML. The static initFromXML rebuilds the name dictionary, then passes
 * each XML node to the matching instance's own initFromXML. getRandomTemp then draws a
 * whole-number temperature from the parsed range.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeatherType {
	public static WeatherType WINDY = new WeatherType("Windy");
	public static WeatherType SNOWY_SUNNY_CLOUDY = new WeatherType("SnowySunnyCloudy");
	public static WeatherType SUNNY_WINTRY_MIX = new WeatherType("SunnyWintryMix");
	public static WeatherType SNOW_GREY_CLOUDS = new WeatherType("SnowGreyClouds");
	public static WeatherType LIGHTNING = new WeatherType("Lightning");
	public static WeatherType TORNADO = new WeatherType("Tornado");
	public static WeatherType SNOW_WINDY = new WeatherType("SnowWindy");
	public static WeatherType SUNNY = new WeatherType("Sunny");
	public static WeatherType CLOUDY = new WeatherType("Cloudy");
	public static WeatherType SUNNY_CLOUDY = new WeatherType("SunnyCloudy");
	public static WeatherType RAIN = new WeatherType("Rain");
	public static WeatherType SUNNY_GREY_CLOUDS = new WeatherType("SunnyGreyClouds");
	
	/// <summary>
	/// Rebuilt on each static init; Add throws if two instances share a name.
	/// </summary>
	private static Dictionary<string, WeatherType> _allTypes;
	
	public static Dictionary<string, WeatherType> allTypes{ get{ return _allTypes; }}
	
	public string name;
	
	public int minTemp;
	public int maxTemp;
	public List<DisasterEffect> disasterEffects = new List<DisasterEffect>();
	
	public WeatherType (string name) {
		this.name = name;
	}
	
	
	public static void initFromXML(XMLNodeList xml){
		_allTypes = new Dictionary<string, WeatherType>();
		_allTypes.Add(WINDY.name,WINDY);
		_allTypes.Add(SNOWY_SUNNY_CLOUDY.name,SNOWY_SUNNY_CLOUDY);
		_allTypes.Add(SUNNY_WINTRY_MIX.name,SUNNY_WINTRY_MIX);
		_allTypes.Add(SNOW_GREY_CLOUDS.name,SNOW_GREY_CLOUDS);
		_allTypes.Add(LIGHTNING.name,LIGHTNING);
		_allTypes.Add(TORNADO.name,TORNADO);
		_allTypes.Add(SNOW_WINDY.name,SNOW_WINDY);
		_allTypes.Add(SUNNY.name,SUNNY);
		_allTypes.Add(CLOUDY.name,CLOUDY);
		_allTypes.Add(SUNNY_CLOUDY.name,SUNNY_CLOUDY);
		_allTypes.Add(RAIN.name,RAIN);
		_allTypes.Add(SUNNY_GREY_CLOUDS.name,SUNNY_GREY_CLOUDS);
		
		// Nodes whose name matches no instance are logged and skipped.
		foreach (XMLNode weatherElem in xml) {
			WeatherType type = getTypeByName(weatherElem.attributes["name"]);
			if(type != null) {
				type.initFromXML(weatherElem);
			}else {
				Debug.Log("ERROR parsing Insurance.  Could not find Insurance named: "+ 
					weatherElem.attributes["name"]);
			}
		}
		
	}
	
	public static WeatherType getTypeByName(string typeName) {
		// Case-sensitive; returns null for unknown names.
		if(_allTypes.ContainsKey(typeName)) {
			return _allTypes[typeName];
		}
		return null;
	}
	
	
	/// <summary>
	/// Appends to disasterEffects rather than replacing it, so calling this twice on one instance
	/// keeps both sets of effects.
	/// </summary>
	public void initFromXML(XMLNode xml) {
		minTemp = System.Convert.ToInt32(xml.attributes["minTemp"]);
		maxTemp = System.Convert.ToInt32(xml.attributes["maxTemp"]);
		
		XMLNodeList effects = xml.children;
		foreach (XMLNode effectElem in effects) {
			DisasterType disasterType = DisasterType.getTypeByName(effectElem.attributes["name"]);
			
			// Holds two integers joined by a hyphen, e.g. "10-30" gives DisasterEffect(type, 10,
			// 30); a value without a hyphen makes strRay[1] throw.
			string str = effectElem.attributes["percentLikelyHood"];
			string[] strRay = str.Split('-');
			
			DisasterEffect effect = new DisasterEffect(disasterType,System.Convert.ToInt32(strRay[0]), System.Convert.ToInt32(strRay[1]));
			disasterEffects.Add(effect);
		}
		
	}
	
	/// <summary>
	/// With range 20 to 30 and Random.value 0.55, 0.55 * 10 + 20 = 25.5 truncates to 25; maxTemp
	/// comes out only when Random.value is exactly 1, and the cast truncates toward zero for
	/// negative values.
	/// </summary>
	public int getRandomTemp() {
		int diff = maxTemp - minTemp;
		return (int)(UnityEngine.Random.value * diff + minTemp);
	}
	
	public string toString() {
		return "WeatherType: " + name + " minTemp: " + minTemp + " maxTemp: " + maxTemp + "   Disasters: " + disasterEffects;
	}
}
