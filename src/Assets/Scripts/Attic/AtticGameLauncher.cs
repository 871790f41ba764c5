/*
 * Creates and destroys the attic minigame prefab while the house game is paused.
 * enterModeFromHouse stops the house game before instantiating the prefab, and StartGameNow finds
 * the "AtticGame" object by name, so it needs the prefab to be open. Only HandleReturnToHouse
 * resumes the house game.
 */
using UnityEngine;

// Opens the attic round over the suspended house: the prefab holds the "AtticGame" object and its panels.
public class AtticGameLauncher : MonoBehaviour
{
	public static AtticGameLauncher instance;

	private const string GAME_PREFAB = "Minigames/AtticGame";

	private GlobalDataModel _globalDataModel;
	private GameObject _game;

	private void Awake() {
		// The last instance to wake becomes the static one.
		instance = this;
		_globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
	}

	public void enterModeFromHouse() {
		_globalDataModel.StopHouseGameForMinigame();
		OpenGame();
	}

	public void OpenGame() {
		_game = Instantiate(Resources.Load(GAME_PREFAB)) as GameObject;
	}

	public void StartGameNow() {
		GameObject.Find("AtticGame").GetComponent<AtticGameController>().OnBeginGame();
	}

	/// <summary>
	/// Hands over to the appraisal game without resuming the house game.
	/// </summary>
	public void transitionToVault() {
		CloseGame();
		AppraisalGameLauncher.instance.OpenGame();
	}

	public void HandleReturnToHouse() {
		CloseGame();
		_globalDataModel.ResumeHouseGameAfterMinigame();
	}

	private void CloseGame() {
		Destroy(_game);
		_game = null;
	}
}
