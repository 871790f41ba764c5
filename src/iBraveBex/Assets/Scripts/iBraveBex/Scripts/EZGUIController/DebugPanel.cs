/*
 * Debug panel with fourteen action slots named op-a to op-n plus next and previous page buttons,
 * all driven by the shared DebugPanelController from EZGUIController. A slot tap runs the action
 * at the same index on the controller's current page. Slot labels are set when a button is
 * connected and again after each page change. Init also shows the build version as dotted pairs of
 * digits.
 */
using System;
using UnityEngine;

public class DebugPanel : AFUIPanel 
{
	#region Constants
	/// <summary>
	/// Must match the op-a to op-n slot buttons; DebugPanelController uses it as the page size when
	/// adding actions.
	/// </summary>
	public const int NUMBER_OF_BUTTONS = 14;
	#endregion
	#region Exported Variables
	[SerializeField]
	protected SpriteText _version;
	#endregion
	
	#region Private Class Variables
	private DebugPanelController _controller;
    #endregion

    #region Event Handling/Initialization
    public override void Init()
	{
		// Set first because RefreshButtonText, run from HandleConnectButton, dereferences it.
		this._controller = EZGUIController.debugPanelController;
		base.Init();
		
		if (_version != null)
		{
			string version = Convert.ToString(GlobalDataModel.BUILD_VERSION);
			//should be eight digits
			if(version.Length == 8)
			{
				version = version.Insert(6,".");
				version = version.Insert(4,".");
				version = version.Insert(2,".");
				_version.Text = "v" + version;
			}
			else
			{
				Debug.Log("Version Number Invalid, should have 8 digits");
			}
		}
	}

	protected override void ButtonPressed(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		
		UIButton btn = ptr.targetObj as UIButton;
		if (btn == null
		    || !btn.enabled)
		{
			return;
		}

        switch (btn.name.ToLower())
        {
            // Slot letters map in order to indexes 0 to 13 on the current page; empty slots do
            // nothing in PressButton.
            case "op-a":
                this._controller.PressButton(0);
                break;
            case "op-b":
                this._controller.PressButton(1);
                break;
            case "op-c":
                this._controller.PressButton(2);
                break;
            case "op-d":
                this._controller.PressButton(3);
                break;
            case "op-e":
                this._controller.PressButton(4);
                break;
            case "op-f":
                this._controller.PressButton(5);
                break;
            case "op-g":
                this._controller.PressButton(6);
                break;
            case "op-h":
                this._controller.PressButton(7);
                break;
            case "op-i":
                this._controller.PressButton(8);
                break;
            case "op-j":
                this._controller.PressButton(9);
                break;
            case "op-k":
                this._controller.PressButton(10);
                break;
            case "op-l":
                this._controller.PressButton(11);
                break;
            case "op-m":
                this._controller.PressButton(12);
                break;
            case "op-n":
                this._controller.PressButton(13);
                break;
            // Page buttons go through ChangePage here, so the labels refresh after the switch.
            case "nextpagebutton":
                ChangePage(1);
                break;
            case "previouspagebutton":
                ChangePage(-1);
                break;

			default:
				break;
		}
	}

    #endregion

    #region Helper Functions

    /**
     * we still have to call this to set the button's text.
     */
    protected override System.Collections.IEnumerator HandleConnectButton(UIButton btn)
    {
        // Labels the slot from the current page before the base connection logic runs.
        RefreshButtonText(btn);
        return base.HandleConnectButton(btn);
    }
	
    protected void RefreshButtonText(UIButton btn)
    {
        // Names other than op-a to op-n, including the page buttons, keep their text.
        switch (btn.name.ToLower())
        {
            case "op-a":
                btn.Text = this._controller.ButtonText(0);
                break;
            case "op-b":
                btn.Text = this._controller.ButtonText(1);
                break;
            case "op-c":
                btn.Text = this._controller.ButtonText(2);
                break;
            case "op-d":
                btn.Text = this._controller.ButtonText(3);
                break;
            case "op-e":
                btn.Text = this._controller.ButtonText(4);
                break;
            case "op-f":
                btn.Text = this._controller.ButtonText(5);
                break;
            case "op-g":
                btn.Text = this._controller.ButtonText(6);
                break;
            case "op-h":
                btn.Text = this._controller.ButtonText(7);
                break;
            case "op-i":
                btn.Text = this._controller.ButtonText(8);
                break;
            case "op-j":
                btn.Text = this._controller.ButtonText(9);
                break;
            case "op-k":
                btn.Text = this._controller.ButtonText(10);
                break;
            case "op-l":
                btn.Text = this._controller.ButtonText(11);
                break;
            case "op-m":
                btn.Text = this._controller.ButtonText(12);
                break;
            case "op-n":
                btn.Text = this._controller.ButtonText(13);
                break;

			default:
				break;
        }
    }

    /// <summary>
    /// updated button text on change page
    /// </summary>
    /// <param name="direction"></param>
    public void ChangePage(int direction)
    {
        // The controller switches first, so the labels read from the new page.
        this._controller.ChangePage(direction);
        //refresh the text on all the buttons
        Transform[] transforms = this.thisGameObject.GetComponentsInChildren<Transform>();
        foreach (Transform xform in transforms)
        {
            UIButton btn = xform.GetComponent<UIButton>();
            if (btn != null)
            {
                this.RefreshButtonText(btn);
            }
        }
    }

    #endregion
}
