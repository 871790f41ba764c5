/*
 * Checks the debug tools through the same controls a player uses. Most tests launch and log in as
 * "ranch", press buttons or run console commands, then read back panel text, the bank balance,
 * static settings or the service's JSON data file. The web-service test loads the TestGui scene
 * directly instead. Gui presses one of its labels and runs a frame, TestScreen reads a private
 * field of that screen, and Items reads test123's item lists from the data file the service
 * writes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using BrinoVia.WebServices.Enums;
using BrinoVia.WebServices.ReturnObjects;
using UnityEngine;
using Xunit;

// The tools behind the tool bar's Debug button, the web-service test screen and the preload screen, with
// the user "ranch".
public class DebugToolsJobsTests : GameRun
{
    const string DEBUG = "PanelManager/DebugPanel/";

    [Fact]
    public void TheDebugPanelsCaptionedButtonsGiveMoneyShortenActionsAndOpenTheirPanels()
    {
        Launch();
        LogIn("ranch", "pw");
        Tap(HUD + "ToolBarPanel/DebugButton");
        // The caption is checked before the tap, so a relabelled op-g button fails here and not
        // later at the balance check.
        Assert.Equal("+10000 $", Control<UIButton>(DEBUG + "op-g").Text);
        Assert.Equal("v15.12.02.00", Text(DEBUG + "VersionLabel"));

        int money = Data.houseHold.BankBalance;
        Tap(DEBUG + "op-g");
        Assert.Equal(money + 10000, Data.houseHold.BankBalance);

        Tap(DEBUG + "op-l"); // Fast Actions: watching TV takes 1.5 s
        Tap(DEBUG + "CloseButton");
        Click("House Architecture/Items/AFItem_TV_Plasma");
        // 1.6 s is just past the 1.5 s Fast Actions time, so without op-l the TV action would
        // still be running.
        Wait(1.6f);
        Assert.False(Data.Player.playerControls.performingAction);

        Tap(HUD + "ToolBarPanel/DebugButton");
        Tap(DEBUG + "op-b");
        Assert.Equal("MinigameFinance", CurrentPanel);
    }

    [Fact]
    public void TheConsolesCommandsRunInBothScenesAndTheControllersHooksInTheHouse()
    {
        Launch();
        // The first command runs before login and the second after it, so the command is checked
        // in both scenes; "Warning" gives level 4 and a plain number is taken as the level itself.
        Assert.Equal("log level set!", DebugConsole.Run("loglevel Warning"));
        Assert.Equal(4, Logger._level);
        LogIn("ranch", "pw");
        Assert.Equal("log level set!", DebugConsole.Run("loglevel 10"));
        Assert.Equal(10, Logger._level);

        Assert.Equal("driving off", DebugConsole.Run("ToggleDrivable"));
        Assert.False(Settings.DRIVING_FEATURE_ENABLED);
        // The flag is static, so the second toggle turns driving back on for later tests in this
        // process.
        DebugConsole.Run("ToggleDrivable");
    }

    [Fact]
    public void TheWebServiceTestScreensButtonsCallTheFamilyServiceAloneAndAsync()
    {
        ClearEngine();
        GameStart.Install();
        Application.LoadLevel("TestGui");
        Wait(1);
        Gui("** GetUserData Request **"); // test123 does not exist yet
        // ErrorVal holds the error code as an int, so the enum is cast to compare them.
        Assert.Equal((int)eBraveBexError.eBraveBexErrorUnknownUser, TestScreen<UserDataReturn>("userData").ErrorVal);

        Application.LoadLevel("TestGui"); // the screen anew: no user data yet
        Wait(1);
        Gui("Create User");
        Gui("async[5]"); // log in
        Wait(0.5f);
        Assert.DoesNotContain("Exception", Logged(() => { Gui("async"); Gui("async[2]"); })); // a purchase or sale asks for the user's data first
        Gui("BraveBex Purchase Item Request");
        Assert.Contains(12345678, Items("OwnedItems"));
        Gui("async[9]"); // put it in use
        Wait(0.5f);
        Assert.Contains(12345678, Items("ActiveItems"));
        Gui("BraveBex Sell Item Request");
        Assert.Empty(Items("OwnedItems").Concat(Items("ActiveItems")));
    }

    [Fact]
    public void ThePreloadScreenFitsItsBackgroundOverTheFirstSceneAndHidesInTheHouse()
    {
        Launch();
        PreloadScreen preload = (PreloadScreen)UnityEngine.Object.FindObjectOfType(typeof(PreloadScreen));
        Assert.Equal(new Rect(32, 64, 960, 640), preload.GetComponentInChildren<GUITexture>().pixelInset);
        LogIn("ranch", "pw");
        Assert.True(preload != null && !preload.gameObject.activeSelf);
    }

    static void Gui(string label)
    {
        GUI.Press(label);
        // One frame runs after each press, so the press is handled before the next label is
        // pressed.
        EngineLoop.Step();
    }

    static string Logged(Action act)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            act();
        }
        finally
        {
            // Restored in finally, so the console output is put back even when the action throws.
            Console.SetOut(console);
        }
        return log.ToString();
    }

    static T TestScreen<T>(string field)
    {
        TestGuiScript screen = GameObject.Find("TestGui").GetComponent<TestGuiScript>();
        // The field is private, so it is read by reflection.
        return (T)typeof(TestGuiScript).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
    }

    long[] Items(string list)
    {
        // First throws if test123 is missing, so the user must already exist.
        JsonNode user = JsonNode.Parse(File.ReadAllText(_data))["Users"].AsArray().First(u => (string)u["UserName"] == "test123");
        return user[list].AsArray().Select(id => (long)id).ToArray();
    }
}
