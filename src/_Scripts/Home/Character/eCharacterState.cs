/// <summary>
/// Names each character activity state as an int constant, numbered consecutively from 0 to 21 with
/// no gaps or repeats; since these are plain consts rather than an enum, nothing in the type limits
/// an int to these 22 values.
/// </summary>
public class eCharacterState
{
	public const int idle = 0;
	public const int walking = 1;
	public const int sitting = 2;
	public const int working = 3;
	public const int raking = 4;
	public const int gardening = 5;
	public const int watching_tv = 6;
	public const int playing = 7;
	public const int eating = 8;
	public const int exercising = 9;
	public const int repairing = 10;
	public const int sweeping = 11;
	public const int dancing = 12;
	public const int talking = 13;
	public const int sleeping = 14;
	public const int swimming = 15;
	public const int showering = 16;
	public const int sellingLemonade = 17;
	public const int cooking = 18;
	public const int atFridge = 19;
	public const int washingDishes = 20;
	public const int saunaSit = 21;
}
