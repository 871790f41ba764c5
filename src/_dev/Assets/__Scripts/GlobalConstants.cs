public static class GlobalConstants
{
	// Character types as the service stores them; 3 and 4 are grown children at college / at work.
	public enum CharacterType
	{
		Player = 0,
		Spouse = 1,
		Kid1 = 2,
		Kid2 = 2,
		Kid3 = 2,
		OldChild = 5
	}

	public enum Characters
	{
		Male = 0,
		Female = 1
	}
}
