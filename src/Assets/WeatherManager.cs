using UnityEngine;

public class WeatherManager
{
	private WeatherType _currentWeather;
	private int _currentTemp;
	private bool _hasInitialized;
	private GeoV2 geo;
	public string basicWeather;
	public bool hasLoaded = false;
	private GameObject weatherAnimation;

	public WeatherManager ()
	{
	}

	public void init()
	{
		geo = new GeoV2 ();
	}

	public void geoIOErrorHandler()
	{
		chooseDefaultWeather ();
	}

	public void geoCompleteHandler()
	{
		GeoWeatherData geodata = geo.returnData;

		if(geodata != null)
		{
			_currentTemp = geodata.temperature;
			_currentWeather = getConditionFromCode(geodata.condition);
		}
		else
		{
			chooseDefaultWeather ();
		}

		_hasInitialized = true;
		
		if (basicWeather == "snow" || basicWeather == "rain")
		{
			GameObject prefab = Resources.Load("Gui/" + basicWeather, typeof(GameObject)) as GameObject;
			GameObject obj = GameObject.Instantiate(prefab, prefab.transform.position, prefab.transform.rotation) as GameObject;
			weatherAnimation = obj as GameObject;

			weatherAnimation.AddComponent<DontDestroyOnLoad>();
		}
	}

	public bool hasInitialized
	{
		get {return _hasInitialized;}
	}

	public void pauseWeatherParticles()
	{
		if (weatherAnimation != null)
		{
			weatherAnimation.GetComponent<ParticleSystem>().Pause();
			weatherAnimation.renderer.enabled = false;
		}
	}

	public void resumeWeatherParticles()
	{
		if (weatherAnimation != null)
		{
			weatherAnimation.GetComponent<ParticleSystem>().Play();
			weatherAnimation.renderer.enabled = true;
		}
	}

	private WeatherType getConditionFromCode(int conditionCode)
	{
		switch(conditionCode)
		{
		case 1:
			basicWeather = "sun";
			return WeatherType.SUNNY;
		case 2:
			basicWeather = "sun";
			return WeatherType.SUNNY_CLOUDY;
		case 3:
			basicWeather = "sun";
			return WeatherType.SUNNY_CLOUDY;
		case 4:
			basicWeather = "sun";
			return WeatherType.CLOUDY;
		case 5:
			basicWeather = "rain";
			return WeatherType.RAIN;
		case 6:
			basicWeather = "sun";
			return WeatherType.CLOUDY;
		case 7:
			basicWeather = "sun";
			return WeatherType.WINDY;
		case 8:
			basicWeather = "snow";
			return WeatherType.SNOW_WINDY;
		case 9:
			basicWeather = "snow";
			return WeatherType.SUNNY_WINTRY_MIX;
		case 10:
			basicWeather = "rain";
			return WeatherType.RAIN;
		case 11:
			basicWeather = "rain";
			return WeatherType.LIGHTNING;
		case 12:
			basicWeather = "rain";
			return WeatherType.LIGHTNING;
		case 13:
			basicWeather = "snow";
			return WeatherType.SUNNY_WINTRY_MIX;
		case 14:
			basicWeather = "rain";
			return WeatherType.RAIN;
		case 15:
			basicWeather = "snow";
			return WeatherType.SNOW_GREY_CLOUDS;
		case 16:
			basicWeather = "snow";
			return WeatherType.SNOW_GREY_CLOUDS;
		default:
			basicWeather = "sun";
			return WeatherType.SUNNY;
		}

	}

	private void chooseDefaultWeather()
	{
		Debug.Log ("using default weather");
		_currentWeather = WeatherType.SUNNY;
		basicWeather = "sun";
		_currentTemp = 70;
		_hasInitialized = true;
	}

	public WeatherType currentWeather
	{
		get {return _currentWeather;}
		set {_currentWeather = value;}
	}

	public int currentTemp
	{
		get {return _currentTemp;}
		set {_currentTemp = value;}
	}
}
