/*
 * Results panel for the appraisal game. The static SetStats stores the score, converts it to
 * coins, and pays them into the household bank when no skip was used and one of three reward
 * timers is due. It must run before the panel is brought in, because OnBringIn only reads the
 * static fields through ApplyStatValues. ApplyStatValues writes the texts and fills ten vault
 * slots with the placed items, cheapest first. Share only shows a coming-soon popup; other buttons
 * go to AppraisalBasePanel.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppraisalSuccessPanel : AppraisalBasePanel
{
    public static int SCORE_PER_REMAINING_SECOND = 100;

    [SerializeField]
    private SpriteText _timeRemainingText;
    [SerializeField]
    private SpriteText _totalBonusesText;
    [SerializeField]
    private SpriteText _totalScoreText;
    /// <summary>
    /// One price label per vault slot. ApplyStatValues indexes 0 to 9, so it needs at least ten
    /// entries.
    /// </summary>
    [SerializeField]
    private List <SpriteText> _prices;
    /// <summary>
    /// Static so SetStats can fill them without a panel instance. They keep the last values until
    /// SetStats is called again.
    /// </summary>
    private static int _totalScore;
    private static int _coinsEarned;

    #region Virtual




    public override void Init()
    {
        base.Init();
    }
    public override void OnBringIn()
    {
        base.OnBringIn();
        ApplyStatValues();
    }
    public override void OnDismiss()
    {
        base.OnDismiss();
    }
    #endregion

    #region Menu Controls
    protected override void ButtonPressed(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        UIButton button = ptr.targetObj as UIButton;
        if (button == null || button.enabled == false)
        {
            return;
        }
        bool accepted = false;

        string buttonName = button.name.ToLower().Replace("button", string.Empty);
        switch (buttonName) {
        case "share":
        {
            OnShareButton();
            accepted = true;
            break;
        }
        default:
        {
            break;
        }
        }

        if (!accepted)
        {
            base.ButtonPressed(ref ptr);
        }
    }

    private void OnShareButton()
	{
		EZGUIController.AddPopup("COMING SOON", "This feature will be available\nin a future update.");
    }

    /// <summary>
    /// Coins are the score divided by 50 with integer division, so 4,990 gives 99. The &amp;&amp;
    /// short-circuits: when a skip was used, isOkayToPayoutReward is never called and no timer is
    /// updated. Without a payout the coins become 0, which is what the panel then shows.
    /// </summary>
    public static void SetStats(int currentScore)
    {
        _totalScore = currentScore;
        _coinsEarned = _totalScore / 50;
        if (!AppraisalGameController.usedSkip && isOkayToPayoutReward())
        {
            GlobalDataModel gdm = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
            gdm.YourHousehold.AddToBankBalance(_coinsEarned);
        }
        else
        {
            _coinsEarned = 0;
        }
    }

    private void ApplyStatValues()
    {
        if (_totalScoreText != null)
        {
            _totalScoreText.Text = string.Empty + _totalScore;
            List <AtticGameController.Item_Placement> tenThings = AtticGameController.getTenThings();
            // Ascending by price, so slot 0 and the first price label show the cheapest item.
            tenThings.Sort((x, y) => x.price - y.price);
            // Fixed at ten, so the list needs ten items and the scene needs vault_0 to vault_9.
            // The loop sits inside the score-text check, so without that text no slot is filled.
            for (int i = 0; i < 10; i++)
            {
                GameObject vaultItem = GameObject.Find("vault_" + i);
                PackedSprite sprite = vaultItem.GetComponent("PackedSprite") as PackedSprite;
                sprite.PlayAnim(0);
                // Frames count down from the item number: item 0 shows frame 49, and item 7 shows
                // frame 42.
                sprite.SetCurFrame(50 - tenThings[i].number - 1);

                _prices[i].Text = "$" + tenThings[i].price;
            }
        }
        if (_totalBonusesText != null)
        {
            _totalBonusesText.Text = string.Empty + _coinsEarned;
        }
        if (_timeRemainingText != null)
        {
            // The text says "Your Items" after a skip and "Good job!" otherwise.
            _timeRemainingText.Text = AppraisalGameController.usedSkip ? "Your Items" : "Good job!";
        }
    }
	#endregion

	/// <summary>
	/// Calls update on the timer that was found, so that timer counts as used. Returns false when
	/// none of the three is due.
	/// </summary>
	protected static bool isOkayToPayoutReward()
	{
		TimedAction ta = isRewardAvailable();
		if(ta != null)
		{
			ta.update();
			print("PAYING OUT COINS THIS TIME! WOO! -> " + ta.timeSinceLastUse);
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Checks the three attic reward timers in order and returns the first whose timeSinceLastUse
	/// exceeds 28,800,000. A missing timer is logged and skipped. Null means no timer is due.
	/// </summary>
	protected static TimedAction isRewardAvailable()
	{
		TimedActionType[] taTypeList = new TimedActionType[]{
			TimedActionType.WAIT_FOR_ATTIC_REWARD1,
			TimedActionType.WAIT_FOR_ATTIC_REWARD2,
			TimedActionType.WAIT_FOR_ATTIC_REWARD3};

		for (int i = 0; i < 3; i++)
		{
			TimedAction ta = TimedActionManager.instance.getAction(taTypeList[i]);
			if(ta != null)
			{
				Debug.Log("TIMER[" + i + "] = " + ta.usesSinceLastUpdate + ", " +  ta.timeSinceLastUse + ", " + ta.lastTimeUsed);
				if(ta.timeSinceLastUse > 28800.0 * 1e3)
				{
					if(ta.usesSinceLastUpdate > 0) Debug.Log("Timer is good to go based on usesSinceLastUpdate: " + ta.usesSinceLastUpdate);
					if(ta.timeSinceLastUse > 28800.0 * 1e3) Debug.Log("Timer is good to go based on timeSinceLastUse " + ta.timeSinceLastUse);
					return ta;
				}
			}
			else
			{
					Debug.Log("Somehow one of your reward timers wasn't created during login! Oh no!");
			}
		}
		return null;
	}
}
