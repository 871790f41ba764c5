/*
 * Builds child appearance data: getDescriptionString turns a clothing kind, index and sex into an
 * asset key, and getRandomChildProfile fills a new CharacterProfile with a random name and random
 * 1-based indices. Both methods treat only the Male value as male; any other sex value counts as
 * female.
 */
using UnityEngine;

public static class ProfileUtil {

	private static string[] BOY_NAMES = new string[] { "Jack", "Liam", "Noah", "Owen", "Lucas", "Ethan", "Max", "Ben", "Sam", "Leo" };
	private static string[] GIRL_NAMES = new string[] { "Emma", "Ava", "Lily", "Mia", "Zoe", "Grace", "Ella", "Chloe", "Ruby", "Anna" };

	// Asset key of a piece of clothing: "[k_]<kind>_<m|f>_<NN>", e.g. "outfit_m_03" or "k_hair_f_01".
	public static string getDescriptionString( string kind, int index, int sex, bool isKid )
	{
		string key = isKid ? "k_" : "";
		// The index is padded to at least two digits, so kind "hair", index 3, sex 1 and isKid
		// true give "k_hair_f_03", while 123 stays "123".
		key += kind + "_" + ( sex == (int)GlobalConstants.Characters.Male ? "m" : "f" ) + "_" + index.ToString( "00" );
		return key;
	}

	public static CharacterProfile getRandomChildProfile( int sex )
	{
		CharacterProfile profile = new CharacterProfile();
		profile.Sex = sex;
		if ( sex == (int)GlobalConstants.Characters.Male ) {
			profile.Name = BOY_NAMES[ Random.Range( 0, BOY_NAMES.Length ) ];
			// Integer Random.Range excludes its upper bound, so the +1 makes each index run from 1
			// through the count; a count of 4 gives 1 to 4.
			profile.BodyType = Random.Range( 1, Settings.CHILD_MALE_BODY_NUM + 1 );
			profile.HairStyle = Random.Range( 1, Settings.CHILD_MALE_HAIR_STYLE_NUM + 1 );
			profile.Outfit = Random.Range( 1, Settings.CHILD_MALE_OUTFIT_NUM + 1 );
			profile.Accessory = Random.Range( 1, Settings.CHILD_MALE_ACCESSORY_NUM + 1 );
		} else {
			profile.Name = GIRL_NAMES[ Random.Range( 0, GIRL_NAMES.Length ) ];
			profile.BodyType = Random.Range( 1, Settings.CHILD_FEMALE_BODY_NUM + 1 );
			profile.HairStyle = Random.Range( 1, Settings.CHILD_FEMALE_HAIR_STYLE_NUM + 1 );
			profile.Outfit = Random.Range( 1, Settings.CHILD_FEMALE_OUTFIT_NUM + 1 );
			profile.Accessory = Random.Range( 1, Settings.CHILD_FEMALE_ACCESSORY_NUM + 1 );
		}
		return profile;
	}
}
