using System.Collections;
using UnityEngine;

/// <summary>
/// Base for panels. It finds the data model on Awake, connects every child button to ButtonPressed
/// once, and calls OnBringIn and OnDismiss after their transitions end.
/// </summary>
public class AFUIPanel : UIPanel
{
    protected GlobalDataModel _globalDataModel;
    protected PopupPanel _popupPanel;
    protected GameObject _thisGameObject;

    private bool _initialized = false;

    //*****************************
    // Property
    //*****************************
    public GlobalDataModel globalDataModel
    {
        get
        {
            return _globalDataModel;
        }
        set
        {
            _globalDataModel = value;
        }
    }

    public PopupPanel popupPanel
    {
        get
        {
            if (_popupPanel == null)
            {
                // Found on first use and kept; if none is found it stays null and is looked up
                // again on the next access.
                _popupPanel = EZGUIController.FindPopupPanel();
            }
            return _popupPanel;
        }
    }

    public GameObject thisGameObject
    {
        get
        {
            return _thisGameObject;
        }
    }

    //*****************************
    // MonoBehaviour Functions
    //*****************************
    protected virtual void Awake()
    {
        _thisGameObject = gameObject;
        _globalDataModel = BraveBexUtils.GetItSafely<GlobalDataModel>("Data Model/GlobalDataModel");
    }

    public override void Start()
    {
        base.Start();

        InitOnce();
    }

    // Hook for subclasses (OnEnable is left to them: LoginPanel declares its own).
    protected virtual void OnDisable()
    {
    }

    private void OnDestroy()
    {
        // Only unhooks when Init ran, so a panel destroyed before it started leaves the buttons
        // alone.
        if (_initialized)
        {
            Dispose();
        }
    }

    //*****************************
    // Panel Functions
    //*****************************

    // One-time setup, when the panel first starts: connects every button under the panel to ButtonPressed.
    public virtual void Init()
    {
        // true includes inactive children, so buttons hidden at the start are connected too.
        // Dispose uses the same set.
        foreach (UIButton btn in _thisGameObject.GetComponentsInChildren<UIButton>(true))
        {
            StartCoroutine(HandleConnectButton(btn));
        }
    }

    // Undoes Init when the panel goes away.
    public virtual void Dispose()
    {
        foreach (UIButton btn in _thisGameObject.GetComponentsInChildren<UIButton>(true))
        {
            btn.RemoveInputDelegate(ButtonPressed);
        }
    }

    public override void BringIn()
    {
        // awake before Init, so the data model and the popup panel are found
        gameObject.SetActive(true);
        // Start also calls InitOnce; whichever comes first does the setup.
        InitOnce();

        // OnBringIn runs when the transition ends, not when BringIn returns.
        AddTempTransitionDelegate(BringInTransitionComplete);
        base.BringIn();
    }

    public override void Dismiss()
    {
        AddTempTransitionDelegate(DismissTransitionComplete);
        base.Dismiss();
    }

    // Hooks, called once the panel is in / out.
    public virtual void OnBringIn()
    {
    }

    public virtual void OnDismiss()
    {
    }

    //*****************************
    // Utility Functions
    //*****************************
    private void InitOnce()
    {
        if (!_initialized)
        {
            // Set before Init, so a call back into InitOnce from Init does not run it again.
            _initialized = true;
            Init();
        }
    }

    /// <summary>
    /// Subclasses override this to change a button before the base connects it.
    /// </summary>
    protected virtual IEnumerator HandleConnectButton(UIButton btn)
    {
        btn.AddInputDelegate(ButtonPressed);
        yield break;
    }

    //*****************************
    // Callbacks
    //*****************************

    // Every button under the panel reports here; subclasses switch on the button's name.
    protected virtual void ButtonPressed(ref POINTER_INFO ptr)
    {
    }

    // Default handler for the NO/Cancel button of a popup this panel opened: closes the popup.
    protected virtual void CancelHandler(ref POINTER_INFO ptr)
    {
        // Only taps close the popup; other pointer events are ignored.
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        popupPanel.Dismiss();
    }

    private void BringInTransitionComplete(UIPanelBase panel, EZTransition transition)
    {
        OnBringIn();
    }

    private void DismissTransitionComplete(UIPanelBase panel, EZTransition transition)
    {
        OnDismiss();
    }
}
