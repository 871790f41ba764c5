/*
 * PopupData bundles the values of a popup, and PopupPanel is the reusable dialog that shows them.
 * Start attaches ButtonPressed to all three buttons once. Each Init sets the texts, shows buttons
 * according to the label count and attaches the caller's handlers, after detaching the previous
 * call's handlers so they do not pile up. A tap on a button labelled close, done, ok, ignore or
 * cancel (any case) dismisses the panel. Dismiss then detaches the caller's handlers, runs the
 * close handler after the exit transition and, for queued popups, tells EZGUIController to remove
 * it.
 */
using UnityEngine;

/// <summary>
/// Carries the same values PopupPanel.Init takes apart from the queue flag; every field is public
/// and starts as null.
/// </summary>
public class PopupData
{
    public string title = null;
    public string message = null;
    public string[] buttonLabels = null;
    public BraveBexUtils.Action closeHandler = null;
    public EZInputDelegate[] buttonHandlers = null;

    public PopupData(string title, string message, string[] buttonLabels, BraveBexUtils.Action closeHandler, EZInputDelegate[] buttonHandlers)
    {
        this.title = title;
        this.message = message;
        this.buttonLabels = buttonLabels;
        this.closeHandler = closeHandler;
        this.buttonHandlers = buttonHandlers;
    }
}

public class PopupPanel : UIPanel
{
    [SerializeField] protected SpriteText _titleLabel;
    [SerializeField] protected SpriteText _mainLabel;

    [SerializeField] protected UIBtnChangePanel _leftButton;
    [SerializeField] protected UIBtnChangePanel _centerButton;
    [SerializeField] protected UIBtnChangePanel _rightButton;

    /// <summary>
    /// Handlers from the latest Init, kept so RemoveButtonHandlers can detach exactly these before
    /// the next Init or on Dismiss.
    /// </summary>
    protected EZInputDelegate[] _buttonHandlers = null;
    /// <summary>
    /// Run once when the exit transition ends, then cleared.
    /// </summary>
    protected BraveBexUtils.Action _closeHandler = null;

    /// <summary>
    /// When true, Dismiss also calls EZGUIController.RemovePopup; every Init overwrites it.
    /// </summary>
    bool queued = true;

    //*****************************
    // Property
    //*****************************
    public SpriteText titleLabel
    {
        get
        {
            return _titleLabel;
        }
        set
        {
            _titleLabel = value;
        }
    }

    public SpriteText mainLabel
    {
        get
        {
            return _mainLabel;
        }
        set
        {
            _mainLabel = value;
        }
    }

    public UIBtnChangePanel leftButton
    {
        get
        {
            return _leftButton;
        }
        set
        {
            _leftButton = value;
        }
    }

    public UIBtnChangePanel centerButton
    {
        get
        {
            return _centerButton;
        }
        set
        {
            _centerButton = value;
        }
    }

    public UIBtnChangePanel rightButton
    {
        get
        {
            return _rightButton;
        }
        set
        {
            _rightButton = value;
        }
    }

    //*****************************
    // MonoBehaviour Functions
    //*****************************
    bool started = false;

    public override void Start()
    {
        base.Start();

        // base.Start runs on every call, but the wiring below runs only once, so ButtonPressed is
        // never attached twice to the same button.
        if (started)
        {
            return;
        }
        
        started = true;

        // Missing references are only logged here and Start carries on.
        if (_titleLabel == null)
        {
            Debug.LogError("Title Label Not Set In PopupPanel: " + name);
        }

        if (_mainLabel == null)
        {
            Debug.LogError("Main Label Not Set In PopupPanel: " + name);
        }

        //setting up buttons
        if (_leftButton == null)
        {
            Debug.LogError("Left Button Not Set In PopupPanel: " + name);
        }
        else
        {
            _leftButton.AddInputDelegate(ButtonPressed);
        }

        if (_centerButton == null)
        {
            Debug.LogError("Center Button Not Set In PopupPanel: " + name);
        }
        else
        {
            _centerButton.AddInputDelegate(ButtonPressed);
        }

        if (_rightButton == null)
        {
            Debug.LogError("Right Button Not Set In PopupPanel: " + name);
        }
        else
        {
            _rightButton.AddInputDelegate(ButtonPressed);
        }
    }

    //*****************************
    // Utility Functions
    //*****************************
    public void Init(string title, string message, string[] buttonLabels, BraveBexUtils.Action closeHandler, EZInputDelegate[] buttonHandlers, bool queue)
    {
        // Init needs a non-null buttonLabels and all three button fields set, as it uses them
        // without checks; a null title or message leaves the previous text showing.
        queued = queue;

        if (_titleLabel != null && title != null)
        {
            titleLabel.Text = title;
        }
        if (_mainLabel != null && message != null)
        {
            mainLabel.Text = message;
        }

        // Detaching the last Init's handlers first keeps a reused popup from firing old callbacks
        // alongside new ones.
        RemoveButtonHandlers();
        // With a null buttonHandlers, _buttonHandlers stays null after the removal above, so no
        // caller handler is attached.
        if (buttonHandlers != null)
        {
            _buttonHandlers = buttonHandlers;
        }

        //turn off all buttons
        _leftButton.Hide(true);
        _centerButton.Hide(true);
        _rightButton.Hide(true);
        

        //set button labels
        if (buttonLabels.Length == 1)
        {
            // One label uses only the centre button. Handlers attach only when their count equals
            // the label count, so one label with two handlers attaches none.
            _centerButton.Hide(false);
            _centerButton.Text = buttonLabels[0];

            if(_buttonHandlers != null && _buttonHandlers.Length == 1)
            {
                _centerButton.AddInputDelegate(_buttonHandlers[0]);
            }
        }
        else if (buttonLabels.Length == 2)
        {
            // Two labels use the left and right buttons and leave the centre hidden.
            _leftButton.Hide(false);
            _leftButton.Text = buttonLabels[0];

            _rightButton.Hide(false);
            _rightButton.Text = buttonLabels[1];

            if(_buttonHandlers != null && _buttonHandlers.Length == 2)
            {
                _leftButton.AddInputDelegate(_buttonHandlers[0]);
                _rightButton.AddInputDelegate(_buttonHandlers[1]);
            }
        }
        else if (buttonLabels.Length == 3)
        {   
            // With three labels, an empty string keeps that slot hidden, e.g. {"NO", "", "YES"}
            // shows only left and right. Handlers still attach by position to all three buttons.
            if(buttonLabels[0] != string.Empty)
            {
                _leftButton.Hide(false);
                _leftButton.Text = buttonLabels[0];
            }
            
            if(buttonLabels[1] != string.Empty)
            {
                _centerButton.Hide(false);
                _centerButton.Text = buttonLabels[1];
            }
                
            if(buttonLabels[2] != string.Empty)
            {
                _rightButton.Hide(false);
                _rightButton.Text = buttonLabels[2];
            }
            
            
            if(_buttonHandlers != null && _buttonHandlers.Length == 3)
            {
                _leftButton.AddInputDelegate(_buttonHandlers[0]);
                _centerButton.AddInputDelegate(_buttonHandlers[1]);
                _rightButton.AddInputDelegate(_buttonHandlers[2]);
            }
        }
        else if (buttonLabels.Length > 3)
        {
            // More than three labels only logs, and zero labels matches no branch at all; in both
            // cases every button stays hidden.
            Debug.LogError("PopupPanel only supports a maximum 3 buttons at this time.  You tried to use " + buttonLabels.Length + " in: " + name);
        }

        // Replaces any earlier close handler, even with null.
        _closeHandler = closeHandler;
    }

    /// <summary>
    /// A handler's button is not recorded, so each stored delegate is removed from all three
    /// buttons. ButtonPressed, added in Start, stays attached.
    /// </summary>
    protected void RemoveButtonHandlers()
    {
        if (_buttonHandlers == null)
        {
            return;
        }

        foreach(EZInputDelegate del in _buttonHandlers)
        {
            _leftButton.RemoveInputDelegate(del);
            _centerButton.RemoveInputDelegate(del);
            _rightButton.RemoveInputDelegate(del);
        }

        _buttonHandlers = null;
    }

    public override void Dismiss()
    {
        RemoveButtonHandlers();

        // Registered before base.Dismiss so it is in place for the exit transition that call
        // starts.
        AddTempTransitionDelegate(ExitTransitionComplete);

        base.Dismiss();
        
        // Only popups set up with queue true are removed from the controller's queue.
        if (queued)
        {
            EZGUIController.RemovePopup();
        }
    }

    //*****************************
    // Callbacks
    //*****************************
    protected void ExitTransitionComplete(UIPanelBase panel, EZTransition transition)
    {
        // Cleared after the call so a later transition does not run the same close handler again.
        if(_closeHandler != null)
        {
            _closeHandler();
        }
        
        _closeHandler = null;
    }

    protected void ButtonPressed(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        // Targets that are not UIButtons, or are disabled, are logged and ignored.
        UIButton btn = ptr.targetObj as UIButton;
        if (btn == null || btn.enabled == false)
        {
            Debug.LogError("target object in button pressed wasn't the correct type");
            return;
        }

        // Lower-casing means "OK" and "Cancel" also dismiss. Any other label, e.g. "YES", leaves
        // the panel open and relies on the caller's handler.
        string lbl = btn.Text.ToLower();

        if( lbl == "close" ||
            lbl == "done" ||
            lbl == "ok" || 
            lbl == "ignore" ||
            lbl == "cancel")
        {
            Dismiss();
        }
    }
}
