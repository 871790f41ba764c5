/// <summary>
/// Int codes for pet kinds: 0 is dog, 1 is cat.
/// </summary>
public class ePetType  {
	public const int dog = 0;
	public const int cat = 1;
}
