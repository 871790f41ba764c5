/*
 * Names the clothing slot types and maps each one to a fixed y value.
 */
using UnityEngine;

public class ClothingTypes {

	public const string SHIRT = "top";
	public const string PANTS = "bottom";
	public const string SHOES = "shoes";
	public const string OUTFIT = "outfit";
	public const string HAT = "hat";
	public const string GLASSES = "glasses";
	public const string NECKLACE = "necklace";
	public const string TIGHTS = "tights";

	/// <summary>
	/// Each type has its own value, for example -220 for a hat and -40 for shoes. An unknown type
	/// logs an error and returns 0.
	/// </summary>
	public static float getY( string type ) {
		if( type == SHIRT ) {
			return -150.0f;
		}
		else if( type == PANTS ) {
			return -70.0f;
		}
		else if( type == SHOES ) {
			return -40.0f;
		}
		else if( type == OUTFIT ) {
			return -130.0f;
		}
		else if( type == HAT ) {
			return -220.0f;
		}
		else if( type == GLASSES ) {
			return -200.0f;
		}
		else if( type == NECKLACE ) {
			return -180.0f;
		}
		else if( type == TIGHTS ) {
			return -50.0f;
		}

		Debug.LogError( "[ClothingTypes : Error] Invalid type: " + type );
		return 0.0f;
	}
}
