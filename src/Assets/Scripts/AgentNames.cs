/// <summary>
/// Holds two fixed default character names, one male and one female.
/// </summary>
public class AgentNames
{
	public const string MALE_1 = "Robert";	
	public const string FEMALE_1 = "Sarah";
}
