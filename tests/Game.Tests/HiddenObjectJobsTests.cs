using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The hidden-object games, driven as the host drives them: the ranch's garage opens its game over the house.
public class HiddenObjectJobsTests : GameRun
{
    /// <summary>
    /// "(Clone)" is the name Unity gives an instantiated prefab.
    /// </summary>
    const string GAME = "HiddenObjectGame(Clone)/HiddenObjectGame/";
    const string PANELS = "HiddenObjectGame(Clone)/PanelManager/";

    // The seed user's ranch, turned so the garage is in sight, and its game opened.
    static void OpenGarage()
    {
        Launch();
        LogIn("ranch", "pw");
        Tap(HUD + "RotatePanel/RotateRightButton");
        Wait(2);
        Click("AFItem_Outdoor_Garage");
        Wait(0.5f);
    }

    static void PlayNow()
    {
        Tap(PANELS + "HiddenObjectInstructionsPanel/PlayNowButton");
        Wait(4); // 3, 2, 1, GO!
    }

    static Vector3 ScreenPoint(HiddenThing thing)
    {
        Camera camera = GameObject.Find("House GUI/EZGui Camera").GetComponent<Camera>();
        return camera.WorldToScreenPoint(thing.transform.TransformPoint(thing.GetComponent<BoxCollider>().center));
    }

    static void Touch(Vector3 screen)
    {
        EngineLoop.Step(() => FingerGestures.FireFingerDown(0, screen));
        EngineLoop.Step(() => FingerGestures.FireFingerUp(0, screen, Time.deltaTime));
    }

    // A tap on the first name still to find: at its thing's screen point through the EZGui Camera, as the host's click.
    static void FindNext()
    {
        string wanted = null;
        // Counting down, the last assignment wins: the lowest-numbered name not yet found. Found
        // names show as "".
        for (int i = 10; i >= 1; i--)
            if (Text(GAME + "Name" + i) != "")
                wanted = Text(GAME + "Name" + i);
        foreach (HiddenThing thing in Object.FindObjectsOfType(typeof(HiddenThing)))
            if (thing.itemname == wanted)
                Touch(ScreenPoint(thing));
    }

    static string[] Names()
    {
        return Enumerable.Range(1, 10).Select(i => Text(GAME + "Name" + i)).Where(name => name != "").ToArray();
    }

    // the screen point of a thing still wanted over another one still wanted, if any
    static Vector3? OverTwoWanted()
    {
        Camera camera = GameObject.Find("House GUI/EZGui Camera").GetComponent<Camera>();
        string[] names = Names();
        foreach (HiddenThing thing in Object.FindObjectsOfType(typeof(HiddenThing)))
            if (Physics.RaycastAll(camera.ScreenPointToRay(ScreenPoint(thing)), Mathf.Infinity, camera.cullingMask)
                .Count(hit => hit.collider.GetComponent<HiddenThing>() != null && names.Contains(hit.collider.GetComponent<HiddenThing>().itemname)) >= 2)
                return ScreenPoint(thing);
        return null;
    }

    static int Score
    {
        get { return int.Parse(Text(GAME + "TopBarContents/ScoreText")); }
    }

    // The names found one by one up to the success panel, its quest popup closed.
    static void FindAll()
    {
        // At most ten finds; CurrentPanel stays null during play and turns non-null once the
        // success panel comes in.
        for (int found = 0; found < 10 && CurrentPanel == null; found++)
        {
            FindNext();
            Wait(0.1f);
        }
        Wait(2.2f);
        if (HousePopupTitle != null)
            Tap("PanelManager/PopupPanel/CenterButton");
    }

    // The mute button silences the music and the effects until the game is left; in a round played again a tap finds
    // one thing, even where two wanted things lie one over the other.
    [Fact]
    public void TheMuteButtonSilencesTheGameAndARoundPlayedAgainFindsOneThingATap()
    {
        OpenGarage();
        SoundFXManager sound = SoundFXManager.FindSoundFXManager();
        PlayNow();
        Tap(GAME + "MuteOffButton");
        Assert.Equal((0f, 0f), (sound.GetMusicVolume(), sound.fxVolume));
        Vector3? point = null;
        // Layouts change per round; up to 20 are tried. If no overlap turns up, point.Value throws
        // and the test fails.
        for (int round = 0; round < 20 && point == null; round++)
        {
            FindAll();
            Tap(PANELS + "HiddenObjectSuccessPanel/PlayAgainButton");
            PlayNow();
            point = OverTwoWanted();
        }
        Touch(point.Value);
        // Ten names before the touch, nine after: the tap found exactly one.
        Assert.Equal(9, Names().Length);

        Tap(GAME + "PauseButton");
        Tap(PANELS + "HiddenObjectPausePanel/QuitButton");
        Tap("PanelManager/PopupPanel/RightButton");
        Wait(3);
        // Leaving the game brings both volumes back to 0.5.
        Assert.Equal((0.5f, 0.5f), (sound.GetMusicVolume(), sound.fxVolume));
    }

    [Fact]
    public void ARoundOfTheGaragePaysItsScoreOverFiftyAndQuitReturnsToTheHouse()
    {
        OpenGarage();
        Household house = Data.houseHold;
        long coins = house.BankBalance;
        PlayNow();
        for (int found = 0; found < 10 && CurrentPanel == null; found++)
        {
            FindNext();
            Wait(0.1f);
        }
        Wait(2.2f);
        Assert.Equal("HiddenObjectSuccessPanel", CurrentPanel);
        Assert.Contains(450021L, Data.You.OwnedItems); // the quest event (PlayAtticGame)
        int score = int.Parse(Text(PANELS + "HiddenObjectSuccessPanel/TotalScoreText"));
        // 10 × 1250 = 12500, plus 85 to 89 seconds at 100 each: from 21000 to 21400.
        Assert.InRange(score, 10 * 1250 + 85 * 100, 10 * 1250 + 89 * 100); // ten quick finds and the seconds to spare
        // Integer division: 21000 pays 420 coins, and any remainder under 50 pays nothing.
        Assert.Equal((score / 50).ToString(), Text(PANELS + "HiddenObjectSuccessPanel/CoinsEarnedText"));
        Assert.Equal(coins + score / 50, house.BankBalance);

        Assert.Equal("Congratulations", HousePopupTitle); // the quest's
        Tap("PanelManager/PopupPanel/CenterButton");
        Tap(PANELS + "HiddenObjectSuccessPanel/ShareButton");
        Assert.Equal("COMING SOON", HousePopupTitle);
        Tap("PanelManager/PopupPanel/CenterButton");
        Tap(PANELS + "HiddenObjectSuccessPanel/QuitButton");
        Assert.Equal("CONFIRM", HousePopupTitle);
        Tap("PanelManager/PopupPanel/RightButton");
        Wait(3);
        Assert.Null(GameObject.Find("HiddenObjectGame"));
        Assert.NotNull(GameObject.Find("House Architecture/Items/AFItem_Outdoor_Garage"));
        Assert.NotNull(Data.Player.playerControls);
    }

    // A find scores by the time since the last: under 1 s 1250, under 2 s 1000, under 3 s 750, else 500; the hint
    // blinks a thing still wanted.
    [Fact]
    public void FindsScoreByTheirSpeed()
    {
        OpenGarage();
        PlayNow();
        int score = Score;
        // Each gap is the band's wait plus the 3 frames after the last find: about 0.6, 1.6, 2.6
        // and 3.6 s, one inside each band.
        foreach (var band in new[] { (0.5f, 1250), (1.5f, 1000), (2.5f, 750), (3.5f, 500) })
        {
            Wait(band.Item1);
            FindNext();
            Wait(0.1f);
            Assert.Equal(score + band.Item2, Score);
            score = Score;
        }
        Tap(GAME + "HintButton");
        // Exactly one thing blinks, and it is one not yet found.
        Assert.Single(Object.FindObjectsOfType(typeof(HiddenThing)).Cast<HiddenThing>(), t => t.showingHintAnimation && !t.isFound());
    }

    // The success panel pays when one of the scene's three reward timers is over 8 hours old, and restarts that one;
    // another scene's timers do not count.
    [Fact]
    public void TheSuccessPanelPaysOnlyWhenOneOfItsScenesRewardTimersIsOverEightHoursOld()
    {
        OpenGarage();
        Household house = Data.houseHold;
        // Milliseconds since the Unix epoch, the unit lastTimeUsed is kept in.
        double now = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
        foreach (string scene in new[] { "Garage", "Cellar" })
            for (int i = 1; i <= 3; i++)
                TimedActionManager.instance.getAction(TimedActionType.getActionByName("waitBefore" + scene + "Reward" + i)).lastTimeUsed
                    = now - (scene == "Cellar" ? 9 : 7.9) * 3600000;
        long coins = house.BankBalance;
        // At one coin per 50 points, a score of 5000 pays 100.
        HiddenObjectSuccessPanel.SetStats(5000, 0);
        EngineLoop.Step(() => UIPanelManager.instance.BringIn("HiddenObjectSuccessPanel"));
        Assert.Equal("0", Text(PANELS + "HiddenObjectSuccessPanel/CoinsEarnedText"));
        Assert.Equal(coins, house.BankBalance);

        TimedAction second = TimedActionManager.instance.getAction(TimedActionType.getActionByName("waitBeforeGarageReward2"));
        // 7.9 + 0.2 = 8.1 h, so this one timer is over 8 hours old.
        second.lastTimeUsed -= 0.2 * 3600000;
        EngineLoop.Step(() => UIPanelManager.instance.BringIn("HiddenObjectSuccessPanel"));
        Assert.Equal("100", Text(PANELS + "HiddenObjectSuccessPanel/CoinsEarnedText"));
        Assert.Equal(coins + 100, house.BankBalance);
        // Paying restarts that timer, so under a minute has passed since its use.
        Assert.InRange(second.timeSinceLastUse, 0, 60000);
    }
}
