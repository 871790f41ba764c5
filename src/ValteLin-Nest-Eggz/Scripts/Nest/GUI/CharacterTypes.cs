/// <summary>
/// Kid = 2, the same value GlobalConstants.CharacterType gives Kid1 to Kid3.
/// </summary>
public static class CharacterTypes
{
	public const int Kid = 2;
}
