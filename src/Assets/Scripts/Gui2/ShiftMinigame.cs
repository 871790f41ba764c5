// The shift of a career without a minigame (Finance, Jewelry, Writing): the shift is worked and ends through
// the skip, paid without a bonus.
public class ShiftMinigame : MinigamePanel {

	public int difficulty = 1; // set as each game's is (MinigamePanel.SetDifficulty); nothing reads it

	/// <summary>
	/// Never won, so EndGame and the skip both pay the shift without a bonus.
	/// </summary>
	protected override bool WinCondition {
		get { return false; }
	}

	public void NoThanksButtonPressed() {
		OnSkipClick();
		UIPanelManager.instance.Dismiss();
	}
}
