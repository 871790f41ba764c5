/*
 * Drives the services panel and the stork wheel through the running game. Each service opens from
 * the HUD and closes, and a stork spin adds a second child only when the wheel stops in the
 * child's sector. That child is placed at its start reference, keeps its place after a restart,
 * and the day's spin is then used up. The last test rewrites the service's saved data before
 * launch so the household holds four children.
 */
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The services panel and the stork, driven as the host drives the game. The user "ranch" is married to Eve
// and has one child, Fay.
public class ServicesJobsTests : GameRun
{
    const string SERVICES = "PanelManager/ServicesPanel/";
    const string STORK = "PanelManager/StorkPanel/";
    const string STATS_BUTTON = HUD + "TopBarPanel/TopBarBack/StatsButton";

    static void OpenStork()
    {
        Tap(HUD + "ToolBarPanel/ServicesButton");
        Tap(SERVICES + "StorkButton");
    }

    // a tap on Spin, then frames until the wheel is at rest; its turn
    static float Spin()
    {
        Tap(STORK + "SpinButton");
        Rigidbody wheel = GameObject.Find(STORK + "Spinner").GetComponent<Rigidbody>();
        for (int second = 0; second < 20 && wheel.angularVelocity != Vector3.zero; second++)
            Wait(1);
        Assert.Equal(Vector3.zero, wheel.angularVelocity);
        Wait(0.1f);
        return wheel.transform.eulerAngles.z;
    }

    [Fact]
    public void TheHudsServicesButtonOpensEachServiceAndItsCloseButtonShutsIt()
    {
        Launch();
        SignUp("pat", "secret1", "pat@example.com");
        SetUpNewPlayer("Ranch");
        foreach (string service in new[] { "RealEstate", "Insurance", "Career", "Dating", "Stork" })
        {
            Tap(HUD + "ToolBarPanel/ServicesButton");
            Tap(SERVICES + service + "Button");
            Assert.Equal(service + "Panel", CurrentPanel);
            Tap("PanelManager/" + service + "Panel/CloseButton");
            Assert.Null(CurrentPanel);
        }
    }

    [Fact]
    public void TheStorksChildSectorBringsAChildToItsRoomAndStatsWhoStaysAfterARestartAndTheNextSpinWaitsADay()
    {
        Launch();
        LogIn("ranch", "pw");
        Tap(STATS_BUTTON); // the stats panel seen with three members
        OpenStork();
        Assert.Null(GameObject.Find(SERVICES + "DatingButton")); // married
        Household house = Data.houseHold;
        // Ends as soon as a second child arrives, or after 40 spins.
        for (int spin = 0; spin < 40 && house.NumKids == 1; spin++)
        {
            float turn = Spin();
            // The child's sector spans 120 degrees around zero: a turn of 30 or 330 should bring a
            // child, and 180 should not.
            Assert.Equal(turn <= 60 || turn >= 300, house.NumKids == 2); // the child's sector
            // Zeroing the last use lets the next spin through without waiting a day.
            Data.Player.storkWait.lastTimeUsed = 0; // a day passes
            OpenStork();
        }
        Assert.Equal(2, house.NumKids);
        Character child = house.Kids[1];
        Assert.IsType<ChildCharacter>(child);
        Assert.Equal(XMLData.GetAllObjectsWithIdString("ChildStartReference2")[0].Coordinates, child.objPlayer.transform.parent.position);
        Assert.Equal("Congratulations!", HousePopupTitle);
        Tap(STATS_BUTTON);
        Wait(1);
        Tap("PanelManager/StatsPanel/3"); // the new child's button
        Assert.Equal(child.Profile.Name, Text("PanelManager/StatsPanel/NameText"));
        Wait(2);

        Launch(); // the saved login
        Wait(3);
        // Three taps step the current character from the first member to the fourth, the new
        // child.
        for (int i = 0; i < 3; i++)
            Tap(HUD + "TopBarPanel/TopBarBack/RightCharacterButton");
        Assert.Equal(child.Profile.Name, Data.CurrentCharacter.Profile.Name);
        Assert.Equal(XMLData.GetAllObjectsWithIdString("ChildStartReference2")[0].Coordinates, Data.CurrentCharacter.objPlayer.transform.parent.position);

        OpenStork();
        Spin();
        // After the restart the last use is not reset, so this spin is refused.
        Assert.Equal("Sorry", HousePopupTitle);
        Assert.Equal(2, Data.houseHold.NumKids);
    }

    [Fact]
    public void WithFourChildrenTheStorkRefusesAndKeepsTheDaysSpin()
    {
        FamilyService.Stop();
        JsonNode user = JsonNode.Parse(File.ReadAllText(_data))["Users"][0];
        JsonArray family = user["Household"]["Characters"].AsArray();
        // Three copies of the third member make six characters: two adults and four children.
        for (int i = 0; i < 3; i++)
            family.Add(family[2].DeepClone());
        File.WriteAllText(_data, user.Root.ToJsonString());
        StartService();
        Launch();
        LogIn("ranch", "pw");

        OpenStork();
        Tap(STORK + "SpinButton");
        Assert.Equal("Too Many Kids!", HousePopupTitle);
        // The refused spin leaves the wheel at rest, yet the day's use is counted.
        Assert.Equal(Vector3.zero, GameObject.Find(STORK + "Spinner").GetComponent<Rigidbody>().angularVelocity);
        Assert.Equal(1, Data.Player.storkWait.usesSinceLastUpdate);
    }
}
