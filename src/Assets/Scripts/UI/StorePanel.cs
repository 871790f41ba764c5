/*
 * Store panel that reacts to taps on its edit and redeem buttons, switching to house edit mode or
 * to the code redemption screen. HouseGame comes from the inspector or, failing that, from a scene
 * lookup in Awake.
 */
using UnityEngine;

public class StorePanel : AFUIPanel
{
    [SerializeField]
    protected HouseGame houseGame;

    protected override void Awake()
    {
        base.Awake();
        if (houseGame == null)
        {
            GameObject gameObj = GameObject.Find("HouseGame");
            if (gameObj != null)
            {
                houseGame = gameObj.GetComponent<HouseGame>();
            }
        }
        if (houseGame == null)
        {
            Debug.LogWarning("HouseGame not set and not found.");
        }
    }

    /// <summary>
    /// Only taps on enabled buttons count, matched by their lower-cased object name.
    /// </summary>
    protected override void ButtonPressed(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

        UIButton pressedButton = ptr.targetObj as UIButton;
        if (pressedButton == null || !pressedButton.enabled)
            return;

        switch (pressedButton.name.ToLower())
        {
        case "edit":
            EnterEditMode();
            break;
        case "redeem":
            OpenRedeemCode();
            break;
        }
    }
    protected void OpenRedeemCode()
    {
        EZGUIController.BringInCodeRedemption("StorePanel");
    }

    /// <summary>
    /// Dismisses the open panel before edit mode starts; houseGame must have been found.
    /// </summary>
    protected void EnterEditMode()
    {
        UIPanelManager.instance.Dismiss();
        houseGame.EnterEdit();
    }
}
