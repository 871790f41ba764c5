/*
 * Bundles what one character action needs: the action string, an optional Unity object,
 * orientation, UI and completion flags, the acting character and a completion callback. It is
 * marked serializable, so Unity can serialize its fields.
 */
using UnityEngine;

[System.Serializable]
public class ActionData
{
	
	public UnityEngine.Object item;
	public int charOrientation;
	public bool showActionBar;
	public bool idleWhenDone;
	public bool allowOtherActions;
	public Character character;
	public ActionCompleteHandler callBack;
	
	public string action = string.Empty;
	private int _time = -1;
	
	/// <summary>
	/// Static, so turning it on makes the time getter of every ActionData return 1500 at once,
	/// whatever its own value.
	/// </summary>
	public static bool bOverrideTime = false;
	private const int nOverrideTime = 1500;
	
	public int time
	{
		get
		{
			return bOverrideTime ? nOverrideTime : _time;
		}
		set
		{
			_time = value;
		}
	}
	
	/// <summary>
	/// Shorter constructors chain down to the three-argument one, so an omitted item is null and an
	/// omitted orientation is -1.
	/// </summary>
	public ActionData (string action)
		: this(action, null) { }
	
	public ActionData (string action, UnityEngine.Object item)
		: this(action, item, -1) { }
	
	public ActionData (string action, UnityEngine.Object item, int charOrientation)
	{
		this.action = action;
		this.item = item;
		this.charOrientation = charOrientation;
	}
	
	public override string ToString ()
	{
		return "ActionData- action: " + action + " item: " + item + " charOrientation: " + charOrientation;
	}
}
