/*
 * Drives the game through UI taps to check a career's work cycle: one helper switches to the
 * right-hand character, another opens the office computer's minigame and skips it at once. The
 * tests then read the bank balance, popups and stats panel to check pay, a promotion after three
 * shifts, and the wait that refuses work.
 */
using UnityEngine;
using Xunit;

// Going to work with Eve of the user "ranch", a Finance bank teller: her career has no game here, so each
// shift ends through the skip, paid without a bonus.
public class WorkJobsTests : GameRun
{
    const string SHIFT = "PanelManager/MinigameFinance/MinigameFinance/NoThanksButton";

    static void GoToWorkAsEve()
    {
        LogInFacingTheComputer();
        Tap(HUD + "TopBarPanel/TopBarBack/RightCharacterButton");
        Assert.Equal("Eve", Data.CurrentCharacter.Profile.Name);
    }

    static void WorkAShift()
    {
        Click("House Architecture/Items/AFItem_Office_Computer");
        Assert.True(EZGUIController.minigameActive);
        Tap(SHIFT);
    }

    static string HousePopup(string label)
    {
        return Text("PanelManager/PopupPanel/" + label);
    }

    [Fact]
    public void ThreeShiftsArePaidTheSalaryAndPromoteToTheNextPositionAndSalary()
    {
        GoToWorkAsEve();
        int money = Data.houseHold.BankBalance;
        for (int shift = 0; shift < 3; shift++)
        {
            // Moves the last work time back by one full wait so each pass can work at once;
            // without it, the second shift would be refused.
            TimedActionManager.instance.getActionByType(TimedActionType.WAITING_TO_WORK).lastTimeUsed -= TimedActionType.WAITING_TO_WORK.waitTime;
            WorkAShift();
        }
        Assert.Equal(money + 3 * 100, Data.houseHold.BankBalance); // a bank teller's pay
        Assert.Equal("Promotion Received!", HousePopup("TitleLabel"));
        Assert.Contains("promoted to Loan Officer", HousePopup("MainLabel"));

        Tap("PanelManager/PopupPanel/CenterButton");
        Tap(HUD + "TopBarPanel/TopBarBack/StatsButton");
        Assert.Equal("Loan Officer", Text("PanelManager/StatsPanel/PositionText"));
        Assert.Equal("130 coins", Text("PanelManager/StatsPanel/SalaryText"));
    }

    [Fact]
    public void AfterAShiftWorkIsRefusedUntilItsWaitIsOver()
    {
        GoToWorkAsEve();
        WorkAShift();
        // Skipping ends the shift and removes the minigame panel, so its absence again after the
        // refused click shows that no new shift began.
        Assert.Null(GameObject.Find("PanelManager/MinigameFinance"));

        Click("House Architecture/Items/AFItem_Office_Computer");
        Assert.Equal("No work yet!", HousePopup("TitleLabel"));
        Assert.Contains("work again in 3 hours", HousePopup("MainLabel"));
        Assert.Null(GameObject.Find("PanelManager/MinigameFinance"));
    }
}
