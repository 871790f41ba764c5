/*
 * Keeps a lazily made singleton list of timed actions: loaded from the web service data at login,
 * or built as defaults for a new user, and posted back through GlobalDataModel. After
 * initFromWebServiceData, startUpdating posts the defaults held back in _unsaved and starts a
 * Timer whose tick runs updateActions once per UPDATE_INTERVAL. updateActions raises
 * ActionComplete for each ready action and marks it in _completed. When TimedActionEvent.Updated
 * fires for an action, postAction clears that mark and posts the action. Per-object actions are
 * made on demand by getAction with an object id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrinoVia.WebServices.Enums;
using BrinoVia.WebServices.ReturnObjects.Structs;

public class TimedActionManager
{
	private const float UPDATE_INTERVAL = 1.0f; // seconds between checks of the actions

	/// <summary>
	/// Created by the instance getter on first use and kept for the rest of the run.
	/// </summary>
	private static TimedActionManager _instance = null;

	/// <summary>
	/// Default actions hold at most one per type; per-object actions are told apart by type and
	/// objectId.
	/// </summary>
	private List<TimedAction> _actions = new List<TimedAction> ();
	private List<TimedAction> _completed = new List<TimedAction> (); // reported once, until restarted
	private List<TimedAction> _unsaved = new List<TimedAction> (); // started at login, not yet kept by the service
	/// <summary>
	/// Made once by startUpdating and reused at each later login.
	/// </summary>
	private Timer _updateTimer;

	public static TimedActionManager instance {
		get {
			if (_instance == null) {
				_instance = new TimedActionManager ();
			}
			return _instance;
		}
	}

	// at each login: the events are cleared when the game starts over (GlobalDataModel.StartOver)
	private void listen ()
	{
		// Removing first keeps exactly one subscription when listen runs at every login. Removing
		// a handler that is not subscribed does nothing. Without this, postAction would run twice
		// per Updated event after a second login.
		TimedActionEvent.Updated -= postAction;
		TimedActionEvent.Updated += postAction;
	}

	private GlobalDataModel globalDataModel {
		// Found by its scene path each time it is read, so it always follows the object the
		// current scene holds.
		get { return GameObject.Find ("Data Model/GlobalDataModel").GetComponent<GlobalDataModel> (); }
	}

	private double currentTime {
		get {
			DateTime origin = new DateTime (1970, 1, 1);
			TimeSpan diff = DateTime.Now.ToUniversalTime () - origin;
			// Milliseconds since the Unix epoch in UTC, the same scale that initFromWebServiceData
			// gives lastTimeUsed.
			return diff.TotalMilliseconds + 0.5;
		}
	}

	public void initFromWebServiceData (TimedActionData[] i_data)
	{
		listen ();
		// Replaced rather than kept, so actions from an earlier login are dropped.
		_actions = new List<TimedAction> ();
		_completed.Clear ();
		DateTime origin = new DateTime (1970, 1, 1);
		if (i_data != null) {
			foreach (TimedActionData data in i_data) {
				TimedActionType type = TimedActionType.getActionByTypeId (data.ActionType);
				if (type == null) {
					// An unknown type id is logged and skipped, so the remaining rows still load.
					Debug.Log ("Unknown timed action type from the server: " + data.ActionType);
					continue;
				}
				TimedAction action = new TimedAction (type, data.ObjectID);
				// For example, a LastUsed two seconds after the origin gives 2000.
				action.lastTimeUsed = (data.LastUsed - origin).TotalMilliseconds;
				_actions.Add (action);
			}
		}
		// types added since the user was created start now; the house hands them to the service (startUpdating)
		_unsaved = createDefaults ();
	}

	public void createAndPostNewUserDefaults ()
	{
		listen ();
		_actions = new List<TimedAction> ();
		_completed.Clear ();
		// A new user has no server data, so every type that is not per-object is created and
		// posted at once.
		postActions (createDefaults ());
	}

	// one action per type; the per-object ones (insurance, gardens, zen garden) are made when first asked for
	private List<TimedAction> createDefaults ()
	{
		List<TimedAction> created = new List<TimedAction> ();
		foreach (TimedActionType type in TimedActionType.allTypes) {
			// These four types are per-object; getAction(type, objectId) makes them when first
			// asked for.
			if (type == TimedActionType.PAY_INSURANCE || type == TimedActionType.GARDEN_DEGRADE || type == TimedActionType.WAIT_FOR_GARDEN || type == TimedActionType.WAIT_FOR_ZEN_RAKE) {
				continue;
			}
			if (getActionByType (type) == null) {
				created.Add (createAction (type, "default"));
				// The action is tracked in _actions as well as returned, so it counts before the
				// service saves it.
				_actions.Add (created [created.Count - 1]);
			}
		}
		return created;
	}

	// recurring actions (usage, degrading) count from now; one-shot waits (work, stork, rewards) are ready at once
	private TimedAction createAction (TimedActionType i_type, string i_objectId)
	{
		TimedAction action = new TimedAction (i_type, i_objectId);
		// Zero puts the last use at the epoch origin, so any wait has long passed.
		action.lastTimeUsed = i_type.isRecurring ? currentTime : 0;
		return action;
	}

	public void startUpdating ()
	{
		// The list is emptied after posting, so a second call does not post the same actions
		// again.
		postActions (_unsaved);
		_unsaved = new List<TimedAction> ();
		// The Timer is made only once; later calls just restart it.
		if (_updateTimer == null) {
			GameObject timerObject = new GameObject ("TimedActionManager-UpdateTimer");
			timerObject.transform.parent = globalDataModel.transform;
			_updateTimer = timerObject.AddComponent<Timer> ();
			_updateTimer.delay = UPDATE_INTERVAL;
			_updateTimer.call = onUpdateTimer;
		}
		_updateTimer.reset ();
		_updateTimer.start ();
	}

	private void onUpdateTimer (Timer i_timer)
	{
		updateActions ();
		// Re-armed after each check, so the checks repeat every UPDATE_INTERVAL.
		i_timer.reset ();
		i_timer.start ();
	}

	// every action whose wait has passed is handed to its listeners (Household), which restart it
	public void updateActions ()
	{
		// Iterates over a copy because ActionComplete listeners may change _actions, for example
		// through getAction. Changing a List while it is being enumerated throws.
		List<TimedAction> actions = new List<TimedAction> (_actions);
		foreach (TimedAction action in actions) {
			// _completed stops a ready action from being reported again on every tick until
			// postAction removes it.
			if (action.isActive && action.usesSinceLastUpdate > 0 && !_completed.Contains (action)) {
				_completed.Add (action);
				TimedActionEvent.ActionComplete (action);
			}
		}
	}

	public TimedAction getActionByType (TimedActionType i_type)
	{
		// Returns the first action of the type whatever its objectId, or null when there is none.
		return _actions.Find (action => action.actionType == i_type);
	}

	public TimedAction getAction (TimedActionType i_type)
	{
		return getActionByType (i_type);
	}

	public TimedAction getAction (TimedActionType i_type, string i_objectId)
	{
		// When no action is found, one is created and added, so this overload never returns null.
		TimedAction found = _actions.Find (action => action.actionType == i_type && action.objectId == i_objectId);
		if (found == null) {
			found = createAction (i_type, i_objectId);
			_actions.Add (found);
		}
		return found;
	}

	// restart the cooldown
	public void updateAction (TimedActionType i_type)
	{
		// Restarts only the first action of the type, does nothing when there is none, and posts
		// nothing.
		TimedAction action = getActionByType (i_type);
		if (action != null) {
			action.update ();
		}
	}

	private void postAction (TimedAction i_action)
	{
		// Clearing the mark lets updateActions report this action again once it is ready.
		_completed.Remove (i_action);
		globalDataModel.PostTimedActionData (new TimedActionData[] { buildData (i_action) }, PostResult);
	}

	private void postActions (List<TimedAction> i_actions)
	{
		// An empty list sends no request.
		if (i_actions.Count == 0) {
			return;
		}
		TimedActionData[] data = new TimedActionData[i_actions.Count];
		for (int i = 0; i < i_actions.Count; i++) {
			data [i] = buildData (i_actions [i]);
		}
		globalDataModel.PostTimedActionData (data, PostResult);
	}

	private TimedActionData buildData (TimedAction i_action)
	{
		return globalDataModel.BuildTimedActionUpdateInput (i_action.actionType.id, i_action.lastTimeUsed, i_action.objectId);
	}

	private void PostResult (int errorVal)
	{
		// A failed post is only logged; the local actions stay as they are.
		if (errorVal != (int)eBraveBexError.eBraveBexErrorSuccess) {
			Debug.Log ("PostTimedActionData failed: " + errorVal);
		}
	}
}
