/*
 * Drives fires, repairs, insurance and claims through the Debug panel and the popups, and checks
 * the balance against ranch's 1700 coins at login. Worked sums: a repair costs 600 (1700 to 1100);
 * home insurance costs 50 (1700 to 1650), and a claim leaves that balance as it is; 40 coins less
 * 30 for car insurance leaves 10, too few for home insurance or a repair. Fire opens the Debug
 * panel, fires op-j and closes the panel, so only the disaster popup is left open. BringIn calls
 * the panel manager inside a frame and then waits for the panel to come in.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Disasters and insurance, driven as the host drives the game, with the user "ranch" (1700 coins at login).
public class DisasterJobsTests : GameRun
{
    const string ITEMS = "House Architecture/Items/";
    const string DISASTER = "PanelManager/DisasterPopupPanel/";

    static void Fire()
    {
        Tap(HUD + "ToolBarPanel/DebugButton");
        Tap("PanelManager/DebugPanel/op-j");
        Tap("PanelManager/DebugPanel/CloseButton");
    }

    static void BringIn(string panel)
    {
        EngineLoop.Step(() => UIPanelManager.instance.BringIn(panel));
        Wait(0.1f);
    }

    [Fact]
    public void AFireSwapsTheItemIsKeptAfterARestartAndItsRepairRestoresIt()
    {
        Launch();
        LogIn("ranch", "pw");
        GameObject fireplace = GameObject.Find(ITEMS + "AFItem_Fireplace");
        Fire();
        Assert.Equal("Fire!", Text(DISASTER + "PopupLabel"));
        // Unity's == is true for a destroyed object, but Assert.Null is not, so the check uses ==.
        Assert.True(fireplace == null); // swapped for its fire-damaged self
        Assert.Contains(DisasterType.FIRE.uid, Data.houseHold.activeItems);
        Tap(DISASTER + "IgnoreButton");
        Assert.Null(GameObject.Find("PanelManager/DisasterPopupPanel"));
        Wait(2);

        // Launch alone, with no LogIn, so the fire must come back from saved state and not from
        // the first session.
        Launch(); // the saved login
        Wait(2);
        Assert.True(Data.houseHold.hasDisaster(DisasterType.FIRE));
        Assert.Null(GameObject.Find("PanelManager/DisasterPopupPanel"));
        // The old reference went stale at the restart, so the item is looked up again; the repair
        // then swaps it out too, so this reference is null and a new fireplace exists.
        fireplace = GameObject.Find(ITEMS + "AFItem_Fireplace");
        Click(ITEMS + "AFItem_Fireplace");
        Tap(DISASTER + "RepairButton");
        Assert.Equal("Item Repaired!", HousePopupTitle);
        Assert.Equal(1700 - 600, Data.houseHold.BankBalance);
        Assert.False(Data.houseHold.hasDisaster(DisasterType.FIRE));
        Assert.True(fireplace == null);
        Assert.NotNull(GameObject.Find(ITEMS + "AFItem_Fireplace"));
    }

    [Fact]
    public void HomeInsuranceBoughtFromItsPanelIsPaidForAndSettlesAFireThroughAClaim()
    {
        Launch();
        LogIn("ranch", "pw");
        BringIn("InsurancePanel");
        Assert.Equal("Home Insurance: 50 coins every 7 days", Control<UIButton>("PanelManager/InsurancePanel/homeInsurance").Text);
        Tap("PanelManager/InsurancePanel/homeInsurance");
        Wait(1); // the service's reply
        Assert.Equal(1700 - 50, Data.houseHold.BankBalance);
        Assert.True(Data.houseHold.hasInsuranceType(InsuranceType.HOME_INSURANCE));
        Assert.False(Control<UIButton>("PanelManager/InsurancePanel/homeInsurance").controlIsEnabled);
        // Zero uses means the first payment was taken at purchase and the next is not due yet.
        Assert.Equal(0, TimedActionManager.instance.getAction(TimedActionType.PAY_INSURANCE, "440001").usesSinceLastUpdate); // next due in a week
        Wait(1);
        Assert.Contains("\"440001\"", File.ReadAllText(_data)); // the payments' timed action, kept by the service
        Assert.Contains(450006L, Data.You.OwnedItems); // Peace of Mind
        Tap("PanelManager/InsurancePanel/CloseButton");

        Fire();
        Tap(DISASTER + "ClaimButton");
        Assert.Equal("ClaimScreen", CurrentPanel);
        Tap("PanelManager/ClaimScreen/ClaimButton");
        Assert.False(Data.houseHold.hasDisaster(DisasterType.FIRE));
        // Still 1650 after the claim: the insurer repaired the item and no repair cost was taken
        // from the bank.
        Assert.Equal(1700 - 50, Data.houseHold.BankBalance);
    }

    [Fact]
    public void ShortOfCoinsOrCoverTheDisasterStaysAndInsuranceIsRefused()
    {
        Launch();
        LogIn("ranch", "pw");
        // Adds 40 - 1700 = -1660, which leaves exactly 40 coins.
        Data.houseHold.AddToBankBalance(40 - 1700);
        BringIn("InsurancePanel");
        Tap("PanelManager/InsurancePanel/carInsurance"); // 30 coins: car insurance does not cover the house
        Wait(1);
        Tap("PanelManager/InsurancePanel/homeInsurance");
        Assert.Equal("Purchase Denied", HousePopupTitle);
        Assert.False(Data.houseHold.hasInsuranceType(InsuranceType.HOME_INSURANCE));
        Tap("PanelManager/PopupPanel/CenterButton");
        Tap("PanelManager/InsurancePanel/CloseButton");

        Fire();
        Tap(DISASTER + "ClaimButton");
        Assert.Equal("No Insurance!", HousePopupTitle);
        Tap("PanelManager/PopupPanel/CenterButton");
        Click(ITEMS + "AFItem_Fireplace");
        Tap(DISASTER + "RepairButton");
        Assert.Equal("We're Sorry", HousePopupTitle);
        // 10 = 40 - 30, so neither the denied insurance nor the failed repair took any coins.
        Assert.Equal(10, Data.houseHold.BankBalance);
        Assert.True(Data.houseHold.hasDisaster(DisasterType.FIRE));
    }

    [Fact]
    public void TheWeatherCheckStrikesOnceASessionAndOnlyWhatTheHouseHas()
    {
        Launch();
        LogIn("ranch", "pw");
        Timer check = GameObject.Find("Data Model/GlobalDataModel/DisasterCheckTimer").GetComponent<Timer>();
        // 60 checks, each made due at once and given 0.1 s; Single then shows that only one of
        // them struck.
        for (int i = 0; i < 60; i++)
        {
            check.delay = 0; // the next check now
            Wait(0.1f);
        }
        Assert.Single(Data.houseHold.getDisasters());
        DisasterType struck = Data.houseHold.getDisasters()[0];
        Assert.Contains(WeatherType.WINDY.disasterEffects, effect => effect.disasterType == struck);
        // Vehicle accidents must not strike, because no vehicle is added to ranch's house here.
        Assert.DoesNotContain(struck, new[] { DisasterType.CAR_ACCIDENT, DisasterType.MOTORCYCLE_ACCIDENT, DisasterType.BOAT_ACCIDENT });
    }
}
