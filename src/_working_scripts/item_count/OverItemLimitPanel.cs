/*
 * Reports how many items are placed against the item limit. Init fills in the count, title and
 * message, and shows the edit button only when the count is over the limit. The edit button
 * dismisses the panel and puts the house game into edit mode.
 */
using UnityEngine;
using System;

public class OverItemLimitPanel : AFUIPanel
{
    [SerializeField]
    protected SpriteText _title;
    [SerializeField]
    protected SpriteText _mainLabel;
    [SerializeField]
    protected SpriteText _itemCount;
    [SerializeField]
    protected UIButton _editButton;
    private HouseGame _houseGame;

    public override void Init()
    {
        base.Init();
        // instance from the editmode on houseGame hack
        GameObject houseGameObject = GameObject.Find("HouseGame");
        if (houseGameObject != null)
        {
            _houseGame = houseGameObject.GetComponent<HouseGame>();
        }

        int itemCount = EquipedHouseholdItemManager.instance.GetPlacedItemsCount();
        int itemLimit = Settings.MAX_ITEM_COUNT;

        _itemCount.Text = itemCount + "/" + itemLimit;

        // A count exactly at the limit takes the lower branch. For example, 130 placed with a
        // limit of 100 shows "130/100" in dark red and asks the player to sell 30, while 100 of
        // 100 says up to 0 more can be placed.
        if (itemCount > itemLimit)
        {
            _itemCount.Color = new Color(0.5f, 0.0f, 0.0f);
            _title.Text = "TOO MANY ITEMS";
            _mainLabel.Text = "Oh no, you have too many items in your house.\n" +
                              "\n" +
                              "\n" +
                              "\n" +
                              "\n" +
                              "\n" +
                              "You'll need to sell " + (itemCount - itemLimit) + " of the items in your\n" +
                              "house before you can buy any more.\n" +
                              "\n" +
                              "To sell items open Edit Mode and\n" +
                              "select items you want to sell.";
            // Hide(false) shows the edit button; the lower branch hides it with Hide(true).
            _editButton.Hide(false);
        }
        else
        {
            _itemCount.Color = new Color(0f, 0.3f, 0f);
            _title.Text = "OK FOR NOW";
            _mainLabel.Text = "You are under the item limit.\n" +
                              "\n" +
                              "\n" +
                              "\n" +
                              "\n" +
                              "\n" +
                              "\n" +
                              "You'll be able to place up to " + (itemLimit - itemCount) + " more items\n" +
                              "before you hit the limit.\n";
            _editButton.Hide(true);
        }
    }

    protected override void ButtonPressed(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

        UIButton button = ptr.targetObj as UIButton;
        if (!button || !button.enabled)
            return;
        switch (button.name.ToLower())
        {
            case "editmodebutton":
                EnterEditMode();
                break;
            case "donebutton":
                // Done dismisses only this panel, while edit mode goes through the panel manager
                // first.
                Dismiss();
                break;
            default:
                break;
        }
    }

    protected void EnterEditMode()
    {
        UIPanelManager.instance.Dismiss();
        _houseGame.EnterEdit();
    }
}
