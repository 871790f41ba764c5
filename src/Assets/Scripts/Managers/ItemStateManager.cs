/*
 * A lazily created singleton keeps integer states in memory, keyed by item id string.
 * SetItemAndState changes only that map, while SaveItemState also sends the value to
 * GlobalDataModel.UpdateItemState. The garden methods step the state within ePlantStage bounds,
 * save it, and enable the one child renderer for that stage. Fuel uses the same map, with a full
 * tank as the default.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ItemStateManager
{
	private static ItemStateManager _instance = null;

	// saved state per item id: garden growth, quest counters, vehicle fuel ...
	private Dictionary<string, int> _itemStates = new Dictionary<string, int>();

	public static ItemStateManager instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new ItemStateManager();
			}
			return _instance;
		}
	}

	private GlobalDataModel globalDataModel
	{
		get { return GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>(); }
	}

	public void SetItemAndState(string i_itemId, int i_state)
	{
		_itemStates[i_itemId] = i_state;
	}

	/// <summary>
	/// Unknown ids read as 0.
	/// </summary>
	public int GetItemState(string i_id)
	{
		if(_itemStates.ContainsKey(i_id))
		{
			return _itemStates[i_id];
		}
		return 0;
	}

	/// <summary>
	/// The long id becomes its decimal string, so saved values match string ids such as "1234" read
	/// back by GetItemState.
	/// </summary>
	private void SaveItemState(long i_itemId, int i_state)
	{
		_itemStates[i_itemId.ToString()] = i_state;
		globalDataModel.UpdateItemState(i_itemId, i_state);
	}

	public void SetQuestEventValue(long i_questId, int i_value)
	{
		SaveItemState(i_questId, i_value);
	}

	public void SetItemToExistingState(string i_staticItemId, GameObject i_obj)
	{
		ShowState(i_obj, GetItemState(i_staticItemId));
	}

	// shows the child named for the stage (ePlantStage names: "garden:garden", "garden:sprout" ...)
	private void ShowState(GameObject i_obj, int i_state)
	{
		if(i_obj == null)
		{
			return;
		}
		foreach(Transform child in i_obj.transform)
		{
			int stage = ePlantStage.getTypeByName(child.name);
			// Children whose names are not a stage, or that have no renderer, are left as they
			// are.
			if(stage != ePlantStage.invalid && child.renderer != null)
			{
				child.renderer.enabled = (stage == i_state);
			}
		}
	}

	public void DegradeGarden(string i_objectId, GameObject i_obj)
	{
		int state = Mathf.Max(GetItemState(i_objectId) - 1, ePlantStage.emptyPlot);
		// Convert.ToInt64 throws on a non-numeric id, so garden ids must be digits.
		SaveItemState(Convert.ToInt64(i_objectId), state);
		ShowState(i_obj, state);
	}

	// after the player gardened: grow one stage, wait before the next gardening, and start wilting again from now
	public void UpgradeGarden(string i_staticItemId, GameObject i_obj)
	{
		int state = Mathf.Min(GetItemState(i_staticItemId) + 1, ePlantStage.full);
		SaveItemState(Convert.ToInt64(i_staticItemId), state);
		ShowState(i_obj, state);

		TimedActionManager.instance.getAction(TimedActionType.WAIT_FOR_GARDEN, i_staticItemId).update();
		TimedActionManager.instance.getAction(TimedActionType.GARDEN_DEGRADE, i_staticItemId).update();
	}

	// fuel is kept as the vehicle's item state
	public int GetAvailableFuelForVehicleUID(long i_vehicleUID)
	{
		string id = i_vehicleUID.ToString();
		if(!_itemStates.ContainsKey(id))
		{
			// Unlike GetItemState, an unknown vehicle counts as full rather than 0.
			return DrivingGameController.MAX_FUEL_PER_VEHICLE;
		}
		return _itemStates[id];
	}

	public void SetAvailableFuelForVehicleUID(long i_vehicleUID, int i_fuel)
	{
		// For example, a fuel value of -5 is stored as 0.
		SaveItemState(i_vehicleUID, Mathf.Clamp(i_fuel, 0, DrivingGameController.MAX_FUEL_PER_VEHICLE));
	}
}
