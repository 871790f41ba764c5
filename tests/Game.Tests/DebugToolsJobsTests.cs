using Xunit;

// The tools behind the tool bar's Debug button (issue 15), with the user "ranch".
public class DebugToolsJobsTests : GameRun
{
    const string DEBUG = "PanelManager/DebugPanel/";

    [Fact]
    public void TheDebugPanelsCaptionedButtonsGiveMoneyShortenActionsAndOpenTheirPanels()
    {
        Launch();
        LogIn("ranch", "pw");
        Tap(HUD + "ToolBarPanel/DebugButton");
        Assert.Equal("+10000 $", Control<UIButton>(DEBUG + "op-g").Text);
        Assert.Equal("v15.12.02.00", Text(DEBUG + "VersionLabel"));

        int money = Data.houseHold.BankBalance;
        Tap(DEBUG + "op-g");
        Assert.Equal(money + 10000, Data.houseHold.BankBalance);

        Tap(DEBUG + "op-l"); // Fast Actions: watching TV takes 1.5 s
        Tap(DEBUG + "CloseButton");
        Click("House Architecture/Items/AFItem_TV_Plasma");
        Wait(1.6f);
        Assert.False(Data.Player.playerControls.performingAction);

        Tap(HUD + "ToolBarPanel/DebugButton");
        Tap(DEBUG + "op-b");
        Assert.Equal("MinigameFinance", CurrentPanel);
    }
}
