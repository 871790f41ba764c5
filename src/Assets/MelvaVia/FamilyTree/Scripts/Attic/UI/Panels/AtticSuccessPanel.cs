/*
 * Results panel for the attic game. SetStats stores the final score and the time left at the win
 * in static fields. OnBringIn later shows them through ApplyStatValues, so SetStats has to run
 * first. The bonus text shows the score above 5000, the time is shown in whole seconds, and the
 * ten vault slots get item sprites in the order getTenThings returns them. Share opens a
 * coming-soon popup; other buttons go to AtticBasePanel.
 */
using UnityEngine;
using System.Collections.Generic;

public class AtticSuccessPanel : AtticBasePanel
{
    public static int SCORE_PER_REMAINING_SECOND = 100;

    [SerializeField]
    private SpriteText _timeRemainingText;
    [SerializeField]
    private SpriteText _totalBonusesText;
    [SerializeField]
    private SpriteText _totalScoreText;
    /// <summary>
    /// Displayed as seconds after dividing by 1000.
    /// </summary>
    private static int _timeRemaining;
    private static int _totalScore;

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
        EZGUIController.AddPopup ("COMING SOON", "This feature will be available\nin a future update.");
    }

    /// <summary>
    /// Only stores the values; nothing is shown until the panel is brought in.
    /// </summary>
    public static void SetStats(int currentScore, int timeRemainingAtWin)
    {
        _totalScore = currentScore;
        _timeRemaining = timeRemainingAtWin;
    }

    private void ApplyStatValues()
    {
        if (_totalScoreText != null)
        {
            _totalScoreText.Text = string.Empty + _totalScore;
        }
        if (_totalBonusesText != null)
        {
            // The score minus 5000, so a score of 7,350 shows 2,350, and a score below 5000 shows
            // a negative number.
            _totalBonusesText.Text = string.Empty + (_totalScore - 5000);
        }
        if (_timeRemainingText != null)
        {
            // Zero or less shows "0 sec", and 1 to 1000 shows "1 sec". Larger values are divided
            // by 1000 and truncated, so 12,800 shows "12 sec".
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
                _timeRemainingText.Text = string.Empty + (int)(_timeRemaining / 1000.0) + " sec";
            }
            // Not sorted, unlike the appraisal panel. It needs ten items and vault_0 to vault_9 in
            // the scene, and the slots are only filled when the time text exists.
            List <AtticGameController.Item_Placement> tenThings = AtticGameController.getTenThings();
            for (int i = 0; i < 10; i++)
            {
                GameObject vaultItem = GameObject.Find("vault_" + i);
                PackedSprite sprite = vaultItem.GetComponent("PackedSprite") as PackedSprite;
                sprite.PlayAnim(0);
                // Item number n shows frame 49 - n, so item 3 shows frame 46.
                sprite.SetCurFrame(50 - tenThings[i].number - 1);
            }
        }
    }
    #endregion
}
