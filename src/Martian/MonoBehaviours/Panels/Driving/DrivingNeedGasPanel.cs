/*
 * Panel that sells a full tank of gas when the player runs out of fuel. A tap on a button named
 * like "BuyGasButton" is lowercased and has "button" removed, giving "buygas". That button spends
 * 50 coins; on success it logs a tracking event, fills the current vehicle to the maximum fuel and
 * brings in the destination chooser. If the player cannot pay, an insufficient-funds popup is
 * shown. Any other tapped button goes to the base panel.
 */
#region

using System;

#endregion

public class DrivingNeedGasPanel : DrivingBasePanel
{
    private const int COST_OF_TANK_OF_GAS = 50;

    public DrivingNeedGasPanel()
    {
    }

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

    protected override void ButtonPressed(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        var button = ptr.targetObj as UIButton;
        if (button == null || !button.enabled)
        {
            return;
        }

        var wasHandled = false;
        var buttonName = button.name.ToLower().Replace("button", String.Empty);
        switch (buttonName)
        {
            case "buygas":
                OnBuyGasButton();
                wasHandled = true;
                break;
        }

        if (!wasHandled)
        {
            base.ButtonPressed(ref ptr);
        }
    }

    /// <summary>
    /// SpendMoney's return value decides the branch, so fuel is only granted once the coins are
    /// taken.
    /// </summary>
    private void OnBuyGasButton()
    {
        if (globalDataModel.YourHousehold.SpendMoney(COST_OF_TANK_OF_GAS))
        {
            GATrackingSingleton.GenericEvent("drivingGameFuelPurchase");
            ItemStateManager.instance.SetAvailableFuelForVehicleUID(drivingGameController.VehicleUID, DrivingGameController.MAX_FUEL_PER_VEHICLE);
            UIPanelManager.instance.BringIn("ChooseDrivingDestinationPanel");
        }
        else
        {
            EZGUIController.AddPopup("INSUFFICIENT FUNDS", "You need to have " + COST_OF_TANK_OF_GAS +
                " coins to purchase a full tank of gas for this vehicle.");
        }
    }
}
