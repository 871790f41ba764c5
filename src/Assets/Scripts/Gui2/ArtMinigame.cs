/*
 * Runs a timed jigsaw minigame panel. Init creates a child Timer whose delay grows with
 * difficulty, finds the progress bar, and wires the puzzle's win callback to GameWon.
 * PlayNowButtonPressed resets and starts the timer, fills the bar and loads a new puzzle image,
 * and Update then drains the bar each frame while nowPlaying is set. The round ends through
 * GameWon when the puzzle calls back, or through TimeUp when the timer fires, and both re-enable
 * the play button. Init must run before the play button is pressed, since it creates the timer and
 * finds the bar.
 */
using UnityEngine;
using System;

public class ArtMinigame : MinigamePanel {

	public ArtJigsawPuzzle jigsawPuzzle;
	public PackedSprite youWonSprite;
	public SpriteText howToPlayText;
	public UIButton playNowButton;

	protected UIProgressBar progressBar;

	private Timer timer;

	private bool nowPlaying;

	private int difficulty = 1;

	private void SetupDisplay() {
		howToPlayText.Hide( true );
	}


	private void ShowYouWonSprite() {
		youWonSprite.Hide(false);
		Invoke("HideYouWonSprite", 0.7f);	
	}

	private void HideYouWonSprite() {
		youWonSprite.Hide(true);
	}


	public void PlayNowButtonPressed() {
		OnPlayClick();
		nowPlaying = true;
		progressBar.gameObject.SetActive( true );
		progressBar.Value = 1.0f;
		timer.reset();
		timer.start();
		playNowButton.controlIsEnabled = false;

		jigsawPuzzle.SetNewImage();	
		jigsawPuzzle.Restart();
	}

	public void NoThanksButtonPressed() {
		OnSkipClick();
		FinishGame(false);
		UIPanelManager.instance.Dismiss();
	}

	public bool GameWon() {
		nowPlaying = false;
		timer.stop();
		EndGame(timer);

		playNowButton.controlIsEnabled = true;

		return true;
	}

	protected override bool WinCondition {
		get {
			return jigsawPuzzle.solved;
		}
	}

	protected void FinishGame(bool wongame) {
		if (wongame) {
		}
	}

	protected void TimeUp(Timer timer) {
		EndGame(timer);

		jigsawPuzzle.Disable();
		nowPlaying = false;
		progressBar.Value = 0.0f;
		playNowButton.controlIsEnabled = true;
	}


	public override void Init() {
		base.Init();
		// Screens narrower than an aspect of 1.4 (4:3 is about 1.33) shrink the panel by 5%.
		if (Camera.main.aspect < 1.4f) {
			transform.localScale *= 0.95f;
		}

		progressBar = transform.Find("Timer").GetComponent<UIProgressBar> ();
		progressBar.gameObject.SetActive (false);

		GameObject timerObj = new GameObject("ArtMinigameTimer");
		timerObj.transform.parent = gameObject.transform;
		timer = (Timer)timerObj.AddComponent(typeof(Timer));
		timer.call = new BraveBexUtils.Action<Timer> (TimeUp);
		// With the default difficulty of 1 this gives 45 + 30 = 75, and each further level adds
		// 30.
		timer.delay = 45 + 30 * difficulty;

		howToPlayText.Hide(false);
		youWonSprite.Hide(true);

		jigsawPuzzle.GameWonCallback = new BraveBexUtils.Func<bool> (GameWon);
		jigsawPuzzle.SetDifficulty (difficulty);
	}

	private void Update () {
		if (nowPlaying) {
			// The bar runs from 1 down to 0 as the timer's fraction rises, so 0.25 elapsed shows
			// 0.75.
			progressBar.Value = 1.0f - timer.getTimeAsPercent();	
		}
	}
}
