using UnityEngine;

// Opens the driving game for a vehicle over the suspended house: the prefab holds the "DrivingGame" object and its panels.
public class DrivingGameLauncher : MonoBehaviour
{
	public static DrivingGameLauncher instance;

	private const string GAME_PREFAB = "Minigames/DrivingGame";
	private const string VEHICLE_KEY_PREFIX = "Vehicle_";

	private GlobalDataModel _globalDataModel;
	private GameObject _game;

	void Awake()
	{
		instance = this;
		_globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
	}

	// Vehicles are the household items keyed as the VehicleController's vehicles ("Vehicle_Car").
	public static bool IsDriveable(HouseholdItemDefinition i_itemDef)
	{
		return i_itemDef.key != null && i_itemDef.key.StartsWith(VEHICLE_KEY_PREFIX);
	}

	public void HandleVehicleClickAction(string vehicleKey, long itemUid)
	{
		_globalDataModel.StopHouseGameForMinigame();
		_game = Instantiate(Resources.Load(GAME_PREFAB)) as GameObject;
		GameObject.Find("DrivingGame").GetComponent<DrivingGameController>().SetVehicleType(vehicleKey, itemUid);
	}

	public void HandleReturnToHouse()
	{
		Destroy(_game);
		_game = null;
		_globalDataModel.ResumeHouseGameAfterMinigame();
	}
}
