/*
 * A persistent singleton that changes scenes behind a loading screen. Load shows the screen and
 * spinner before loading the scene, and OnLevelWasLoaded hides both once any scene has loaded.
 */
using UnityEngine;

// Changes scenes behind the loading screen; lives across scenes.
public class LoadManager : MonoBehaviour
{
	public enum LoadState
	{
		LOAD_STATE_PLAY_GAME
	}

	public const string PLAY_GAME_SCENE = "UIScene";

	public static LoadManager Instance = null;

	[SerializeField] private GameObject _loadingScreen;
	[SerializeField] private SpinnySprite _spinnySprite;

	public SpinnySprite SpinnySprite
	{
		get { return _spinnySprite; }
	}

	private void Awake()
	{
		// A copy in a later scene destroys itself, so the first instance and its references stay.
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Load(LoadState state)
	{
		switch (state)
		{
		case LoadState.LOAD_STATE_PLAY_GAME:
			ShowLoadingScreen(true);
			Application.LoadLevel(PLAY_GAME_SCENE);
			break;
		}
	}

	public void ShowLoadingScreen(bool show)
	{
		_loadingScreen.SetActive(show);
		_spinnySprite.GetComponent<MeshRenderer>().enabled = show;
	}

	private void OnLevelWasLoaded(int level)
	{
		ShowLoadingScreen(false);
	}
}
