/*
 * Tracks when a recurring or one-shot timed action last ran. From the current UTC time in
 * milliseconds since the Unix epoch, it works out how many uses have come due and how long remains
 * until the next. update stamps the current time and raises TimedActionEvent.ActionUpdated.
 */
using System;
using UnityEngine;

public class TimedAction
{
	public double lastTimeUsed;
	public TimedActionType actionType;
	public bool updateImmediately; //flag used to determine if an action like payday should be updated immediately
	public string objectId;		   //generic id that can be used for any action needing more specificity (like an insurance moneymaker for example)
	public bool isActive = true;   //by default actions are active.

	public TimedAction (TimedActionType actionType)
	{
		this.actionType = actionType;
		this.objectId = "default";
	}
	
	public TimedAction (TimedActionType actionType, string objectId)
	{
		this.actionType = actionType;
		this.objectId = objectId;
	}

	/** Getters **/

	public float waitTime {
		// For PAY_INSURANCE, objectId must parse as an integer insurance UID, and a known
		// insurance scales the base wait by its payment interval.
		get {
			//tweak time for insurance premiums based on timed interval scale
			if (actionType == TimedActionType.PAY_INSURANCE) {
				InsuranceType insurance = InsuranceType.getTypeByUID (Convert.ToInt32 (objectId));
				if (insurance != null) {
					return actionType.waitTime * insurance.paymentInterval;
				}
			}

			return actionType.waitTime;
		}
	}

	public int timeBeforeNextUse {
		get {
			// Time left in the current interval; e.g. a waitTime of 60000 with 150000 elapsed
			// gives 60000 - 30000 = 30000.
			return (int)(waitTime - (timeSinceLastUse % waitTime));
		}
	}

	public int usesSinceLastUpdate {
		get {
			// With the same numbers, 150000 / 60000 floors to 2; a non-recurring action reports at
			// most 1.
			int usesSinceLast = (int)(timeSinceLastUse / waitTime);

			if (!actionType.isRecurring && usesSinceLast != 0) {
				usesSinceLast = 1;
			}

			return usesSinceLast;
		}
	}

	public double timeSinceLastUse {
		get {
			return (currentTime - lastTimeUsed);
		}
	}

	public void update ()
	{
		lastTimeUsed = currentTime;
		TimedActionEvent.ActionUpdated (this);
	}

	public int factoredValue {
		get {
			// The base value times the uses due, e.g. a value of 100 over 2 uses gives 200.
			return actionType.value * usesSinceLastUpdate;
		}
	}

	private double currentTime {
		get {
			DateTime origin = new DateTime (1970, 1, 1);
			TimeSpan diff = DateTime.Now.ToUniversalTime () - origin;
			return diff.TotalMilliseconds + 0.5;            //time in milliseconds since epoch;
		}
	}
	
	
	public string timeStringBeforeNextUse {
		get {
			string returnString = getTimeString (timeBeforeNextUse);
			// Logs on every read.
			Debug.Log ("t#timeBeforeNextUse is: " + timeBeforeNextUse);
			return returnString;
		}
	}

	/// <summary>
	/// Splits milliseconds into days, hours, minutes and seconds and drops zero units; e.g.
	/// 93784000 gives "1 days 2 hours 3 minutes 4 seconds " with a trailing space, and anything
	/// under one second gives "0 seconds".
	/// </summary>
	public string getTimeString (float milliseconds)
	{
		float secs = milliseconds;
		secs /= 1000;

		//get units
		int days = (int)(Math.Floor (secs / (60 * 60 * 24)));
		secs -= (days * 60 * 60 * 24);

		int hours = (int)(Math.Floor (secs / (60 * 60)));
		secs -= (hours * 60 * 60);

		int minutes = (int)(Math.Floor (secs / 60));
		secs -= (minutes * 60);

		int seconds = (int)secs;

		//build return string
		string output = string.Empty;

		if (days != 0) {
			output += days + " days ";
		}

		if (hours != 0) {
			output += hours + " hours ";
		}

		if (minutes != 0) {
			output += minutes + " minutes ";
		}

		if (seconds != 0) {
			output += seconds + " seconds ";
		}

		if (output == string.Empty) {
			output = "0 seconds";
		}

		return output;
	}
	
	public string detailedString {
		get {
			return "timeBeforeNextUse: " + timeBeforeNextUse + "\nusesSinceLastUpdate: " + usesSinceLastUpdate + "\ntimeSinceLastUse: " + timeSinceLastUse;
		}
	}

	public override string ToString ()
	{
		return "Timed Action- lastUse: " + lastTimeUsed + " type: " + actionType.toString ();
	}
	
}
