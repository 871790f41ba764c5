using UnityEngine;

// The quest list the HUD opens: a row (QuestListItemContainer) for each quest of QuestManager's list provider, in its
// order, and the description of the row picked.
public class QuestPanel : AFUIPanel
{
	[SerializeField] protected UIScrollList _questList;
	[SerializeField] protected SpriteText _descriptionText;
	[SerializeField] protected string _questListItemResourcePath;

	protected GameObject _questListItemPrefab;

	public override void Init()
	{
		base.Init();

		if (_questListItemPrefab == null)
		{
			_questListItemPrefab = Resources.Load(_questListItemResourcePath) as GameObject;
		}
		_questList.SetValueChangedDelegate(HandleListChanged);
	}

	public override void OnBringIn()
	{
		base.OnBringIn();

		_questList.ClearList(true);
		foreach (QuestListItem quest in QuestManager.instance.GetQuestListProvider())
		{
			QuestListItemContainer row = _questList.CreateItem(_questListItemPrefab) as QuestListItemContainer;
			row.Init(quest);
		}
		_descriptionText.Text = string.Empty;
	}

	private void HandleListChanged(IUIObject obj)
	{
		QuestListItemContainer row = _questList.SelectedItem as QuestListItemContainer;
		if (row != null)
		{
			_descriptionText.Text = row.Description;
		}
	}
}
