/*
 * Keeps one launcher that can be reached from anywhere and moves play between the house, the vault
 * and the attic. enterModeFromHouse suspends the house and then opens the round.
 * HandleReturnToHouse closes it and resumes the house, so the two calls come as a pair.
 */
using UnityEngine;

// Opens the vault (appraisal) round over the suspended house: the prefab holds the "AppraisalGame" object and its panels.
public class AppraisalGameLauncher : MonoBehaviour
{
	public static AppraisalGameLauncher instance;

	private const string GAME_PREFAB = "Minigames/AppraisalGame";

	private GlobalDataModel _globalDataModel;
	private GameObject _game;

	private void Awake() {
		instance = this;
		_globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
	}

	public void enterModeFromHouse() {
		_globalDataModel.StopHouseGameForMinigame();
		OpenGame();
	}

	/// <summary>
	/// Opens the round without touching the house, for a caller that has already suspended it.
	/// </summary>
	public void OpenGame() {
		_game = Instantiate(Resources.Load(GAME_PREFAB)) as GameObject;
	}

	public void StartGameNow() {
		GameObject.Find("AppraisalGame").GetComponent<AppraisalGameController>().OnBeginGame();
	}

	/// <summary>
	/// The house stays suspended; only the attic's prefab takes the place of this one.
	/// </summary>
	public void transitionToAttic() {
		CloseGame();
		AtticGameLauncher.instance.OpenGame();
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
