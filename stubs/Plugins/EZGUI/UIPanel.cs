// Stands in for EZGUI's UIPanel: a panel (everything the scripts use is on UIPanelBase).
public class UIPanel : UIPanelBase
{
}
