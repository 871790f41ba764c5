using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The driving game with the user "ranch", who owns the family car here, driven as the host drives it:
// a click on the car, taps on the panels, touches above or below the car (the host's click on a lane).
public class DrivingJobsTests : GameRun
{
    const string PANELS = "Driving(Clone)/PanelManager/";
    const string GAME = "Driving(Clone)/DrivingCamera/DrivingGame/";

    // ranch with the family car owned and placed, and its fuel as the service keeps it (null: never driven)
    void OwnCar(int? fuel)
    {
        // The car's uid 430002 is both owned and placed. ItemStates holds its fuel; without that
        // entry the car counts as never driven.
        FamilyService.Stop(); // it holds the accounts read at its start
        JsonNode ranch = JsonNode.Parse(File.ReadAllText(_data))["Users"][0];
        ranch["OwnedItems"].AsArray().Add(430002);
        ranch["ActiveItems"].AsArray().Add(430002);
        if (fuel != null)
            ranch["ItemStates"] = new JsonObject { ["430002"] = fuel };
        File.WriteAllText(_data, ranch.Root.ToJsonString());
        StartService();
        Launch();
        LogIn("ranch", "pw");
        Click("House Architecture/Items/AFItem_Vehicle_Car");
        Wait(0.5f);
    }

    static int FuelShown
    {
        // Counts the gauge's five pieces that are shown, 0 to 5.
        get { return Enumerable.Range(1, 5).Count(i => !Control<PackedSprite>(PANELS + "ChooseDrivingDestinationPanel/Gas" + i).IsHidden()); }
    }

    static int Lane(float y)
    {
        // Lanes are 60 units apart from y = 330 down: 330 gives 0, 270 gives 1, 275 rounds to 1.
        return Mathf.RoundToInt((330 - y) / 60);
    }

    // Frames until the panel comes in, steering by touches toward the next road object ahead when it is wanted
    // (obstacles when crashing, else safety points), away from it when not.
    static void Drive(bool crash, string panel)
    {
        VehicleController car = Control<VehicleController>(GAME + "Vehicles");
        Camera camera = GameObject.Find("Driving(Clone)/DrivingCamera").GetComponent<Camera>();
        for (int frames = 0; CurrentPanel != panel; frames++)
        {
            ScrollingObject next = UnityEngine.Object.FindObjectsOfType(typeof(ScrollingRoadObject)).Cast<ScrollingObject>()
                .Where(o => !o.Hidden && o.x + o.width > car.x - car.width).OrderBy(o => o.x).FirstOrDefault();
            // 3000 passes stand for the message's 100 s. frames counts passes of this loop only,
            // not the frames run inside Wait.
            Assert.True(frames < 3000, "no " + panel + " after 100 s");
            int lane = Lane(car.y), target = lane;
            if (next != null && (next is ScrollingRoadObstacleObject) == crash)
                target = Lane(next.y);
            else if (next != null && Lane(next.y) == lane)
                target = lane == 0 ? 1 : lane - 1;
            if (target == lane)
            {
                EngineLoop.Step();
                continue;
            }
            // Lane objects are numbered from 1 and lane indices from 0.
            Vector3 screen = camera.WorldToScreenPoint(GameObject.Find(GAME + "Lane" + (target + 1)).transform.position);
            EngineLoop.Step(() => FingerGestures.FireFingerDown(0, screen));
            EngineLoop.Step(() => FingerGestures.FireFingerUp(0, screen, Time.deltaTime));
            Wait(0.2f); // the lane change
        }
    }

    [Fact]
    public void AFullDriveReachesTheStoreAndPaysTheGymsRewards()
    {
        OwnCar(null);
        int[] energy = Data.houseHold.members.Select(c => c.UnadjEnergyForDB).ToArray(), positives = Data.houseHold.members.Select(c => c.UnadjPositivesForDB).ToArray();
        Tap(PANELS + "DrivingInstructionsPanel/PlayNowButton");
        Assert.Equal(5, FuelShown);
        Tap(PANELS + "ChooseDrivingDestinationPanel/GymButton");
        Assert.Equal("3", Text(GAME + "HUD/CountdownText"));
        Wait(4);
        Tap(GAME + "HUD/PauseButton");
        string time = Text(GAME + "HUD/TimeText");
        Wait(2);
        Assert.Equal(time, Text(GAME + "HUD/TimeText"));
        Tap(PANELS + "PauseDrivingPanel/ResumeButton");

        Drive(false, "DrivingSuccessPanel");
        // the score: the safety points, the crashes and the seconds to spare as the end showed them (to a float's rounding)
        int bonus = int.Parse(Text(GAME + "HUD/FloatingTextGreen/Text"));
        int crashes = (int)typeof(DrivingGameController).GetField("_hitObstacleCount", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Control<DrivingGameController>(GAME.TrimEnd('/')));
        int points = int.Parse(Text(PANELS + "DrivingSuccessPanel/SafetyPointsText"));
        // The end total is 500 per safety point, minus 1000 per crash, plus the bonus, within 1
        // for float rounding. For example, 6 points, 1 crash and a bonus of 800 give 3000 − 1000 +
        // 800 = 2800.
        Assert.InRange(int.Parse(Text(PANELS + "DrivingSuccessPanel/TotalScoreText")) - 500 * points + 1000 * crashes, bonus - 1, bonus + 1);
        Assert.Equal("2", Text(PANELS + "DrivingSuccessPanel/PositivesEarnedText"));
        // Each member gives 4 energy and gains 2 positives at the gym.
        Assert.Equal(energy.Select(e => e - 4), Data.houseHold.members.Select(c => c.UnadjEnergyForDB)); // the gym's rewards
        Assert.Equal(positives.Select(p => p + 2), Data.houseHold.members.Select(c => c.UnadjPositivesForDB));
        // A never-driven car starts full at 5, and one drive uses 1.
        Assert.Equal(4, ItemStateManager.instance.GetAvailableFuelForVehicleUID(430002));
        Tap(PANELS + "DrivingSuccessPanel/QuitButton");
        Tap("PanelManager/PopupPanel/RightButton"); // YES
        Wait(1);
        Assert.Null(GameObject.Find("Driving(Clone)"));
        Assert.NotNull(GameObject.Find(HUD + "ToolBarPanel/StoreButton"));
    }

    [Fact]
    public void ThreeCrashesEndTheDriveAndAnEmptyTankNeedsGas()
    {
        // With one fuel, a single drive empties the tank.
        OwnCar(1);
        Tap(PANELS + "DrivingInstructionsPanel/PlayNowButton");
        Assert.Equal(1, FuelShown);
        Tap(PANELS + "ChooseDrivingDestinationPanel/SuperMarketButton");
        Wait(4);
        Drive(true, "DrivingFailurePanel");
        Assert.Equal("-1000", Text(GAME + "HUD/FloatingTextRed/Text"));

        Tap(PANELS + "DrivingFailurePanel/PlayAgainButton");
        Assert.Equal(0, FuelShown);
        int money = Data.houseHold.BankBalance;
        Tap(PANELS + "ChooseDrivingDestinationPanel/GymButton");
        Assert.Equal("DrivingNeedGasPanel", CurrentPanel);
        Tap(PANELS + "DrivingNeedGasPanel/BuyGasButton");
        // Gas costs 50 coins and fills the tank back to 5.
        Assert.Equal(money - 50, Data.houseHold.BankBalance);
        Assert.Equal(5, FuelShown);
    }
}
