using System.Collections.Generic;
using UnityEngine;

// The objects both scenes share: the data model, the web service and its SOAP client, the sound, the loading
// screen, the preload screen, the asset loader and the debug console. Made with the first scene and kept across
// scene loads.
public static class CommonObjects
{
	public static GlobalDataModel DataModel { get; private set; }
	public static BraveBexWebService WebService { get; private set; }
	public static BraveBexFacebookConnector FacebookConnector { get; private set; }

	public static void Build()
	{
		if( DataModel != null )
			return;

		GameObject soap = SceneKit.Make( "SoapPackage", null, typeof( SoapObject ), typeof( DontDestroyOnLoad ) );

		WebService = SceneKit.Make( "BraveBexWebService", null, typeof( DontDestroyOnLoad ) ).AddComponent<BraveBexWebService>();
		WebService.soapobject = soap;

		GameObject dataModel = SceneKit.Make( "Data Model", null, typeof( DontDestroyOnLoad ) );
		DataModel = SceneKit.Make( "GlobalDataModel", dataModel.transform ).AddComponent<GlobalDataModel>();
		SceneKit.Set( DataModel, "_afService", WebService );
		DataModel.fbFriends = new List<BraveBexFacebookUser>(); // a serialized list, as the scene holds it: empty
		FacebookConnector = SceneKit.Make( "BraveBexFacebookConnector", dataModel.transform ).AddComponent<BraveBexFacebookConnector>();

		SceneKit.Make( "SoundFXManager", null, typeof( SoundFXManager ), typeof( DontDestroyOnLoad ) );

		// LoadManager keeps itself across scenes
		LoadManager loadManager = SceneKit.Make( "LoadManager", null ).AddComponent<LoadManager>();
		SceneKit.Set( loadManager, "_loadingScreen", SceneKit.Make( "LoadingScreen", loadManager.transform ) );
		SceneKit.Set( loadManager, "_spinnySprite", SceneKit.Make( "SpinnySprite", loadManager.transform, typeof( MeshRenderer ) ).AddComponent<SpinnySprite>() );

		SceneKit.Make( "AssetLoader", null, typeof( BraveBexLoader ), typeof( DontDestroyOnLoad ) );

		BuildPreloadScreen();

		// the in-game debug console's commands
		SceneKit.Make( "DebugConsole", null, typeof( DebugConsoleScript ), typeof( DontDestroyOnLoad ) );
	}

	// The screen over the first scene: the background fitted to the screen, the loading text and the spinner; it
	// hides itself when another level loads.
	static void BuildPreloadScreen()
	{
		PreloadScreen preload = SceneKit.Make( "PreloadScreen", null, typeof( DontDestroyOnLoad ) ).AddComponent<PreloadScreen>();
		GUITexture background = SceneKit.Make( "Background", preload.transform ).AddComponent<GUITexture>();
		background.texture = new Texture2D( 960, 640 ) { name = "PreloadBackground" };
		SceneKit.Set( preload, "backgound", background );
		SceneKit.Set( preload, "loadingText", SceneKit.Label( "LoadingText", preload.transform, "Loading..." ).gameObject );
		SceneKit.Set( preload, "loadingGraphic", SceneKit.Make( "LoadingGraphic", preload.transform, typeof( MeshRenderer ) ).AddComponent<SpinnySprite>() );
	}
}
