using System.Reflection;
using UnityEngine;

// Base of the career minigames: a work shift played as a game. The shift is paid once, when the game ends
// (with the bonus if it was won) or when the player skips it.
public abstract class MinigamePanel : AFUIPanel {

	public SoundFXManager soundFXManager;

	// The character working this shift; set when the shift starts and cleared once it is paid.
	public CharacterControls control;

	protected abstract bool WinCondition {
		get;
	}

	protected override void Awake() {
		base.Awake();
		soundFXManager = SoundFXManager.FindSoundFXManager();
	}

	// Each minigame keeps its own difficulty field, read when it starts.
	public void SetDifficulty( int difficulty ) {
		// Looks up a field named "difficulty" on the concrete class. A minigame without an int
		// field of that name fails here.
		FieldInfo field = GetType().GetField( "difficulty", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
		field.SetValue( this, difficulty );
	}

	public void OnPlayClick() {
		GATrackingSingleton.GenericEvent( "minigamePlay" );
	}

	public void OnSkipClick() {
		GATrackingSingleton.GenericEvent( "minigameSkip" );
		FinishShift( false );
	}

	// The game is over, won or lost: the shift is paid and the panel goes.
	public virtual void EndGame( Timer timer ) {
		FinishShift( WinCondition );
		UIPanelManager.instance.Dismiss();
	}

	protected void FinishShift( bool receivedBonus ) {
		// control is cleared once paid, so a skip followed by EndGame pays the shift only once.
		if ( control != null ) {
			control.doneWorking( new ActionData( eActionType.WORK ), receivedBonus );
			control = null;
		}

		// popups were held back while the minigame was up
		EZGUIController.minigameActive = false;
		EZGUIController.NextPopup();
	}
}
