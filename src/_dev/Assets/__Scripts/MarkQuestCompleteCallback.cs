/// <summary>
/// Handler receiving an int errorVal and the QuestListItem it applies to.
/// </summary>
public delegate void MarkQuestCompleteCallback(int errorVal, QuestListItem quest);
