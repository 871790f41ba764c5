using UnityEngine;

// Opens the hidden object game of one room over the suspended house: the prefab holds the "HiddenObjectGame"
// object and its panels; the controller reads sceneName when it wakes.
public class HiddenObjectGameLauncher : MonoBehaviour
{
	public static HiddenObjectGameLauncher instance;

	private const string GAME_PREFAB = "Minigames/HiddenObjectGame";

	public string sceneName;

	private GlobalDataModel _globalDataModel;
	private GameObject _game;

	private void Awake() {
		instance = this;
		_globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
	}

	public void enterModeFromHouse(string scene) {
		sceneName = scene;
		_globalDataModel.StopHouseGameForMinigame();
		_game = Instantiate(Resources.Load(GAME_PREFAB)) as GameObject;
	}

	public void StartGameNow() {
		GameObject.Find("HiddenObjectGame").GetComponent<HiddenObjectGameController>().OnBeginGame();
	}

	public void HandleReturnToHouse() {
		Destroy(_game);
		_game = null;
		_globalDataModel.ResumeHouseGameAfterMinigame();
	}
}
