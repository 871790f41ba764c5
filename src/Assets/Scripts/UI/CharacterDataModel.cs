/// <summary>
/// Groups the character type and sex enums, each with explicit integer values.
/// </summary>
public class CharacterDataModel
{
	public enum CHARACTER_TYPE
	{
		BABY = 2
	}

	public enum SEX
	{
		MALE = 0
	}
}
