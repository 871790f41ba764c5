/*
 * Loads a manifest of downloadable bundles and assets, then serves them on request. Awake starts a
 * coroutine that fetches the manifest XML through a GenericLoader. ParseManifest then fills the
 * bundle and asset dictionaries, preloads one bundle and raises Ready. RequestAssetBundle starts
 * one download per bundle id, queuing the callbacks of later callers until it finishes and
 * answering from _loaded afterwards. RequestTextAsset reads text either from a named bundle or,
 * when the entry has no bundle, from Resources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BraveBexLoader : MonoBehaviour
{
	#region --Constants--
	private const bool USE_INTERNAL_MANIFEST = true;
	private const bool hackedXMLToBeLocal = true;
	/// <summary>
	/// Prefix that _BuildUrl joins onto relative bundle and asset paths; it is also the base of
	/// every GenericLoader created here.
	/// </summary>
	const string _baseDataURL = "";
	const string _baseManifestURL = "http://assets.example/mobile/";
	const string AssetBundlePath = "BrinoVia%20Assets/AssetBundles/Bundles/Android/";
	public const string XMLDataPath = "BrinoVia%20Assets/Resources/xml/";
	const string BundleType = "bundle";
	const string AssetType = "asset";
	#endregion --Constants--

	#region -- loadTime enums --

	// time to download asset (in order of fastest to slowest)
	private const int loadOnlyByRequest = 0;
	private const int loadAtStartup = 1;
    private const int loadBeforeLogin = 2;
	private const int loadByGameStart = 3;
	private const int loadWhenever = 4;
	
	
	#endregion
	
	#region --Classes--
	/// <summary>
	/// Manifest entry for a bundle: its id, resolved download URL, cache version and a load-time
	/// code from _GetLoadTime.
	/// </summary>
	[System.Serializable]
	class BundleLocationRecord
	{
		protected string _id;
		protected string _url;
		protected int _version;
		protected int _loadTime;

		public BundleLocationRecord (string i_id, string i_url, int i_version, int i_loadTime)
		{
			_id = i_id;
			// URLs starting with http in any letter case are kept. Others get the bundle folder
			// and then the base prepended, e.g. "a.unity3d" becomes base + AssetBundlePath +
			// "a.unity3d".
			_url = i_url.StartsWith ("http", true, null) ? i_url : BraveBexLoader._BuildUrl (_baseDataURL, BraveBexLoader.AssetBundlePath + i_url);
			_version = i_version;
			_loadTime = i_loadTime;
		}

		public string Id { get { return _id; } }
		public string Url { get { return _url; } }
		public int Version { get { return _version; } }
		public int LoadTime { get { return _loadTime; } }
	}

	[System.Serializable]
	class BundleLoadRequest
	{
		public event BraveBexUtils.Action<AssetBundle> DataReady;

		public BundleLoadRequest ()
		{}

		public void LoadingComplete (AssetBundle i_loadedBundle)
		{
			// Runs each queued callback with the loaded bundle, in subscription order, then drops
			// them all so none can fire a second time.
			DataReady (i_loadedBundle);
			DataReady = null;	// Just in case subscribers don't unsubscribe.
		}

		// Removes all subscribers when garbage colled.
		~BundleLoadRequest ()
		{
			DataReady = null;	// delegate.
		}
	}

	/// <summary>
	/// Manifest entry for a single asset; Bundle names the bundle holding it, or is empty when the
	/// asset is read from Resources.
	/// </summary>
	[System.Serializable]
	class AssetLocationRecord : BundleLocationRecord
	{
		protected string _bundle;

		public AssetLocationRecord (string i_bundle, string i_id, string i_url, int i_version, int i_loadTime)
			: base (i_id, "", i_version, i_loadTime)
		{
			_bundle = i_bundle;
			// Replaces the URL that the base constructor built: asset URLs are joined to the base
			// only, without AssetBundlePath.
			_url = BraveBexLoader._BuildUrl (_baseDataURL, i_url);
		}

		public string Bundle { get { return _bundle; } }
	}
	#endregion

	#region --Events--
	/// <summary>
	/// Raised only at the end of ParseManifest; listeners added after that never receive it and
	/// should check IsReady instead.
	/// </summary>
	public event BraveBexUtils.Action Ready;
	#endregion

	#region --Properties--
	public bool IsReady { get { return _manifestLoaded; } }
	#endregion

	#region --Protected Members--
	protected Dictionary<string, object> _loaded;
	#endregion

	#region --Private Members--
	bool _manifestLoaded;
	Dictionary<string, BundleLocationRecord> _bundlesManifest;
	Dictionary<string, AssetLocationRecord> _assetsManifest;
	/// <summary>
	/// Holds only downloads still in flight; an entry is removed as soon as its bundle has been
	/// stored in _loaded.
	/// </summary>
	Dictionary<string, BundleLoadRequest> _bundleLoadRequests;
	#endregion

	#region --Private Static Methods--
    /// <summary>
    /// Maps the manifest's time attribute to a load-time code; matching is case-sensitive, and any
    /// unrecognized string yields loadWhenever.
    /// </summary>
    private static int _GetLoadTime (string i_loadTimeStr)
    {
        int loadTime = loadWhenever;

        if (i_loadTimeStr == "startup")
        {
            loadTime = loadAtStartup;
        }
        else if (i_loadTimeStr == "byInitialLoad")
        {
            loadTime = loadBeforeLogin;
        }
		else if (i_loadTimeStr == "byGameStart")
		{
			loadTime = loadByGameStart;
		}
		else if (i_loadTimeStr == "byWhenever")
		{
			loadTime = loadWhenever;
		}
		else if (i_loadTimeStr == "byRequest")
		{
			loadTime = loadOnlyByRequest;
		}

		return loadTime;
	}
	#endregion

	#region --Public Methods--
	#region --Unity/Monobehavior Overrides--
	void Awake ()
	{
		// The dictionaries are created before the manifest request starts, because ParseManifest
		// and RequestAssetBundle write into them.
		_loaded = new Dictionary<string, object>();
		_bundlesManifest = new Dictionary<string, BundleLocationRecord>();
		_assetsManifest = new Dictionary<string, AssetLocationRecord>();
		_bundleLoadRequests = new Dictionary<string, BundleLoadRequest>();

		GenericLoader<string> loader = new GenericLoader<string>(_baseDataURL);
		
			// With an empty request id, RequestLoad uses the URL as the id; version 0 keeps the
			// manifest text out of the loader's cache.
			StartCoroutine (loader.RequestLoad (string.Empty, _BuildUrl (_baseManifestURL, BraveBexLoader.XMLDataPath + "manifest.xml"), ParseManifest));
	}

	void Start ()
	{}

	void OnDestroy ()
	{
		// Unloads the bundles along with their Objects so we can safely reset.
		if (_loaded != null)
		{
			AssetBundle bundle = null;
			
			foreach (object asset in _loaded.Values)
			{
				bundle = asset as AssetBundle;

				if (bundle != null)
				{
					// Unload(true) also destroys the objects loaded out of each bundle; values
					// that are not AssetBundles are skipped.
					bundle.Unload(true);
				}
			}

			_loaded.Clear();
			_loaded = null;
		}
	}
	#endregion

	void ParseManifest (string i_manifestXmlText)
	{
		XMLReader reader = new XMLReader();
		XMLNode xml = reader.read(i_manifestXmlText);

		XPath xpath = new XPath();
		XMLNodeList locList = xpath.parse(xml, BundleType);

		string id = string.Empty;
		string url = string.Empty;
		int version = 0;
		int loadTime = loadWhenever;

		// Load the bundles portion.
		foreach (XMLNode loc in locList)
		{
			BraveBexLoader._ParseBundleManifestEntry (loc, out id, out url, out version, out loadTime);

			// Entries with no id, or with an id already recorded, are skipped, so the first
			// occurrence of an id wins.
			if (_HandleManifestEntryError (id, BundleType))
			{ continue; }

			_bundlesManifest[id] = new BundleLocationRecord (id, url, version, loadTime);
		}

		// Load the assets portion.
		XMLNodeList assetList = xpath.parse(xml, AssetType);
		string bundleId = string.Empty;

		foreach (XMLNode asset in assetList)
		{
			BraveBexLoader._ParseAssetManifestEntry (asset, out bundleId, out id, out url, out version, out loadTime);

			if (_HandleManifestEntryError (id, AssetType))
			{ continue; }

			_assetsManifest[id] = new AssetLocationRecord (bundleId, id, url, version, loadTime);
		}

		// Starts this bundle downloading in the background; the callback only logs, and an id
		// missing from the manifest just logs an error.
		RequestAssetBundle("XmlGameData", delegate(AssetBundle a) {
			Debug.Log ("XmlGameData was preloaded");
		});

		// Ready fires as soon as parsing ends, before the preloaded bundle has finished
		// downloading.
		_manifestLoaded = true;
		if (Ready != null)
			Ready();
	}
	#endregion

	#region --Protected Methods--
	void RequestAssetBundle (string i_bundleId, BraveBexUtils.Action<AssetBundle> callback)
	{
		if (callback == null)
		{
			Debug.LogError ("Error in RequestAssetBundle... its callback can't be null, there is no other way to get the data.  not doing it.");
			return;
		}


		// Check if this one has been requested already and is still queued up or has already been loaded.
		if (_loaded.ContainsKey (i_bundleId))
		{
			// An already loaded bundle is handed back synchronously, within this call.
			callback (_loaded[i_bundleId] as AssetBundle);
		}
		else if (_bundleLoadRequests.ContainsKey (i_bundleId))
		{
			// If it's been requested before (but not completed loading), then add this callback to its callback queue.
			_bundleLoadRequests[i_bundleId].DataReady += callback;
		}
		else if (_bundlesManifest.ContainsKey (i_bundleId))
		{
			// This is a new request and has a matching id in the manifest.
			// Setup the load request stuff first.
			BundleLoadRequest bundleLoadReq = new BundleLoadRequest();
			bundleLoadReq.DataReady += callback;
			// The request is registered before the coroutine starts, so any later request for the
			// same id takes the queuing branch.
			_bundleLoadRequests[i_bundleId] = bundleLoadReq;

			// Now do the actual load.
			BundleLocationRecord blr = _bundlesManifest[i_bundleId];
			
			// Each request gets a fresh loader, so that loader's own cache never serves later
			// calls; reuse comes from _loaded.
			GenericLoader<AssetBundle> loader = new GenericLoader<AssetBundle>(_baseDataURL);
			StartCoroutine (loader.RequestLoad (i_bundleId, blr.Url, delegate(AssetBundle a) {
				// The bundle is stored before the callbacks run, so a callback that asks for the
				// same id again is answered from _loaded.
				_loaded[i_bundleId] = a;
				_bundleLoadRequests[i_bundleId].LoadingComplete (a);
				_bundleLoadRequests.Remove (i_bundleId);
			}, blr.Version));
		}
		else
		{
			Debug.LogError ("Requested an unknown AssetBundle with ID: "+ i_bundleId + ".  Request was not responded to.");
		}
	}

	/// <summary>
	/// Passes the text of a manifest asset to callback; for an unknown id it only logs, and
	/// callback is never called.
	/// </summary>
	public void RequestTextAsset (string i_assetId, BraveBexUtils.Action<string> callback)
	{
		if (callback == null)
		{
			Debug.LogError ("Error in RequestTextAsset... its callback can't be null, there is no other way to get the data.  not doing it.");
			return;
		}

		AssetLocationRecord alr = null;
		
		if (_assetsManifest.ContainsKey (i_assetId))
		{
			alr = _assetsManifest [i_assetId];
		}
		else
		{
			Debug.LogError ("No Asset Location Record Found With Key: " + i_assetId);			
		} 

		if (alr != null)
		{
			if (alr.Bundle != string.Empty)
			{
				RequestAssetBundle (alr.Bundle, delegate(AssetBundle a) {
					// The asset id doubles as the name of the object looked up inside the bundle.
					TextAsset t = a.Load (alr.Id, typeof (TextAsset)) as TextAsset;

					if (t != null)
					{
						callback (t.text);
					}
					else
					{
						Debug.LogError ("could not find " + alr.Id + " in " + alr.Bundle + ".");
					}
				});
			}
			else
			{
				// Not in a Asset Bundle, so we will just go get it locally from Resources.
				string filePath = alr.Url.Replace (".xml", "");
	
				// Resources.Load expects a path without extension, so every ".xml" in the URL has
				// been removed, e.g. "xml/items.xml" becomes "xml/items".
				TextAsset t = Resources.Load (filePath, typeof (TextAsset)) as TextAsset;
				
				if (t != null)
				{
					callback (t.text);
				}
				else
				{
					Debug.LogError ("could not find " + filePath + " in Resources.");
				}
			}
		}
	}
	#endregion

	#region --Private Methods--
	/// <summary>
	/// Prefixes baseUrl unless i_relative starts with http, ignoring case: ("B/", "x.xml") gives
	/// "B/x.xml", while a relative beginning with "Http" is returned unchanged.
	/// </summary>
	private static string _BuildUrl (string baseUrl, string i_relative)
	{
		string url = string.Empty;

		// Build the path if its a URL Path.
		if (!i_relative.StartsWith ("http", true, null))
		{
			url += baseUrl;
		}

		url += i_relative;

		return url;
	}

	/// <summary>
	/// Returns true when the entry must be skipped, either for an empty id or for an id already
	/// stored in that type's manifest; both cases are logged.
	/// </summary>
	bool _HandleManifestEntryError (string i_id, string i_type)
	{
		bool handled = false;

		if (i_id == string.Empty)
		{
			Debug.LogError ("Found a " + i_type + " entry in the manifest with an empty or no id.  Ignoring that entry.");
			handled = true;
		}
		else if ((i_type == BundleType && _bundlesManifest.ContainsKey (i_id)) ||
				 (i_type == AssetType && _assetsManifest.ContainsKey (i_id)))
		{
			Debug.LogError ("Found a " + i_type + " entry in the manifest with the same id as another entry.  Ignoring all but one of the entries.");
			handled = true;
		}

		return handled;
	}

	static void _ParseBundleManifestEntry (XMLNode in_xml, out string out_id,  out string out_url, out int out_version, out int out_loadTime)
	{
		string bundle = string.Empty;
		// Bundle entries reuse the asset attribute parser; the bundle attribute it reads is
		// discarded.
		BraveBexLoader._ParseAssetManifestEntry (in_xml, out bundle, out out_id, out out_url, out out_version, out out_loadTime);
	}

	static void _ParseAssetManifestEntry (XMLNode in_xml, out string out_bundle, out string out_id,  out string out_url, out int out_version, out int out_loadTime)
	{
		// Any attribute that is missing keeps these defaults: empty strings, version 0 and
		// loadWhenever.
		out_bundle = out_id = out_url = string.Empty;
		out_version = 0;
		out_loadTime = loadWhenever;

		if (in_xml.attributes.ContainsKey (BundleType)) { out_bundle = in_xml.attributes[BundleType]; }
		if (in_xml.attributes.ContainsKey ("id")) { out_id = in_xml.attributes["id"]; }
		if (in_xml.attributes.ContainsKey ("url")) { out_url = in_xml.attributes["url"]; }
		// Convert.ToInt32 throws on a version that is not an integer, which stops ParseManifest at
		// this entry.
		if (in_xml.attributes.ContainsKey ("version")) { out_version = System.Convert.ToInt32 (in_xml.attributes["version"]); }
		if (in_xml.attributes.ContainsKey ("time")) { out_loadTime = _GetLoadTime (in_xml.attributes["time"]); }
	}
	#endregion
}


/// <summary>
/// Downloads one resource per RequestLoad coroutine and converts it to T; only versioned results
/// are cached, keyed by request id.
/// </summary>
public class GenericLoader<T> where T : class
{
	#region --Protected Members--
	protected string _baseDataURL;
	protected Dictionary<string, T> _loaded;
	#endregion

	#region --Public Methods--
	#region --Unity/Monobehavior Overrides--
	public GenericLoader (string i_baseDataURL = "http://assets.example/mobile/")
	{
		_baseDataURL = i_baseDataURL;
		_loaded = new Dictionary<string, T>();
	}

	~GenericLoader ()
	{
		_loaded = null;
	}
	#endregion	

	public bool FlushLoadedData (string requestID)
	{
		return _loaded.Remove (requestID);
	}

	/// <summary>
	/// Must run as a coroutine. callback is invoked on a cache hit or after a successful download
	/// that yields a non-null asset; errors are only logged.
	/// </summary>
	public IEnumerator RequestLoad (string requestID, string path, BraveBexUtils.Action<T> callback, int version = 0)
    {
		// If one is empty, we will save it by setting it to the other.
		if (requestID == string.Empty && path != string.Empty)
		{ requestID = path; }
		else if (path == string.Empty && requestID != string.Empty)
		{ path = requestID; }

		// After the swap above, ("", "p") gives both id and path "p"; if both are empty, both stay
		// empty.
		if (callback == null)
		{
			Debug.LogError ("Error in RequestLoad... its callback can't be null, there is no other way to get the data.  not doing it.");
			yield break;
		}

		if (_loaded.ContainsKey (requestID))
		{
			// If its already been loaded, just return it.
			callback (_loaded[requestID]);
		}
		else
		{
			// The Asset has not been loaded.  Get it from the server.
			string requestURL = _baseDataURL + path;

			// The path is appended to the base as it is, without _BuildUrl's http check; bundles
			// go through Unity's versioned cache, and other types are plain downloads.
			using (WWW webRequest = (typeof (T) == typeof (AssetBundle)) ?
									WWW.LoadFromCacheOrDownload (requestURL, version) :
									new WWW (requestURL))
			{
				while (!webRequest.isDone)
				{
					yield return 0;
				}

				// download has completed or timeout or something.
				if (webRequest.isDone)
				{
					if (!string.IsNullOrEmpty (webRequest.error))
					{
						// Error logging for failed loads.
						BraveBexUtils.DebugLogError ("Load failed to load a resource.   URL: " + requestURL + "  version: " + version + "   ERROR:" + webRequest.error);
					}
					else
					{
						object asset = null;

						// get the right asset variable for our specific load type.
						if (typeof (T) == typeof (string))			{ asset = webRequest.text; }
						else if (typeof (T) == typeof (AssetBundle))	{ asset = webRequest.assetBundle; }
						else if (typeof (T) == typeof (AudioClip))	{ asset = webRequest.audioClip; }
						else if (typeof (T) == typeof (byte[]))		{ asset = webRequest.bytes; }
						else if (typeof (T) == typeof (Texture2D))	{ asset = webRequest.textureNonReadable; }

						// Any T other than the five types listed leaves asset null, so nothing is
						// cached or passed to the callback.
						if (asset != null)
						{
							// if version > 0, then this was already versioned.  No need to do it again.
							if (version > 0)
							{
								_loaded[requestID] = asset as T;
							}

							callback (asset as T);
						}
					}
				}
			}
		}
	}
	#endregion
}
