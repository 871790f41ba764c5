/*
 * Intro panel that explains the household item limit. Its label text is set on Init, and tapping
 * the done button brings in the item-count panel.
 */
using UnityEngine;
using System;

public class ItemLimitIntroPanel : AFUIPanel
{
    [SerializeField]
    protected SpriteText _mainLabel;

    public override void Init()
    {
        base.Init();
        if (_mainLabel != null)
        {
            _mainLabel.Text = "To improve performance in iBRAVEBEX\n" +
                              "there is now a limit on the\n" +
                              "number of total items you can\n" +
                              "have in your house.\n" +
                              "\n" + 
                              "The icon in the upper right corner\n" +
                              "shows how many items you have out\n" +
                              "of the total.";
        }
    }

    protected override void ButtonPressed(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

        UIButton button = ptr.targetObj as UIButton;
        if (!button || !button.enabled)
            return;
        // The full lower-cased name is matched here, so the button must be named DoneButton in
        // some casing.
        switch (button.name.ToLower())
        {
            case "donebutton":
                OnDoneButtonPressed();
                break;
            default:
                break;
        }
    }

    private void OnDoneButtonPressed()
    {
        // Brings in OverItemLimitPanel by name, which shows the actual count against the limit.
        UIPanelManager.instance.BringIn("OverItemLimitPanel");
    }
}
