// A toggle button whose state the game sets (quest checkbox, pipe tiles).
public class AFUIStateToggleBtn : UIStateToggleBtn {

	public void SetState( int s ) {
		SetToggleState( s );
	}
}
