using UnityEngine;

// Shows a short text ("+500") that rises from where the controller is, then disappears. The text is the SpriteText
// on a child object.
public class FloatingTextController : MonoBehaviour {

	private const float RISE_PER_SECOND = 40.0f;
	private const float DISPLAY_TIME = 1.5f;

	// Where the text is now, relative to the controller.
	public Vector3 position;

	private SpriteText _text;
	private float _timeLeft;

	private void Awake() {
		_text = GetComponentInChildren<SpriteText>();
		_text.Hide( true );
	}

	public void displayFloatingText( string text ) {
		position = Vector3.zero;
		_text.transform.localPosition = position;
		_text.Text = text;
		_text.Hide( false );
		_timeLeft = DISPLAY_TIME;
	}

	private void Update() {
		if ( _timeLeft <= 0 ) {
			return;
		}

		_timeLeft -= Time.deltaTime;
		position.y += RISE_PER_SECOND * Time.deltaTime;
		_text.transform.localPosition = position;

		if ( _timeLeft <= 0 ) {
			_text.Hide( true );
		}
	}
}
