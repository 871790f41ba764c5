using System;
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Needs and timed actions, driven as the host drives the game. Time passes as the game means it: the
// timed actions count real milliseconds since their last use, kept by the service; a stay away is the service's
// clocks set back by that much. family.seed.json holds the user "ranch" (Dan, Eve and Fay) with no timed actions.
public class NeedsJobsTests : GameRun
{
    // eight hours pass in the house: the next tick takes a meal
    static void EightHoursPass()
    {
        // Moving the last use back by the whole wait makes the meal due now; the 1.1 s gives the
        // next tick time to run.
        TimedActionManager.instance.getActionByType(TimedActionType.CONSUME_FOOD).lastTimeUsed -= TimedActionType.CONSUME_FOOD.waitTime;
        Wait(1.1f);
    }

    // The player away for a while: the service's clocks go back by that much (the service is stopped meanwhile).
    void Away(TimeSpan time, params JsonObject[] added)
    {
        // Stopped first, so the service does not write its file while this edits it.
        FamilyService.Stop();
        JsonNode user = JsonNode.Parse(File.ReadAllText(_data))["Users"][0];
        JsonArray actions = user["TimedActions"].AsArray();
        foreach (JsonNode action in actions)
            action["LastUsed"] = (DateTime.Parse((string)action["LastUsed"], CultureInfo.InvariantCulture) - time).ToString("o");
        // Added actions go in as given, without the shift.
        foreach (JsonObject action in added)
            actions.Add(action);
        File.WriteAllText(_data, user.Root.ToJsonString());
        StartService();
    }

    [Fact]
    public void TimeInTheHouseAndADayAwayUseTheSuppliesPayCoinsAndInsuranceAndARestartKeepsThem()
    {
        Launch();
        LogIn("ranch", "pw");
        Household house = Data.houseHold;
        Assert.Equal(1600 + 100, house.BankBalance); // the day's login coins

        // buy an armchair and place it (Done leaves the edit mode)
        Tap(HUD + "ToolBarPanel/StoreButton");
        Tap("PanelManager/StorePanel/HouseholdButton");
        Tap("PanelManager/HouseholdPanel/Furniture");
        StoreListItem armchair = (StoreListItem)Array.Find(Object.FindObjectsOfType(typeof(StoreListItem)), row => ((StoreListItem)row).storeItem.uid == 410040);
        Tap(armchair.transform.Find("PurchaseButton").GetComponent<UIButton>());
        Tap("House GUI/EZGui Camera/Screen Placement/EditMode/ExitEditButton");
        // The armchair costs 200: 1700 - 200 = 1500.
        Assert.Equal(1500, house.BankBalance);

        EightHoursPass();
        // The seed's 10 less the meal.
        Assert.Equal(9, house.FoodSupply);
        Wait(20); // the batched saves

        // An insurance entry for object 440001, last used eight days ago: one whole week has
        // passed, so one payment of 50 is due.
        Away(TimeSpan.FromHours(25), new JsonObject { ["ActionType"] = 8, ["LastUsed"] = DateTime.UtcNow.AddDays(-8).ToString("s"), ["ObjectID"] = "440001" });
        Launch();
        Wait(2); // the saved login
        house = Data.houseHold;
        // Each need drops once per whole wait in the 25 hours: 25 / 8 = 3, 25 / 6 = 4, 25 / 24 =
        // 1, 25 / 2 = 12.
        Assert.Equal(1500 + 100 - 50, house.BankBalance); // login coins, a week's home insurance
        Assert.Equal("Insurance Payment", GameObject.Find("PanelManager/PopupPanel").GetComponent<PopupPanel>().titleLabel.Text);
        Assert.Equal(9 - 3, house.FoodSupply); // every 8 hours
        Assert.Equal(8 - 4, house.Cleanliness); // every 6 hours
        Assert.Equal(5 - 1, house.VitaminSupply); // every day
        Assert.Equal(80 - 12, Data.Player.UnadjEnergyForDB); // every 2 hours
        Assert.Equal(0, Data.Player.UnadjPositivesForDB); // 6 points, one every 4 hours
        Wait(20);

        // No wait has passed since the last save, so nothing more is taken and no second day's
        // coins are paid.
        Launch(); // straight back: all as it was left
        Wait(2);
        house = Data.houseHold;
        // 1550 = 1500 + 100 - 50, with the supplies and the energy left as the last run saved
        // them.
        Assert.Equal(new[] { 1550, 6, 4, 4, 68 }, new[] { house.BankBalance, house.FoodSupply, house.Cleanliness, house.VitaminSupply, Data.Player.UnadjEnergyForDB });
        Assert.Equal(1, EquipedHouseholdItemManager.instance.GetPlacedItemsCount());
        Assert.NotNull(GameObject.Find("House Architecture/Items/AFItem_Armchair"));
    }

    [Fact]
    public void AfterALogoutTheNextLoginsHouseholdTakesWhatComesDue()
    {
        Launch();
        LogIn("ranch", "pw");
        Tap(HUD + "ToolBarPanel/SettingsButton");
        Tap("PanelManager/SettingsPanel/LogoutButton");
        Tap("PanelManager/PopupPanel/RightButton");
        Wait(1);
        // A meal is still taken after this second login, so the timed actions count for the new
        // login's household.
        LogIn("ranch", "pw");

        EightHoursPass();
        Assert.Equal(9, Data.houseHold.FoodSupply);
    }

    [Fact]
    public void ASupplyDropsItsStepForEveryWaitPassedAndAOneShotWaitCountsOnce()
    {
        TextAsset settings = (TextAsset)Resources.Load("xml/settings", typeof(TextAsset));
        // Loaded from the resources directly, since no game is launched in this test.
        Settings.init(new XMLReader().read(settings.text));

        // 25 hours hold 3 whole 8-hour waits, each one step down; 7.9 hours hold none.
        Assert.Equal(-3, Since(TimedActionType.CONSUME_FOOD, "default", TimeSpan.FromHours(25)).factoredValue);
        Assert.Equal(0, Since(TimedActionType.CONSUME_FOOD, "default", TimeSpan.FromHours(7.9)).factoredValue);
        // The login coins count once, though three days have passed.
        Assert.Equal(1, Since(TimedActionType.GIVE_LOGIN_COINS, "default", TimeSpan.FromDays(3)).usesSinceLastUpdate);
        Assert.Equal(0, Since(TimedActionType.PAY_INSURANCE, "440001", TimeSpan.FromDays(6)).usesSinceLastUpdate); // weekly
        // 15 days hold 2 whole weeks.
        Assert.Equal(2, Since(TimedActionType.PAY_INSURANCE, "440001", TimeSpan.FromDays(15)).usesSinceLastUpdate);
    }

    static TimedAction Since(TimedActionType type, string objectId, TimeSpan time)
    {
        TimedAction action = new TimedAction(type, objectId);
        // lastTimeUsed holds milliseconds since the Unix epoch in UTC.
        action.lastTimeUsed = (DateTime.UtcNow - time - new DateTime(1970, 1, 1)).TotalMilliseconds;
        return action;
    }
}
