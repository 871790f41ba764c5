/*
 * Holds the house HUD's panels and buttons and toggles them for callers. It subscribes to the
 * quest manager's unfinished-quest event and the item manager's placed-count event, and rewrites
 * the quest counter and the "placed/max" item label when they fire. Both subscriptions are removed
 * on destroy.
 */
using UnityEngine;
using System.Collections;

public class HUDController : MonoBehaviour
{
    [SerializeField]
    protected UIPanelBase _topBarPanel;
    [SerializeField]
    protected UIPanelBase _topRightPanel;
    [SerializeField]
    protected ToolBarPanel _toolBarPanel;
    [SerializeField]
    protected UIPanelBase _rotatePanel;
    [SerializeField]
    protected UIButton _debugButton;
    [SerializeField]
    protected UIButton _goHomeButton;
    [SerializeField]
    protected QuestCount _questCount;
    [SerializeField]
    protected ItemCount _itemCount;
    /// <summary>
    /// Looked up in Awake, and again once per frame in Start until found.
    /// </summary>
    protected GlobalDataModel globalDataModel;

    private void Awake()
    {
        globalDataModel = BraveBexUtils.GetItSafely<GlobalDataModel>("Data Model/GlobalDataModel");
        QuestManager.instance.UpdateUnfinishedQuestCount += SetupUnfinishedQuestCount;

        EquipedHouseholdItemManager.instance.UpdatePlacedItemCount += SetupItemLimitCount;
    }

    private IEnumerator Start()
    {
        // After one frame, Start polls once per frame until the data model lookup succeeds.
        yield return null; //wait for the overall scene to dust itself off
        for(; ;)
        {
            if(globalDataModel != null)
            {
                break;
            }
            globalDataModel = BraveBexUtils.GetItSafely<GlobalDataModel>("Data Model/GlobalDataModel");
            yield return null;
        }
    }

    private void OnDestroy()
    {
        // Each unsubscribe is wrapped separately and any exception is swallowed, so a failure to
        // reach the quest manager does not stop the item-manager unsubscribe. The item manager is
        // touched only if an instance exists.
        try
        {
            QuestManager.instance.UpdateUnfinishedQuestCount -= SetupUnfinishedQuestCount;
        }
        catch(System.Exception)
        {
        }
        try
        {
            if(EquipedHouseholdItemManager.hasInstance())
            {
                EquipedHouseholdItemManager.instance.UpdatePlacedItemCount -= SetupItemLimitCount;
            }
        }
        catch(System.Exception)
        {
        }
    }

    public void ShowTopBar(bool show)
    {
        if (_topBarPanel != null)
        {
            _topBarPanel.gameObject.SetActive(show);
        }
    }

    public void ShowTopRightBar(bool show)
    {
        if (_topRightPanel != null)
        {
            _topRightPanel.gameObject.SetActive(show);
        }
    }

    public void ShowToolBar(bool show)
    {
        if (_toolBarPanel != null)
        {
            _toolBarPanel.gameObject.SetActive(show);
            // The toolbar's expand-button call gets the same flag as the toolbar's visibility.
            _toolBarPanel.hideExpandButtonAnyway(show);
        }
    }

    public void ShowRotateBar(bool show)
    {
        if (_rotatePanel != null)
        {
            _rotatePanel.gameObject.SetActive(show);
        }
    }

    public void ShowDebugButtonOverride(bool show)
    {
        if(_debugButton != null)
        {
            _debugButton.gameObject.SetActive(show);
            // Hiding only deactivates the button; showing it also asks the toolbar to refresh the
            // debug button's visibility.
            if(show)
            {
                _toolBarPanel.RefreshDebugButtonVisibility();
            }
        }
    }

    public void ShowGoHomeButton(bool show)
    {
        if(_goHomeButton != null)
        {
            _goHomeButton.gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// Toggles the four bars only; the debug and go-home buttons keep their current state.
    /// </summary>
    public void ShowHud(bool show)
    {
        ShowTopBar(show);
        ShowTopRightBar(show);
        ShowToolBar(show);
        ShowRotateBar(show);
    }

    public void AttachTempButton(UIButton i_button)
    {
        // Reparenting under this transform places the button in the HUD hierarchy, and it is then
        // activated.
        i_button.transform.parent = this.transform;
        i_button.gameObject.SetActive(true);
    }

    private void SetupUnfinishedQuestCount()
    {
        int orig = System.Convert.ToInt32(_questCount.Text);
        // The label is set to the manager's current unfinished count as plain digits.
        int num = QuestManager.instance.GetUnfinishedQuestCount();
        _questCount.Text = num.ToString();
    }

    public void DebugUpdateItemLimitCount()
    {
    }

    private void SetupItemLimitCount()
    {
        string orig = _itemCount.Text;
        orig = orig.Split(new char[] { '/' })[0];
        int num = System.Convert.ToInt32(orig);
        // The label is rebuilt from the manager's count. For example, 105 placed with a limit of
        // 100 gives "105/100" in dark red, and 100 gives "100/100" in dark green, the same colors
        // OverItemLimitPanel uses.
        int cur = EquipedHouseholdItemManager.instance.GetPlacedItemsCount();
        _itemCount.Text = cur.ToString() + "/" + Settings.MAX_ITEM_COUNT;
        if(cur > Settings.MAX_ITEM_COUNT)
        {
            _itemCount.Color = new Color(0.5f, 0.0f, 0.0f);
        }
        else
        {
            _itemCount.Color = new Color(0.0f, 0.3f, 0.0f);
        }
    }

    public void GoHome()
    {
        // The go-home button is repositioned by its screen placement and hidden before the data
        // model's return-home coroutine starts on this component.
        transform.Find("GoHomeButton").GetComponent<EZScreenPlacement>().PositionOnScreen();
        transform.Find("GoHomeButton").GetComponent<UIButton>().Hide(true);
        StartCoroutine(globalDataModel.prepareDataToReturnHome());
    }
}
