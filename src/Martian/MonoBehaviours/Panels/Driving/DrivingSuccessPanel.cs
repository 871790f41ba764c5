/*
 * End-of-drive results panel. SetStats stores the run's stats, adds the earned positives, energy
 * and cleanliness to the household and writes the values into the texts; OnBringIn rewrites them
 * when the panel appears. The total score is computed on each read. The share button only shows a
 * coming-soon popup, and other buttons are passed to the base panel.
 */
#region

using System;
using UnityEngine;

#endregion

public class DrivingSuccessPanel : DrivingBasePanel
{
    /// <summary>
    /// Weights used by TotalScore.
    /// </summary>
    public const int SCORE_PER_SAFTEY_POINT = 500;
    public const int SCORE_PER_HIT = -1000;
    public const int SCORE_PER_REMAINING_SECOND = 100;

    [SerializeField]
    private SpriteText _totalScoreText;
    [SerializeField]
    private SpriteText _safetyPointsText;
    [SerializeField]
    private SpriteText _positivesEarnedText;
    [SerializeField]
    private SpriteText _energyEarnedText;
    [SerializeField]
    private SpriteText _cleanlinessEarnedText;

    private int _obstaclesHit = 0;
    private int _pointsCollected = 0;
    private int _totalScore = 0;
    private int _positivesEarned = 0;
    private int _energyEarned = 0;
    private int _cleanlinessEarned = 0;
    private float _remainingTime = 0f;

    public DrivingSuccessPanel()
    {
    }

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

    protected override void ButtonPressed(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        var button = ptr.targetObj as UIButton;
        if (button == null || !button.enabled)
        {
            return;
        }
        
        var wasHandled = false;
        var buttonName = button.name.ToLower().Replace("button", String.Empty);
        switch (buttonName)
        {
            case "share":
                OnShareButton();
                wasHandled = true;
                break;
        }

        if (!wasHandled)
        {
            base.ButtonPressed(ref ptr);
        }
    }

    private void OnShareButton()
    {
        EZGUIController.AddPopup("COMING SOON", "This feature will be available\nin a future update.");
    }

    /// <summary>
    /// Adds 500 per safety point, subtracts 1000 per hit and adds 100 per remaining second, floors
    /// the result and clamps it at 0. E.g. 3 points, 1 hit and 12.5 s give 1500 - 1000 + 1250 =
    /// 1750; 0 points, 2 hits and 5 s give -1500, shown as 0.
    /// </summary>
    public int TotalScore
    {
        get
        {
            int totalScore = Mathf.Max(0, Mathf.FloorToInt(
                (_pointsCollected * SCORE_PER_SAFTEY_POINT) +
                (_obstaclesHit * SCORE_PER_HIT) +
                (_remainingTime * SCORE_PER_REMAINING_SECOND)
            ));
            return totalScore;
        }
    }

    /// <summary>
    /// The household rewards are added on every call, so calling this twice for one run grants them
    /// twice.
    /// </summary>
    public void SetStats(int i_obstaclesHit, int i_pointsCollected, float i_remainingTime, int i_positivesEarned,
        int i_energyEarned, int i_cleanlinessEarned)
    {
        _obstaclesHit = i_obstaclesHit;
        _pointsCollected = i_pointsCollected;
        _remainingTime = i_remainingTime;

        _positivesEarned = i_positivesEarned;
        _energyEarned = i_energyEarned;
        _cleanlinessEarned = i_cleanlinessEarned;
        globalDataModel.YourHousehold.AddPositives(i_positivesEarned);
        globalDataModel.YourHousehold.AddEnergy(i_energyEarned);
        globalDataModel.YourHousehold.AddCleanliness(i_cleanlinessEarned);
        ApplyStatValues();
    }

    /// <summary>
    /// Each text is optional; a missing one is skipped.
    /// </summary>
    private void ApplyStatValues()
    {
        if (_totalScoreText != null)
        {
            _totalScoreText.Text = TotalScore + String.Empty;
        }

        if (_safetyPointsText != null)
        {
            _safetyPointsText.Text = _pointsCollected + String.Empty;
        }

        if (_positivesEarnedText != null)
        {
            _positivesEarnedText.Text = _positivesEarned + String.Empty;
        }

        if (_energyEarnedText != null)
        {
            _energyEarnedText.Text = _energyEarned + String.Empty;
        }

        if (_cleanlinessEarnedText != null)
        {
            _cleanlinessEarnedText.Text = _cleanlinessEarned + String.Empty;
        }
    }
}
