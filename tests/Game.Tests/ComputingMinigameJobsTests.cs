using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

// The Computing shift with the user "ranch": Dan works in Computing at 100 coins a shift, at the house's
// computer.
public class ComputingMinigameJobsTests : GameRun
{
    const string GAME = "PanelManager/MinigameComputing/MinigameComputing";

    static void GoToWork()
    {
        Click("House Architecture/Items/AFItem_Office_Computer");
        Tap(GAME + "/PlayNowButton");
    }

    // The solutions of the board's size whose tile types the board has; each in turn, until the board is solved, has
    // its tiles turned open toward their neighbours on the path, the top left tile out to the north.
    static void SolveBoard()
    {
        PipeTile[] tiles = Control<ComputingMinigame>(GAME).GetComponentsInChildren<PipeTile>();
        // The board is square: 25 tiles give n = 5. Tiles are then indexed by row, y * n + x.
        int n = (int)System.Math.Sqrt(tiles.Length);
        XElement xml = XElement.Parse(((TextAsset)Resources.Load("xml/minigames/pipesolutions")).text);
        foreach (XElement solution in xml.Elements("Grid").First(g => (int)g.Attribute("w") == n).Elements())
        {
            PipeTile[] path = solution.Elements().Select(t => tiles[(int)t.Attribute("y") * n + (int)t.Attribute("x")]).ToArray();
            // Skips every solution once the electron is out (the board is solved), and any
            // solution whose tile types differ from the board's tiles on that path.
            if (GameObject.Find(GAME + "/Electron") != null || !path.Select(t => t.type).SequenceEqual(solution.Elements().Select(t => (string)t.Attribute("type"))))
                continue;
            for (int i = 1; i < path.Length; i++)
                while (!path[i].getConnectedSides().Contains(Side(path[i], path[i - 1])) || !path[i].getConnectedSides().Contains(i + 1 < path.Length ? Side(path[i], path[i + 1]) : PipeSides.N))
                    Tap(path[i]);
        }
    }

    static string Side(PipeTile tile, PipeTile next)
    {
        // y is compared first, so a neighbour above or below decides. Equal x and y fall through
        // to W.
        return next.y < tile.y ? PipeSides.N : next.y > tile.y ? PipeSides.S : next.x > tile.x ? PipeSides.E : PipeSides.W;
    }

    [Fact]
    public void ASolvedBoardPaysTheBonusAndTimeUpTheSalary()
    {
        LogInFacingTheComputer();
        int money = Data.houseHold.BankBalance;

        GoToWork();
        SolveBoard();
        Wait(3.5f); // the electron runs along the circuit
        Assert.Equal(money + 150, Data.houseHold.BankBalance);
        Assert.Null(CurrentPanel);
        Assert.DoesNotContain(SoundFXManager.FindSoundFXManager().gameObject.GetComponents(typeof(AudioSource)), s => ((AudioSource)s).isPlaying && ((AudioSource)s).clip.name == "circuit_Animation");

        // The cooldown is wound back so a second shift can start; this one is left to run out of
        // time.
        TimedActionManager.instance.getActionByType(TimedActionType.WAITING_TO_WORK).lastTimeUsed -= TimedActionType.WAITING_TO_WORK.waitTime;
        GoToWork();
        // Time up at 60 s pays the salary alone.
        Wait(60);
        Assert.Equal(money + 150 + 100, Data.houseHold.BankBalance);
        Assert.Null(CurrentPanel);
    }
}
