using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The attic and appraisal games, driven as the host drives them: the attic's items and the vault's shelves
// are tapped and dragged at their screen points through the GUI camera.
public class AtticJobsTests : GameRun
{
    const string ATTIC = "AtticGame(Clone)/";
    const string VAULT = "AppraisalGame(Clone)/";
    /// <summary>
    /// In milliseconds, the unit of lastTimeUsed: 28,800,000.
    /// </summary>
    const double EIGHT_HOURS = 8 * 3600 * 1000.0;

    /// <summary>
    /// This is the screen point of the centre of the target's BoxCollider in world space. A target
    /// without a BoxCollider throws here.
    /// </summary>
    static Vector3 GuiPoint(string name)
    {
        GameObject target = GameObject.Find(name);
        Camera gui = GameObject.Find("House GUI/EZGui Camera").GetComponent<Camera>();
        return gui.WorldToScreenPoint(target.transform.TransformPoint(target.GetComponent<BoxCollider>().center));
    }

    // a finger down and up on a game's picture, as the host's click
    static void Touch(string name)
    {
        Vector3 point = GuiPoint(name);
        // The down and the up each get their own engine step.
        EngineLoop.Step(() => FingerGestures.FireFingerDown(0, point));
        EngineLoop.Step(() => FingerGestures.FireFingerUp(0, point, Time.deltaTime));
    }

    // as the host's drag: down on one, moved to the other and up there
    static void Drag(string from, string to)
    {
        Vector3 a = GuiPoint(from), b = GuiPoint(to);
        EngineLoop.Step(() => FingerGestures.FireFingerDown(0, a));
        EngineLoop.Step(() => FingerGestures.FireFingerMove(0, b));
        EngineLoop.Step(() => FingerGestures.FireFingerUp(0, b, Time.deltaTime));
    }

    static string Score(string game)
    {
        // "AtticGame(Clone)/" gives "AtticGame(Clone)/AtticGame/GameBar/TopBarContents/ScoreText".
        return Text(game + game.Replace("(Clone)/", "/") + "GameBar/TopBarContents/ScoreText");
    }

    // the names still to find on the attic's bar
    static List<string> Names()
    {
        List<string> names = new List<string>();
        // The bar has ten slots. A found name leaves its slot empty, so it is dropped here.
        for (int i = 1; i <= 10; i++)
            names.Add(Text(ATTIC + "AtticGame/GameBar/Name" + i));
        return names.FindAll(name => name != "");
    }

    // the attic's item of the first name still to find, null when all are found
    static string Wanted()
    {
        List<string> names = Names();
        // Matches on itemname, not on the object's name. When no thing carries the first name,
        // Wanted gives null and the callers' loops end.
        HiddenThing found = names.Count == 0 ? null : (HiddenThing)Array.Find(Object.FindObjectsOfType(typeof(HiddenThing)), t => ((HiddenThing)t).itemname == names[0]);
        return found == null ? null : found.name;
    }

    // an item not wanted, with none wanted over or under it
    static string NotWanted()
    {
        Camera gui = GameObject.Find("House GUI/EZGui Camera").GetComponent<Camera>();
        foreach (HiddenThing thing in Object.FindObjectsOfType(typeof(HiddenThing)))
            if (!Array.Exists(Physics.RaycastAll(gui.ScreenPointToRay(GuiPoint(thing.name)), Mathf.Infinity, -1), hit => Names().Contains(hit.collider.GetComponent<HiddenThing>().itemname)))
                return thing.name;
        return null;
    }

    // Play Now, the countdown, then the ten found quickly up to the success panel
    static void PlayAttic()
    {
        Tap(ATTIC + "PanelManager/AtticInstructionsPanel/PlayNowButton");
        Wait(4.2f);
        for (string item = Wanted(); item != null; item = Wanted())
            Touch(item);
        Wait(2.2f);
        if (HousePopupTitle != null)
            Tap("PanelManager/PopupPanel/CenterButton"); // the quest done, the first time
    }

    // the attic's Play again: the vault's instructions, Play Now and the vault's intro and countdown
    static void PlayVault()
    {
        Tap(ATTIC + "PanelManager/AtticSuccessPanel/PlayAgainButton");
        Assert.Equal("AppraisalInstructionsPanel", CurrentPanel);
        Tap(VAULT + "PanelManager/AppraisalInstructionsPanel/PlayNowButton");
        Wait(6.2f);
    }

    // the vault's Play again: an attic round, then the vault
    static void PlayAgain()
    {
        Tap(VAULT + "PanelManager/AppraisalSuccessPanel/PlayAgainButton");
        Wait(1);
        PlayAttic();
        PlayVault();
    }

    // the vault's finds, dearest first
    static List<string> ByPrice()
    {
        List<VaultThing> items = new List<VaultThing>();
        for (int i = 0; i < 10; i++)
            items.Add(GameObject.Find(VAULT + "AppraisalGame/Item" + i).GetComponent<VaultThing>());
        // Sorts by price, dearest first.
        items.Sort((x, y) => y.price - x.price);
        return items.ConvertAll(item => VAULT + "AppraisalGame/" + item.name);
    }

    // the finds onto the first shelves, dearest first, then Submit
    static void Sort(int shelves)
    {
        // ByPrice is read again for each drag. Its order depends only on prices, so dragging does
        // not change it.
        for (int shelf = 0; shelf < shelves; shelf++)
            Drag(ByPrice()[shelf], VAULT + "AppraisalGame/Shelf" + shelf);
        Tap(VAULT + "AppraisalGame/GameBar/SubmitButton");
    }

    [Fact]
    public void TheAtticStairsOpenTheGameWhoseFindsScoreBySpeedToTheSuccessPanelAndBackHome()
    {
        Launch();
        SignUp("pat", "secret1", "pat@example.com");
        SetUpNewPlayer("Modern");
        Tap(HUD + "RotatePanel/RotateLeftButton");
        Wait(2);
        Tap(HUD + "RotatePanel/RotateLeftButton");
        Wait(2);
        Click("AFItem_Stairs_Attic");
        Wait(1);
        Assert.Null(GameObject.Find(HUD + "TopBarPanel")); // the house suspended
        Assert.Equal("AtticInstructionsPanel", CurrentPanel);

        Tap(ATTIC + "PanelManager/AtticInstructionsPanel/PlayNowButton");
        Wait(4.2f); // 3-2-1-GO
        Touch(NotWanted());
        Assert.Equal("0", Score(ATTIC)); // a wrong tap does nothing
        string floating = ATTIC + "AtticGame/GameBar/FloatingTextGreen/Text";
        // Each wait is the time since the previous find. As it grows, a find's points fall from
        // 1250 to 500.
        foreach (var band in new[] { (0f, "1250 astounding!!"), (1.5f, "1000 very fast!"), (2.5f, "750 fast"), (3.2f, "500 ") })
        {
            Wait(band.Item1);
            Touch(Wanted());
            Assert.Equal(band.Item2, Text(floating));
        }
        string hinted = Wanted();
        Tap(ATTIC + "AtticGame/GameBar/TopBarContents/HintButton");
        Assert.True(GameObject.Find(hinted).GetComponent<HiddenThing>().showingHintAnimation);
        for (string item = Wanted(); item != null; item = Wanted())
            Touch(item);
        Wait(2.2f);
        Assert.Equal("AtticSuccessPanel", CurrentPanel);
        int score = int.Parse(Text(ATTIC + "PanelManager/AtticSuccessPanel/TotalScoreText"));
        // 3500 is the four bands (1250 + 1000 + 750 + 500), and the six quick finds add 6 × 1250.
        // Each second left adds 100. For example, 20 s left gives 3500 + 7500 + 2000 = 13000.
        Assert.Equal(3500 + 6 * 1250 + 100 * int.Parse(Text(ATTIC + "PanelManager/AtticSuccessPanel/TimeRemainingText").Split(' ')[0]), score);
        Assert.Equal("Congratulations", HousePopupTitle); // the quest Treasure in the Attic
        Tap("PanelManager/PopupPanel/CenterButton");

        Tap(ATTIC + "PanelManager/AtticSuccessPanel/QuitButton");
        Tap("PanelManager/PopupPanel/RightButton"); // YES
        Wait(2);
        Assert.Null(GameObject.Find("AtticGame"));
        Assert.NotNull(GameObject.Find(HUD + "TopBarPanel"));
        Assert.NotNull(Data.Player.playerControls);
    }

    // On a device that writes decimals with a comma the attic's things lie where they lie elsewhere, on the screen;
    // a tap on a wanted thing while the game is paused finds nothing.
    [Fact]
    public void ACommaLocaleKeepsTheAtticsThingsOnScreenAndPausedTapsFindNothing()
    {
        Launch();
        LogIn("ranch", "pw");
        typeof(AtticGameController).GetField("_placements", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null); // as a new run's
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The comma culture is in force only while the attic is entered. The finally restores it,
        // so this test's int.Parse and later tests keep the usual culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            EngineLoop.Step(() => AtticGameLauncher.instance.enterModeFromHouse()); // as the attic stairs
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Wait(1);
        foreach (HiddenThing thing in Object.FindObjectsOfType(typeof(HiddenThing)))
            Assert.InRange(GuiPoint(thing.name).x, 0, Screen.width);

        Tap(ATTIC + "PanelManager/AtticInstructionsPanel/PlayNowButton");
        Wait(4.2f);
        Tap(ATTIC + "AtticGame/GameBar/TopBarContents/PauseButton");
        string wanted = Wanted();
        // This tap comes while paused, so all ten names must still be wanted.
        Touch(wanted);
        Assert.Equal(10, Names().Count);
        Tap(ATTIC + "PanelManager/PauseAtticPanel/ResumeButton");
        Touch(wanted);
        Assert.Equal(9, Names().Count);
    }

    [Fact]
    public void TheVaultScoresRightShelvesByTheTableMarksWrongOnesAndPaysOnAnOldTimerWithoutSkip()
    {
        Launch();
        LogIn("ranch", "pw");
        Household house = Data.houseHold;
        int before = house.BankBalance;
        // A second past the eight hours, so this reward timer has run out.
        TimedActionManager.instance.getActionByType(TimedActionType.WAIT_FOR_ATTIC_REWARD1).lastTimeUsed -= EIGHT_HOURS + 1000;
        EngineLoop.Step(() => AtticGameLauncher.instance.enterModeFromHouse()); // as the attic stairs
        Wait(1);
        PlayAttic();
        int atticScore = int.Parse(Text(ATTIC + "PanelManager/AtticSuccessPanel/TotalScoreText"));
        PlayVault();

        // A wrong shelf scores nothing but shows its arrow.
        Drag(ByPrice()[9], VAULT + "AppraisalGame/Shelf2"); // the cheapest on the third shelf: wrong
        Sort(2); // the two dearest right
        Assert.Equal(atticScore + 1500 + 1250, int.Parse(Score(VAULT))); // the first try's table
        Assert.False(GameObject.Find(VAULT + "AppraisalGame/Check2").GetComponent<PackedSprite>().IsHidden()); // its arrow
        Assert.True(GameObject.Find(VAULT + "AppraisalGame/Check3").GetComponent<PackedSprite>().IsHidden()); // empty
        Sort(10);
        // The first try's 2750 stays. The eight shelves made right now add 1250 + 1000 + 6 × 750 =
        // 6750.
        Assert.Equal(atticScore + 2750 + 1250 + 1000 + 6 * 750, int.Parse(Score(VAULT))); // the second try's
        Wait(2.2f);
        Assert.Equal("AppraisalSuccessPanel", CurrentPanel);
        int score = int.Parse(Text(VAULT + "PanelManager/AppraisalSuccessPanel/TotalScoreText"));
        // The pay is the score divided by 50 in integer division, so 20049 pays 400.
        Assert.Equal(before + score / 50, house.BankBalance); // the vault's pay

        // the next round: the other timers are new, so no pay; Skip on an old one pays nothing either
        PlayAgain();
        Sort(10);
        Wait(2.2f);
        Assert.Equal("0", Text(VAULT + "PanelManager/AppraisalSuccessPanel/TotalBonusesText"));
        TimedActionManager.instance.getActionByType(TimedActionType.WAIT_FOR_ATTIC_REWARD2).lastTimeUsed -= EIGHT_HOURS + 1000;
        before = house.BankBalance;
        PlayAgain();
        // After Skip the panel shows "Your Items" in place of the time, and the balance must not
        // move even though this timer has run out.
        Tap(VAULT + "AppraisalGame/GameBar/SkipButton");
        Wait(0.2f);
        Assert.Equal("Your Items", Text(VAULT + "PanelManager/AppraisalSuccessPanel/TimeRemainingText"));
        Assert.Equal(before, house.BankBalance);
    }
}
