using UnityEngine;

// The game's start: hands the engine the builders of the scenes the code loads and of the prefabs it loads by path,
// and the scenes of the build in order (the first is level 0).
public static class GameStart
{
	public static void Install()
	{
		EngineLoop.SceneBuilder = BuildScene;
		EngineLoop.PrefabBuilder = Prefabs.Build;
		EngineLoop.Levels = new[] { "LoginCreate", "UIScene" };
	}

	static void BuildScene( string sceneName )
	{
		// the web-service test screen stands alone, without the game's data
		if( sceneName == "TestGui" )
		{
			TestGuiScene.Build();
			return;
		}
		SceneKit.Make( "GameData", null, typeof( DataLoader ) );
		switch( sceneName )
		{
		case "LoginCreate": LoginCreateScene.Build(); break;
		case "UIScene": HouseScene.Build(); break;
		}
	}

	// Starts the data catalogues once the scene's objects are in, before their scripts wake: the store's items look up
	// "GlobalDataModel", which is not found while the scene is being built.
	public class DataLoader : MonoBehaviour
	{
		void Awake()
		{
			GameData.Load();
		}
	}
}
