using UnityEngine;

public class ToolBarPanel : UIPanel
{
    [SerializeField]
    protected UIButton _expandButton;
    [SerializeField]
    protected UIButton _debugButton;

    public void hideExpandButtonAnyway(bool hide)
    {
        _expandButton.Hide(hide);
    }

    // The debug button shows only in builds made with the debug menu.
    public void RefreshDebugButtonVisibility()
    {
        _debugButton.Hide((GlobalDataModel.build_flags & GlobalDataModel.BF_SHOW_DEBUG_MENU) == 0);
    }
}
