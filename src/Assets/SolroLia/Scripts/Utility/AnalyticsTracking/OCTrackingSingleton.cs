/*
 * Sends analytics calls to the Adobe Mobile Analytics Java class through Unity's Android bridge
 * and, while parallel tracking is on, mirrors each call to GATrackingSingleton. Awake keeps the
 * first instance alive across scenes and turns mirroring on, and Start calls Initialize. Until
 * Initialize has loaded the Java class, which happens only on Android, GenericEvent and PageView
 * return without sending anything, mirrored calls included.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OCTrackingSingleton : MonoBehaviour {
	private static AndroidJavaClass _OCAnalyticsClass = null;
	private static AndroidJavaObject _OCTrackingPlugin = null;
	private static bool _parallelGATracking = false;
	
	public static OCTrackingSingleton analytics = null;

	public const string EVENT_PRIME_65_INVITE_FRIENDS = "iBraveBex:Invite Friends";
	
	private void Awake() 
	{
		// A later instance destroys its own GameObject, so the static reference keeps pointing at
		// the first one.
		if(analytics != null)
		{
			Debug.Log("Found existing OCTrackingSingleton.  Commiting suicide to avoid multiple instances.");
			Destroy (gameObject);
			return;
		}
		parallelGATracking = true;
		analytics = this;
		DontDestroyOnLoad(gameObject);
	}
	
	private void Start()
	{
		Initialize ();
	}

	public void Dispose()
	{
		if(_OCAnalyticsClass != null)
		{
			_OCAnalyticsClass.Dispose ();
		}
		_OCAnalyticsClass = null;
	}
	
	public static void Initialize()
	{
		if(_OCAnalyticsClass == null)
		{
			if(Application.platform != RuntimePlatform.Android)
			{
				return;
			}

			_OCAnalyticsClass = new AndroidJavaClass("com.adobe.mobile.Analytics");
		}
		// This runs on every call, so calling Initialize again sends the loading page view again
		// even when the class was already loaded.
		PageView (TrackingEvent.OCPV_PRE_LOADING_SCREEN);
	}
	
	public static void GenericEvent(string[] i_events, 
									string i_gameAction = "",
									string i_connectionStatus = "",
									string i_products = "",
									float i_value = float.NaN)
	{
		if(_OCAnalyticsClass == null)
		{
			return;
		}

		string events = string.Empty;
		// Joins the event names with commas, e.g. {"event8","event52"} becomes "event8,event52";
		// an empty array gives an empty string.
		for(int i = 0; i < i_events.Length; ++i)
		{
			if(i > 0)
			{
				events += ",";
			}

			events += i_events[i];
		}

		Dictionary<string, string> attributes = new Dictionary<string, string>();
		
		attributes["events"] = events;
		attributes["eVar8"] = i_gameAction;
		attributes["eVar53"] = i_connectionStatus;

		// Products are sent only with a real value, e.g. ";;;;event52=" with 10 becomes
		// ";;;;event52=10".
		if(i_products != string.Empty && !float.IsNaN(i_value))
		{
			attributes["products"] = i_products + i_value;
		}
		
		using( AndroidJavaObject javaAttributes = new AndroidJavaObject("java.util.HashMap", new object[0] ))
		{
			// Each entry goes into the Java HashMap through a put call made by JNI method ID, with
			// key and value wrapped as java.lang.String objects that are disposed after each put.
			IntPtr methodPutID = AndroidJNIHelper.GetMethodID(
				javaAttributes.GetRawClass(), "put",
				"(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");

			object[] args = new object[2];

			foreach(KeyValuePair<String, string> kvp in attributes)
			{
				using(AndroidJavaObject arg1 = new AndroidJavaObject("java.lang.String", kvp.Key))
				using(AndroidJavaObject arg2 = new AndroidJavaObject("java.lang.String", kvp.Value))
				{
					args[0] = arg1;
					args[1] = arg2;

					AndroidJNI.CallObjectMethod(javaAttributes.GetRawObject(), methodPutID,
					                            AndroidJNIHelper.CreateJNIArgArray(args));
				}
			}
			
			_OCAnalyticsClass.CallStatic("trackAction", "generic", javaAttributes);


		}

		if(_parallelGATracking)
		{
			// The cast truncates, so 2.7 is sent as 2, and NaN sends no value; the label is the
			// game action and connection status joined with no separator.
			GATrackingSingleton.GenericEvent ("OCEvt", events, i_gameAction + i_connectionStatus, float.IsNaN(i_value) ? (int?)null : (int) i_value);
		}
	}
	
	public static void PageView(string i_sPageName)
	{
		if(_OCAnalyticsClass == null)
		{
			return;
		}
		using (AndroidJavaObject javaAttributes = new AndroidJavaObject("java.util.HashMap", new object[0]))
		{
			_OCAnalyticsClass.CallStatic("trackState", i_sPageName, javaAttributes);


		}
		if(_parallelGATracking)
		{
			GATrackingSingleton.GenericEvent ("OCPgView", i_sPageName);
		}
	}
	
	public static bool parallelGATracking
	{
		set
		{
			_parallelGATracking = value;
		}
	}
}
