using UnityEngine;
using System;

/// <summary>
/// Script that implements the success panel related logic.
/// </summary>
public class HiddenObjectSuccessPanel : HiddenObjectBasePanel
{
	/// <summary>
	/// Public-y static value representing the amount of bonus points earned per second remaining.
	/// Just shows the player where all that extra money is coming from.  Global to all scenes.
	/// </summary>
	public static int SCORE_PER_REMAINING_SECOND = 100;
	
	[SerializeField]
	private SpriteText _timeRemainingText;
	[SerializeField]
	private SpriteText _totalBonusesText;
	[SerializeField]
	private SpriteText _totalScoreText;
	[SerializeField]
	private SpriteText _coinsEarnedText;
	
	// Game play statistics are owned and managed by the game play controller.
	private static int _timeRemaining;
    private static int _totalScore;
    private static int _coinsEarned;

    public override void Init()
	{
		base.Init();
	}

	public override void OnBringIn()
	{
		base.OnBringIn();
		// The stats are read on every bring-in, so SetStats must come first.
		ApplyStatValues();
	}

    public override void OnDismiss()
	{
		base.OnDismiss();
	}

    protected override void ButtonPressed(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

		UIButton button = ptr.targetObj as UIButton;
        if (!button || !button.enabled)
            return;

		bool callBaseOnButtonPressed = false;

		string output = button.name.ToLower().Replace(@"button", String.Empty);
		switch(output)
		{
		case @"share":
			OnShareButton();
			callBaseOnButtonPressed = true;
			break;
		default:
            break;
		}
		
		if (!callBaseOnButtonPressed)
		{
			base.ButtonPressed(ref ptr);
		}
    }
	
	private void OnShareButton()
	{
		EZGUIController.AddPopup("COMING SOON", "This feature will be available\nin a future update.");
	}

	/// <summary>
	/// Supports setting the game play related statistics related to the success of the game.
	/// Must be set before this panel is ever shown or it will mess up the calculations.
	/// </summary>
	/// <param name="currentScore">Current score.</param>
	/// <param name="timeRemainingAtWin">Time remaining at win.</param>
	public static void SetStats(int currentScore, int timeRemainingAtWin)
	{
        _totalScore = currentScore;
		_timeRemaining = timeRemainingAtWin;
	}
	
	private void ApplyStatValues()
	{
		if (_totalScoreText != null)
		{
			_totalScoreText.Text = String.Empty + _totalScore;
		}
		
		if (_totalBonusesText != null)
		{
            // Anything above 5000 counts as bonus, so a score of 7300 shows 2300.
            _totalBonusesText.Text = String.Empty + (_totalScore - 5000);
		}
		
		if (_timeRemainingText != null)
		{
			// The time is in milliseconds and truncated. 4500 shows "4 sec", and any 1 to 1000
			// shows "1 sec" so time left never reads 0.
			if (_timeRemaining <= 0)
			{
				_timeRemainingText.Text = "0 sec";
			}
			else if (_timeRemaining <= 1000)
			{
				_timeRemainingText.Text = "1 sec";
			}
			else
			{
				_timeRemainingText.Text = String.Empty + _timeRemaining/1000 + " sec";
			}
		}

		if (_coinsEarnedText != null)
		{
			if (isOkayToPayoutReward())
			{
				// A score of 7300 banks 146 coins. They are paid as the panel is shown, and only
				// while a reward timer is available.
				_coinsEarned = _totalScore/50;
                GlobalDataModel gdm = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
                gdm.YourHousehold.AddToBankBalance(_coinsEarned);
			}
			else
			{
				_coinsEarned = 0;	
			}	
			
			_coinsEarnedText.Text = String.Empty + _coinsEarned;
		}
	}

	protected static bool isOkayToPayoutReward()
	{
		TimedAction timer = isRewardAvailable();
		if (timer != null)
		{
			// Called only on the timer that allowed the payout.
			timer.update();
			MonoBehaviour.print("PAYING OUT COINS THIS TIME! WOO! -> " + timer.timeSinceLastUse);
			return(true);
		}
		return false;
	}

	/// <summary>
	/// Temporary method for checking when rewards are available.
	/// </summary>
	/// <returns>the available reward timer, or null if no reward is available.</returns>
	protected static TimedAction isRewardAvailable()
	{
        string scene_name = HiddenObjectGameLauncher.instance.sceneName;
        // Capitalises the first letter, so "kitchen" builds "waitBeforeKitchenReward1". An empty
        // scene name makes Substring throw.
        scene_name = scene_name.Substring(0, 1).ToUpper() + scene_name.Substring (1);
		TimedActionType[] rewardTimerTypes = new TimedActionType[] { 
			TimedActionType.getActionByName("waitBefore" + scene_name + "Reward1"),
			TimedActionType.getActionByName("waitBefore" + scene_name + "Reward2"),
			TimedActionType.getActionByName("waitBefore" + scene_name + "Reward3") 
		};
        MonoBehaviour.print("Looking for waitBefore" + scene_name + "Reward1 and it seemed to have worked: " + rewardTimerTypes[0]);
		// The first of the three timers past the threshold is returned, and the rest are not
		// looked at.
		for(int i=0; i<3; i++)
		{
			TimedAction timer = TimedActionManager.instance.getAction(rewardTimerTypes[i]);
			if (timer != null)
			{
				MonoBehaviour.print("TIMER[" + i + "] = " + timer.usesSinceLastUpdate + ", " + timer.timeSinceLastUse + ", " + timer.lastTimeUsed);
				if (timer.timeSinceLastUse > 2.88e+7)
				{
					if (timer.usesSinceLastUpdate > 0)
					{
						MonoBehaviour.print("Timer is good to go based on usesSinceLastUpdate: " + timer.usesSinceLastUpdate);
					}
					
					if (timer.timeSinceLastUse > 2.88e+7)
					{
						MonoBehaviour.print("Timer is good to go based on timeSinceLastUse " + timer.timeSinceLastUse);
					}
					return(timer);
				}
			}
			else
				MonoBehaviour.print("Somehow one of your reward timers wasn't created during login! Oh no!");
		}
		return null;
	}
}
