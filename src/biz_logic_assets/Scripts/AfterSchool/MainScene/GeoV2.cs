/*
 * Looks up the client's public IP address, sends it to a weather service, and turns the reply into
 * a GeoWeatherData holding a temperature and a condition code. GeoV2 is not a MonoBehaviour, so
 * its constructor finds the scene's GlobalDataModel and runs callGeo as a coroutine on it. If
 * either request errors or the reply is malformed, weatherManager.geoIOErrorHandler is called. On
 * success, geoCompleteHandler is called and returnData then holds the result; before that,
 * returnData is null. GeoDataWeatherType gives names to the condition codes 1 to 16.
 */
using UnityEngine;
using System.Collections;

public class GeoDataWeatherType
{
  public const int clear = 1;
  public const int haze = 2;
  public const int partlycloudy = 3;
  public const int fog = 4;
  public const int drizzle = 5;
  public const int cloudy = 6;
  public const int windy = 7;
  public const int flurries = 8;
  public const int partlycloudyshowers = 9;
  public const int rain = 10;
  public const int thunderstorms = 11;
  public const int partlycloudythunderstorms = 12;
  public const int rainsnowmix = 13;
  public const int freezingrain = 14;
  public const int snowshowers = 15;
  public const int snow = 16;
}

public class GeoV2
{
	/* interface to call geo data. */
	
	GeoWeatherData weatherData;
	
	private GlobalDataModel globalDataModel;

	public GeoV2()
	{		
		globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
		
		globalDataModel.StartCoroutine(
			this.callGeo()
		);
	}
	
	IEnumerator callGeo()
	{ 
		// try to get IP
		WWW ip = new WWW("http://checkip.dyndns.org");
		
		yield return ip;
		
		if (ip.error != null)
		{
			/* error handling. callback to weathermanager to launch a band aid system. */
			Debug.Log("ERROR from ip service: " + ip.error);
			globalDataModel.weatherManager.geoIOErrorHandler();
			yield break;
		}
		
		string myIP = ip.text;
		
		// delimit and extract IP
		myIP = myIP.Substring(myIP.IndexOf(":")+1); // remove beginning
		myIP = myIP.Substring(0, myIP.IndexOf("<")); // remove end
		myIP = myIP.Trim(); // remove whitespace
		
		WWW www = new WWW("http://www.insurer.example/api/game/geo-wxc-api-update.asp?todo=insureragt&userIP=" + myIP);
		
		yield return www;
		
		if (www.error != null)
		{
			/* error handling. callback to weathermanager to launch a band aid system. */
			Debug.Log("ERROR from weather service: " + www.error);
			globalDataModel.weatherManager.geoIOErrorHandler();
		
			yield break;
		}
		
		handleResults(www.text);
	}
	
	private void handleResults(string dataResult)
	{
		string[] delimited = dataResult.Split(',');
		
		// The reply must be exactly two comma-separated fields. For example, "72,3" gives
		// temperature 72 and condition 3 (partlycloudy).
		if (delimited.Length != 2)
		{
			Debug.Log("ERROR from weather service.  Data received: " + dataResult);
			globalDataModel.weatherManager.geoIOErrorHandler();
			return;
		}
		
		weatherData = new GeoWeatherData(System.Convert.ToInt32(delimited[0]), System.Convert.ToInt32(delimited[1]));
		
		globalDataModel.weatherManager.geoCompleteHandler();
	}
	
	public GeoWeatherData returnData
	{
		get {
			return weatherData;
		}
	}
}

public class GeoWeatherData
{	
	public int temperature;
	public int condition;
	
	public GeoWeatherData(int i_temperature,int i_condition)
	{
		temperature = i_temperature;
		condition = i_condition;
	}
}
