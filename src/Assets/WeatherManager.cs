/*
 * Holds the game's current weather condition and temperature. The values come either from the
 * result of a GeoV2 lookup or from a sunny default. init must run first so that geo exists,
 * because geoCompleteHandler reads geo.returnData. On success, the provider's condition code is
 * mapped to a WeatherType and a coarse basicWeather string. For "rain" or "snow", a particle
 * prefab is also spawned, which the pause and resume methods then toggle.
 */
using UnityEngine;

public class WeatherManager
{
	private WeatherType _currentWeather;
	private int _currentTemp;
	private bool _hasInitialized;
	private GeoV2 geo;
	/// <summary>
	/// Holds "sun", "rain" or "snow" once set, and the rain and snow values are used as the prefab
	/// name under Gui/.
	/// </summary>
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

		// Set here as well because the successful branch does not call chooseDefaultWeather, which
		// is the only other place it is set.
		_hasInitialized = true;
		
		// Only rain and snow spawn an animation, so sunny results and the error path leave
		// weatherAnimation null, which the pause and resume methods check for.
		if (basicWeather == "snow" || basicWeather == "rain")
		{
			GameObject prefab = Resources.Load("Gui/" + basicWeather, typeof(GameObject)) as GameObject;
			weatherAnimation = GameObject.Instantiate(prefab, prefab.transform.position, prefab.transform.rotation) as GameObject;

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
			// The renderer is disabled as well as pausing because a paused system would otherwise
			// leave frozen particles visible.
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

	/// <summary>
	/// Sets basicWeather as a side effect, and codes with no matching case fall back to SUNNY and
	/// "sun"; for example, flurries gives SNOW_WINDY and "snow".
	/// </summary>
	private WeatherType getConditionFromCode(int conditionCode)
	{
		switch(conditionCode)
		{
		case GeoDataWeatherType.clear:
			basicWeather = "sun";
			return WeatherType.SUNNY;
		case GeoDataWeatherType.haze:
			basicWeather = "sun";
			return WeatherType.SUNNY_CLOUDY;
		case GeoDataWeatherType.partlycloudy:
			basicWeather = "sun";
			return WeatherType.SUNNY_CLOUDY;
		case GeoDataWeatherType.fog:
			basicWeather = "sun";
			return WeatherType.CLOUDY;
		case GeoDataWeatherType.drizzle:
			basicWeather = "rain";
			return WeatherType.RAIN;
		case GeoDataWeatherType.cloudy:
			basicWeather = "sun";
			return WeatherType.CLOUDY;
		case GeoDataWeatherType.windy:
			basicWeather = "sun";
			return WeatherType.WINDY;
		case GeoDataWeatherType.flurries:
			basicWeather = "snow";
			return WeatherType.SNOW_WINDY;
		case GeoDataWeatherType.partlycloudyshowers:
			basicWeather = "snow";
			return WeatherType.SUNNY_WINTRY_MIX;
		case GeoDataWeatherType.rain:
			basicWeather = "rain";
			return WeatherType.RAIN;
		case GeoDataWeatherType.thunderstorms:
			basicWeather = "rain";
			return WeatherType.LIGHTNING;
		case GeoDataWeatherType.partlycloudythunderstorms:
			basicWeather = "rain";
			return WeatherType.LIGHTNING;
		case GeoDataWeatherType.rainsnowmix:
			basicWeather = "snow";
			return WeatherType.SUNNY_WINTRY_MIX;
		case GeoDataWeatherType.freezingrain:
			basicWeather = "rain";
			return WeatherType.RAIN;
		case GeoDataWeatherType.snowshowers:
			basicWeather = "snow";
			return WeatherType.SNOW_GREY_CLOUDS;
		case GeoDataWeatherType.snow:
			basicWeather = "snow";
			return WeatherType.SNOW_GREY_CLOUDS;
		default:
			basicWeather = "sun";
			return WeatherType.SUNNY;
		}

	}

	/// <summary>
	/// Used on an IO error or when the lookup returns null data, and sets every weather field
	/// including the initialized flag.
	/// </summary>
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
