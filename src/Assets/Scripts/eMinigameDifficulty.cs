/// <summary>
/// Difficulty levels as ints from 1 to 3, with no zero level.
/// </summary>
public class eMinigameDifficulty {
	public const int EASY = 1;
	public const int MEDIUM = 2;
	public const int HARD = 3;
}
