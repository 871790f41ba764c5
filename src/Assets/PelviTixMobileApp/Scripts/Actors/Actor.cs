/*
 * Wraps an AFCharacter with an integer state and a profile, both set by Init; Pos reads the
 * character's transform, so Source must be set first. Dispose destroys the game object, and
 * OnDestroy also calls Dispose.
 */
using UnityEngine;

public class Actor : MonoBehaviour, System.IDisposable
{
	int _state;
	[SerializeField]
	protected AFCharacter _source;
	CharacterProfile _profile;

	public int State { get { return _state; } set { _state = value; } }
	public CharacterProfile Profile { get { return _profile; } set { _profile = value; } }
	public Vector3 Pos { get { return _source.transform.position; } }

	public AFCharacter Source
	{
		get { return _source; }
		set { _source = value; }
	}

	public void Init ( AFCharacter source, CharacterProfile inProfile )
	{
		_source = source;
		_profile = inProfile;
	}

	public virtual void Dispose()
	{
		Destroy( gameObject );
	}

	void OnDestroy()
	{
		Dispose();
	}
}
