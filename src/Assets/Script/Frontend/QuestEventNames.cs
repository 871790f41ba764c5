/// <summary>
/// Names a quest event by the action type for playing a minigame.
/// </summary>
public static class QuestEventNames
{
	public const int OnDQHiddenPlayed = eQuestActionType.playMinigame;
}
