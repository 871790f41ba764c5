/// <summary>
/// Integer codes for the six career kinds, numbered 0 to 5.
/// </summary>
public class eCareerType  {
	public const int computing = 0;
	public const int finance = 1;
	public const int jewelry = 2;
	public const int writing = 3;
	public const int fashion = 4;
	public const int art = 5;
}
