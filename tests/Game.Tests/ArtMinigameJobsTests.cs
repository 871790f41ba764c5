using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The art shift, driven as the host drives it: the seed's Dan, made an artist, works at the office computer.
public class ArtMinigameJobsTests : GameRun
{
    const string GAME = "PanelManager/MinigameArt/MinigameArt/";

    static void StartShift()
    {
        Click("House Architecture/Items/AFItem_Office_Computer");
        Wait(0.5f);
        Tap(GAME + "PlayNowButton");
    }

    [Fact]
    public void ASolvedJigsawPaysTheBonusAndTimeUpTheSalaryOnly()
    {
        FamilyService.Stop(); // it holds the accounts read at its start
        // Users[0] is the seed's household. The file is rewritten between Stop and StartService so
        // that the restarted service reads the new career.
        JsonNode ranch = JsonNode.Parse(File.ReadAllText(_data))["Users"][0];
        ranch["Household"]["Characters"][0]["CurrentCareer"]["CareerType"] = 5; // Art
        File.WriteAllText(_data, ranch.Root.ToJsonString());
        StartService();
        LogInFacingTheComputer();
        int money = Data.houseHold.BankBalance;

        // each piece shows a fragment: swap every misplaced piece with the one that holds its fragment
        StartShift();
        UIStateToggleBtn[] pieces = GameObject.Find(GAME + "JigsawPuzzle").GetComponentsInChildren<UIStateToggleBtn>();
        int[] fragments = Array.ConvertAll(pieces, piece => piece.StateNum);
        // fragments mirrors the board after every swap, so after pass i pieces 0..i show their own
        // fragments and IndexOf finds the current holder. For example, {2,0,1} takes two swaps:
        // i=0 swaps with 1 to give {0,2,1}, then i=1 swaps with 2 to give {0,1,2}.
        for (int i = 0; i < fragments.Length; i++)
        {
            int j = Array.IndexOf(fragments, i);
            if (j == i)
                continue;
            Tap(pieces[i]);
            Tap(pieces[j]);
            fragments[j] = fragments[i];
            fragments[i] = i;
        }
        Assert.Equal(money + 150, Data.houseHold.BankBalance); // the salary, 100, and half again
        Assert.Null(GameObject.Find("PanelManager/MinigameArt"));

        // The work timer is wound back by its own wait time so that a second shift can start at
        // once.
        TimedActionManager.instance.getActionByType(TimedActionType.WAITING_TO_WORK).lastTimeUsed -= TimedActionType.WAITING_TO_WORK.waitTime;
        StartShift();
        // This is one second short of the first level's time, so nothing is paid yet.
        Wait(74);
        Assert.Equal(money + 150, Data.houseHold.BankBalance);
        Wait(1); // 75 s at the first level
        Assert.Equal(money + 150 + 100, Data.houseHold.BankBalance);
    }
}
