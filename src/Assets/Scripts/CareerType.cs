/// <summary>
/// Members take the values 0 to 5 in the order they are declared.
/// </summary>
public class CareerType
{
	// NOTE: We can't use static members because we need all the types in our global database.
	
	public enum eCareerType {COMPUTING, FINANCE, JEWELRY, WRITING, FASHION, ART}
}
