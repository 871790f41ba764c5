/// <summary>
/// Int codes for sex: 0 is male, 1 is female.
/// </summary>
public class eSexType  {
	public const int male = 0;
	public const int female = 1;
}
