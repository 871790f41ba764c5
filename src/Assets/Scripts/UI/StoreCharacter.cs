/*
 * Keeps one instantiated clothing object per slot under this object. Each Set call destroys the
 * slot's current piece and puts the prefab "Clothing/<key>" loaded from Resources in its place.
 * Dress fills all three slots from the character's profile.
 */
using UnityEngine;

// The store / portrait copy of a family member: previews clothing without changing the character.
public class StoreCharacter : MonoBehaviour
{
	public Character character;

	/// <summary>
	/// The piece now worn in each slot, or null before the first Set call.
	/// </summary>
	private GameObject _outfitObj;
	private GameObject _hairObj;
	private GameObject _accessoryObj;

	public void SetOutfit( string key )
	{
		_outfitObj = Wear( _outfitObj, key );
	}

	public void SetHair( string key )
	{
		_hairObj = Wear( _hairObj, key );
	}

	public void SetAccessory( string key )
	{
		_accessoryObj = Wear( _accessoryObj, key );
	}

	// Puts the character's saved clothes back on, dropping any preview.
	public void Dress()
	{
		CharacterProfile profile = character.Profile;
		// Kids use their own description strings for the same profile indices.
		bool isKid = character.CharacterType == CharacterTypes.Kid;
		SetOutfit( ProfileUtil.getDescriptionString( "outfit", profile.Outfit, profile.Sex, isKid ) );
		SetHair( ProfileUtil.getDescriptionString( "hair", profile.HairStyle, profile.Sex, isKid ) );
		SetAccessory( ProfileUtil.getDescriptionString( "accessory", profile.Accessory, profile.Sex, isKid ) );
	}

	private GameObject Wear( GameObject current, string key )
	{
		if( current != null )
		{
			// Unity destroys the old piece at the end of the frame, so it and the new one coexist
			// until then.
			Destroy( current );
		}
		GameObject prefab = Resources.Load( "Clothing/" + key, typeof(GameObject) ) as GameObject;
		GameObject piece = Instantiate( prefab ) as GameObject;
		piece.name = key;
		piece.transform.parent = transform;
		// The new piece sits at this object's origin.
		piece.transform.localPosition = Vector3.zero;
		return piece;
	}
}
