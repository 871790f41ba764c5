/*
 * Base class for the attic game's menu panels. Awake finds the AtticGameController on the scene
 * object named "AtticGame" and makes it available to subclasses. ButtonPressed reacts to taps on
 * play-again, which moves on to the vault, and on quit. Subclasses handle their own buttons and
 * forward the rest here. Quit opens a YES/NO popup, and only YES dismisses the panel and popup and
 * asks AtticGameLauncher to return to the house.
 */
using UnityEngine;
using System;




public class AtticBasePanel : AFUIPanel
{
    /// <summary>
    /// Filled in Awake; it stays null, with an error logged, if no controller can be resolved.
    /// </summary>
    private AtticGameController _atticGameController;
    protected AtticGameController atticGameController
    {
        get { return _atticGameController; }
    }

    #region Unity
    protected override void Awake()
    {
        base.Awake();

        if (_atticGameController == null)
        {
            _atticGameController = GameObject.Find("AtticGame").GetComponent<AtticGameController>();
        }

        if (_atticGameController == null)
        {
            Debug.LogError("AtticGameController not set and not found.");
        }
    }

    #endregion

    #region Virtual




    public override void Init()
    {
        base.Init();
    }
    public override void OnBringIn()
    {
        base.OnBringIn();
    }
    public override void OnDismiss()
    {
        base.OnDismiss();
    }
    #endregion

    #region Menu Controls
    /// <summary>
    /// Ignores anything that is not a tap on an enabled UIButton. The lowercased object name has
    /// every "button" removed, so "QuitButton" matches "quit".
    /// </summary>
    protected override void ButtonPressed(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        UIButton button = ptr.targetObj as UIButton;
        if (button == null || button.enabled == false)
        {
            return;
        }

        string buttonName = button.name.ToLower().Replace("button", string.Empty);
        switch(buttonName)
        {
            case "playagain":
                {
                    OnPlayAgainButton();
                    break;
                }
            case "quit":
                {
                    OnQuitButton();
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    private void OnPlayAgainButton()
    {
        UIPanelManager.instance.Dismiss();
        // Play-again leads from the attic into the vault through the launcher, after the panel is
        // dismissed.
        AtticGameLauncher.instance.transitionToVault();
    }

    private void OnQuitButton()
    {
        string title = "CONFIRM";
        string desc = "\n\n\nAre you sure you would like to return to your home?";
        // NO runs the inherited CancelHandler, the blank middle slot has no handler, and YES runs
        // ConfirmQuitHandler.
        EZGUIController.AddPopup(title, desc, new string[]{"NO",string.Empty,"YES"}, new EZInputDelegate[]{CancelHandler,null,ConfirmQuitHandler});
    }

    private void ConfirmQuitHandler(ref POINTER_INFO ptr)
    {
        if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }
        UIButton button = ptr.targetObj as UIButton;
        if(button == null || button.enabled == false)
        {
            return;
        }

        // Both the panel and the popup are closed before the launcher returns to the house.
        UIPanelManager.instance.Dismiss();
        popupPanel.Dismiss();
        AtticGameLauncher.instance.HandleReturnToHouse();
    }
    #endregion
}
