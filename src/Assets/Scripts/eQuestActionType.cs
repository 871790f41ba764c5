/// <summary>
/// Integer codes for quest action kinds, numbered 0 to 17; since they are const, callers compile
/// the values in, so renumbering needs every caller rebuilt.
/// </summary>
public class eQuestActionType {
	
	public const int promotion = 0;
	public const int purchaseItem = 1;
	public const int purchaseInsurance = 2;
	public const int clean = 3;
	public const int marriage = 4;
	public const int child = 5;
	public const int marryChild = 6;
	public const int happiness = 7;
	public const int inviteFriend = 8;
	public const int visitFriend = 9;
	public const int sendGift = 10;
	public const int exercise = 11;
	public const int sendBouquet = 12;
	public const int childToCollege = 13;
	public const int childToJob = 14;
	public const int purchaseNewHouse = 15;
	public const int eatMeal = 16;
	public const int playMinigame = 17;
}
