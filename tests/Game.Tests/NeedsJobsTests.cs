using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Needs and timed actions (issue 9), driven as the host drives the game. Time passes as the game means it: the
// timed actions count real milliseconds since their last use, kept by the service; a stay away is the service's
// clocks set back by that much. family.seed.json holds the user "ranch" (Dan, Eve and Fay) with no timed actions.
public class NeedsJobsTests : IDisposable
{
    const string HUD = "House GUI/EZGui Camera/Screen Placement/HUD/";

    readonly string _dir = Path.Combine(Path.GetTempPath(), "bravebex-needs-" + Guid.NewGuid().ToString("N"));
    readonly string _data;

    public NeedsJobsTests()
    {
        Directory.CreateDirectory(_dir);
        _data = Path.Combine(_dir, "family.json");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "family.seed.json"), _data);
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(_dir, "data") + Path.DirectorySeparatorChar);
        StartService();
    }

    public void Dispose()
    {
        ClearEngine();
        FamilyService.Stop();
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", null);
        Directory.Delete(_dir, true);
    }

    void StartService()
    {
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", FamilyService.UrlMap(FamilyService.Start(0, _data)));
    }

    // a new run of the program in the same data folder, as the host starts it
    static void Launch()
    {
        ClearEngine();
        GameStart.Install();
        Application.LoadLevel("LoginCreate");
        Wait(3);
    }

    // the scripts' statics as a new process has them, and no objects left
    static void ClearEngine()
    {
        BindingFlags statics = BindingFlags.Static | BindingFlags.NonPublic;
        typeof(GameData).GetField("_loaded", statics).SetValue(null, false);
        typeof(LoginPanel).GetField("numTimesSeenLoginPanel", statics).SetValue(null, 0);
        ((IList)typeof(EZGUIController).GetField("popupQueue", statics).GetValue(null)).Clear();
        EngineLoop.SceneBuilder = null;
        Application.LoadLevel("Empty");
        foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
            if (t != null && t.parent == null)
                Object.DestroyImmediate(t.gameObject);
    }

    static void Wait(float seconds)
    {
        for (int frame = 0; frame < Mathf.CeilToInt(seconds * 30); frame++)
            EngineLoop.Step();
    }

    static void Tap(IUIObject control)
    {
        EngineLoop.Step(() => control.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP, targetObj = control }));
        Wait(0.1f);
    }

    static void Tap(string path)
    {
        Tap(GameObject.Find(path).GetComponent<UIButton>());
    }

    static GlobalDataModel Data
    {
        get { return GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>(); }
    }

    static void LogIn()
    {
        Tap("PanelManager/LoginPanel/LoginGroup/ShowLoginButton");
        EngineLoop.Step(() => GameObject.Find("PanelManager/LoginPanel/LoginForm/UserNameEntry").GetComponent<UITextField>().Type("ranch"));
        EngineLoop.Step(() => GameObject.Find("PanelManager/LoginPanel/LoginForm/PasswordEntry").GetComponent<UITextField>().Type("pw"));
        Tap("PanelManager/LoginPanel/LoginForm/LoginButton");
        Wait(3);
    }

    // eight hours pass in the house: the next tick takes a meal
    static void EightHoursPass()
    {
        TimedActionManager.instance.getActionByType(TimedActionType.CONSUME_FOOD).lastTimeUsed -= TimedActionType.CONSUME_FOOD.waitTime;
        Wait(1.1f);
    }

    // The player away for a while: the service's clocks go back by that much (the service is stopped meanwhile).
    void Away(TimeSpan time, params JsonObject[] added)
    {
        FamilyService.Stop();
        JsonNode user = JsonNode.Parse(File.ReadAllText(_data))["Users"][0];
        JsonArray actions = user["TimedActions"].AsArray();
        foreach (JsonNode action in actions)
            action["LastUsed"] = (DateTime.Parse((string)action["LastUsed"], CultureInfo.InvariantCulture) - time).ToString("o");
        foreach (JsonObject action in added)
            actions.Add(action);
        File.WriteAllText(_data, user.Root.ToJsonString());
        StartService();
    }

    [Fact]
    public void TimeInTheHouseAndADayAwayUseTheSuppliesPayCoinsAndInsuranceAndARestartKeepsThem()
    {
        Launch();
        LogIn();
        Household house = Data.houseHold;
        Assert.Equal(1600 + 100, house.BankBalance); // the day's login coins

        // buy an armchair and place it (Done leaves the edit mode)
        Tap(HUD + "ToolBarPanel/StoreButton");
        Tap("PanelManager/StorePanel/HouseholdButton");
        Tap("PanelManager/HouseholdPanel/Furniture");
        StoreListItem armchair = (StoreListItem)Array.Find(Object.FindObjectsOfType(typeof(StoreListItem)), row => ((StoreListItem)row).storeItem.uid == 410040);
        Tap(armchair.transform.Find("PurchaseButton").GetComponent<UIButton>());
        Tap("House GUI/EZGui Camera/Screen Placement/EditMode/ExitEditButton");
        Assert.Equal(1500, house.BankBalance);

        EightHoursPass();
        Assert.Equal(9, house.FoodSupply);
        Wait(20); // the batched saves

        Away(TimeSpan.FromHours(25), new JsonObject { ["ActionType"] = 8, ["LastUsed"] = DateTime.UtcNow.AddDays(-8).ToString("s"), ["ObjectID"] = "440001" });
        Launch();
        house = Data.houseHold;
        Assert.Equal(1500 + 100 - 50, house.BankBalance); // login coins, a week's home insurance
        Assert.Equal("Insurance Payment", GameObject.Find("PanelManager/PopupPanel").GetComponent<PopupPanel>().titleLabel.Text);
        Assert.Equal(9 - 3, house.FoodSupply); // every 8 hours
        Assert.Equal(8 - 4, house.Cleanliness); // every 6 hours
        Assert.Equal(5 - 1, house.VitaminSupply); // every day
        Assert.Equal(80 - 12, Data.Player.UnadjEnergyForDB); // every 2 hours
        Assert.Equal(0, Data.Player.UnadjPositivesForDB); // 6 points, one every 4 hours
        Wait(20);

        Launch(); // straight back: all as it was left
        house = Data.houseHold;
        Assert.Equal(new[] { 1550, 6, 4, 4, 68 }, new[] { house.BankBalance, house.FoodSupply, house.Cleanliness, house.VitaminSupply, Data.Player.UnadjEnergyForDB });
        Assert.Equal(1, EquipedHouseholdItemManager.instance.GetPlacedItemsCount());
        Assert.NotNull(GameObject.Find("House Architecture/Items/AFItem_Armchair"));
    }

    [Fact]
    public void AfterALogoutTheNextLoginsHouseholdTakesWhatComesDue()
    {
        Launch();
        LogIn();
        Tap(HUD + "ToolBarPanel/SettingsButton");
        Tap("PanelManager/SettingsPanel/LogoutButton");
        Tap("PanelManager/PopupPanel/RightButton");
        Wait(1);
        LogIn();

        EightHoursPass();
        Assert.Equal(9, Data.houseHold.FoodSupply);
    }

    [Fact]
    public void ASupplyDropsItsStepForEveryWaitPassedAndAOneShotWaitCountsOnce()
    {
        TextAsset settings = (TextAsset)Resources.Load("xml/settings", typeof(TextAsset));
        Settings.init(new XMLReader().read(settings.text));

        Assert.Equal(-3, Since(TimedActionType.CONSUME_FOOD, "default", TimeSpan.FromHours(25)).factoredValue);
        Assert.Equal(0, Since(TimedActionType.CONSUME_FOOD, "default", TimeSpan.FromHours(7.9)).factoredValue);
        Assert.Equal(1, Since(TimedActionType.GIVE_LOGIN_COINS, "default", TimeSpan.FromDays(3)).usesSinceLastUpdate);
        Assert.Equal(0, Since(TimedActionType.PAY_INSURANCE, "440001", TimeSpan.FromDays(6)).usesSinceLastUpdate); // weekly
        Assert.Equal(2, Since(TimedActionType.PAY_INSURANCE, "440001", TimeSpan.FromDays(15)).usesSinceLastUpdate);
    }

    static TimedAction Since(TimedActionType type, string objectId, TimeSpan time)
    {
        TimedAction action = new TimedAction(type, objectId);
        action.lastTimeUsed = (DateTime.UtcNow - time - new DateTime(1970, 1, 1)).TotalMilliseconds;
        return action;
    }
}
