using System;
using BrinoVia.WebServices.ReturnObjects.Structs;
using UnityEngine;
using Xunit;

// Rules the house's new classes carry for the jobs, each entered where the game enters it.
public class HouseRulesTests
{
    public HouseRulesTests()
    {
        EngineLoop.SceneBuilder = null;
        Application.LoadLevel("Test");
    }

    [Fact]
    public void TimerCallsOnceAfterItsDelayAndWaitsWhileStopped()
    {
        // as ComputingMinigame.Start sets up its round timer
        Timer timer = new GameObject("ComputingMinigameTimer").AddComponent<Timer>();
        int calls = 0;
        timer.call = t => calls++;
        timer.delay = 0.5f;
        timer.start();

        for (int frame = 0; frame < 10; frame++)
            EngineLoop.Step();
        timer.stop();
        for (int frame = 0; frame < 30; frame++)
            EngineLoop.Step();
        Assert.Equal(0, calls);

        timer.start();
        for (int frame = 0; frame < 4; frame++)
            EngineLoop.Step();
        Assert.Equal(0, calls);
        for (int frame = 0; frame < 2; frame++)
            EngineLoop.Step();
        Assert.Equal(1, calls);
        for (int frame = 0; frame < 30; frame++)
            EngineLoop.Step();
        Assert.Equal(1, calls);
    }

    [Fact]
    public void WorkWaitsOutItsCooldownFromTheLastShift()
    {
        XMLNode xml = new XMLReader().read("<actions><action name=\"waitBeforeWorking\" isRecurring=\"false\" waitTime=\"4:hours\"/></actions>");
        TimedActionType.initFromXML(new XPath().parse(xml, "action"));
        Player player = new GameObject("Player").AddComponent<Player>();
        double waitMs = TimedActionType.WAITING_TO_WORK.waitTime;
        DateTime now = DateTime.UtcNow;

        // the user's timed actions as the login brings them (GlobalDataModel.cs:1188)
        TimedActionManager.instance.initFromWebServiceData(new[] { WorkedAt(now.AddMilliseconds(-waitMs / 2)) });
        Assert.False(player.canWork);
        TimedActionManager.instance.initFromWebServiceData(new[] { WorkedAt(now.AddMilliseconds(-waitMs * 3)) });
        Assert.True(player.canWork);
        Assert.Equal(1, TimedActionManager.instance.getActionByType(TimedActionType.WAITING_TO_WORK).usesSinceLastUpdate);
    }

    [Fact]
    public void StorePurchaseIsRefusedForWantOfMoney()
    {
        GameObject dataModel = new GameObject("Data Model");
        GlobalDataModel globalDataModel = SceneKit.Make("GlobalDataModel", dataModel.transform, typeof(GlobalDataModel)).GetComponent<GlobalDataModel>();
        globalDataModel.CreateDefaultUser(); // a new user's household: 400 coins
        GameObject row = new GameObject("StoreListItem");
        row.SetActive(false);
        SceneKit.Make("ItemBack", row.transform, typeof(UIRadioBtn));
        UIButton buy = SceneKit.Control<UIButton>("PurchaseButton", row.transform, "Buy");
        SceneKit.Make("OwnedButton", row.transform, typeof(UIButton));
        SceneKit.Make("no", row.transform);
        StoreListItem listItem = row.AddComponent<StoreListItem>();
        listItem.storeItem = new StoreItem("Furniture", "Tables", 410051, "Oak Table", 500, "", "oakTable", 0, false);
        row.SetActive(true);
        EngineLoop.Step();

        buy.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP });
        EngineLoop.Step();

        Assert.Equal(400, globalDataModel.houseHold.BankBalance);
        Assert.DoesNotContain(410051L, globalDataModel.Player.OwnedItems);
        Assert.True(buy.gameObject.activeSelf);
    }

    static TimedActionData WorkedAt(DateTime lastUsed)
    {
        return new TimedActionData { ActionType = TimedActionType.WAITING_TO_WORK.id, LastUsed = lastUsed, ObjectID = "default" };
    }
}
