/*
 * Drives the family features through the GameRun helpers as a player would, then checks both the
 * live game objects and the accounts file that the family service writes. EditAccounts rewrites
 * that JSON between a stop and a restart of the service, so each test can seed its own household
 * before Launch. LogInWithAFriend adds a second account cloned from ranch and gives the data model
 * a matching Facebook friends list, which Visit needs in order to load that friend by id. Account
 * and CharacterType re-read the file on each call, so they see whatever the game has saved up to
 * that point.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Visiting a friend and going home, leaving the nest, the family tree and the stats panel,
// driven as the host drives the game. "ranch" (Dan, his wife Eve and their grown daughter Fay, under 2000 coins) is
// the player; a friend is a copy of that account under another name, Facebook id, house and family.
public class FamilyJobsTests : GameRun
{
    /// <summary>
    /// Path prefixes for controls; the stats panel's member buttons are named by index, so STATS +
    /// "1" is Eve and STATS + "2" is Fay.
    /// </summary>
    const string STATS = "PanelManager/StatsPanel/";
    const string LEAVE = "PanelManager/LeaveNestPanel/";

    // edits the service's accounts while it is stopped: [0] is ranch
    void EditAccounts(System.Action<JsonArray> edit)
    {
        FamilyService.Stop();
        JsonNode root = JsonNode.Parse(File.ReadAllText(_data));
        edit(root["Users"].AsArray());
        File.WriteAllText(_data, root.ToJsonString());
        // StartService points UNITY_URL_MAP at the restarted service, so a Launch after this
        // reaches the edited accounts.
        StartService();
    }

    /// <summary>
    /// The file is parsed again on every call, so the result reflects the service's latest save:
    /// index 0 is ranch, and index 1 is the friend once LogInWithAFriend has run.
    /// </summary>
    JsonNode Account(int index)
    {
        return JsonNode.Parse(File.ReadAllText(_data))["Users"][index];
    }

    // ranch signed in to Facebook as 100001, with the friend Sam (100002: Sam, Sue and Tim in a modern house)
    void LogInWithAFriend()
    {
        EditAccounts(users =>
        {
            // The clone is edited rather than the original node, so ranch keeps his own names and
            // house while the friend inherits everything else, such as money, items and
            // cleanliness.
            JsonNode friend = users[0].DeepClone();
            friend["UserName"] = "sam";
            friend["FacebookID"] = 100002;
            // The visit test checks that this HouseType 2 is loaded while visiting and that
            // ranch's 1 comes back at home.
            friend["Household"]["HomeType"] = 2;
            string[] names = { "Sam", "Sue", "Tim" };
            // Only the first three characters are renamed, so the seed household must have at
            // least three.
            for (int i = 0; i < names.Length; i++)
                friend["Household"]["Characters"][i]["Name"] = names[i];
            users.Add(friend);
            users[0]["FacebookID"] = 100001;
        });
        Launch();
        LogIn("ranch", "pw");
        // The list is set after the login and includes the player's own id; Visit looks the friend
        // up by the uid given to it.
        Data.fbFriends = new List<BraveBexFacebookUser>
        {
            new BraveBexFacebookUser { uid = 100001, first_name = "Dan", last_name = "Ranch" },
            new BraveBexFacebookUser { uid = 100002, first_name = "Sam", last_name = "Modern" },
        };
    }

    // as a friend's box's Visit does (FriendsPanel.StartVisitingFriend)
    static void Visit(long fbId)
    {
        // The load is started inside a frame, as a button handler would start it; the following
        // Wait(1) runs 30 frames for it to finish.
        EngineLoop.Step(() => Data.prepareDataToVisitFriend(fbId, Data.LoadFriend));
        Wait(1);
    }

    static void OpenStats(string member)
    {
        Tap(HUD + "TopBarPanel/TopBarBack/StatsButton");
        Tap(STATS + member);
    }

    /// <summary>
    /// A name not found gives -1, so an equality assert fails with a value instead of an exception.
    /// </summary>
    static int CharacterType(JsonNode account, string name)
    {
        foreach (JsonNode c in account["Household"]["Characters"].AsArray())
            if ((string)c["Name"] == name)
                return (int)c["CharacterType"];
        return -1;
    }

    [Fact]
    public void AVisitShowsTheFriendsHouseARakeThereTellsThemAndGoHomeRebuildsOurs()
    {
        LogInWithAFriend();
        Household home = Data.houseHold;
        // Our house's item count is taken before the visit, so that the return home can be checked
        // to rebuild the same number of items.
        int items = GameObject.Find("House Architecture/Items").transform.childCount;
        Visit(100002);

        Assert.StartsWith("You just completed quest: Good Neighbor.", Text("PanelManager/PopupPanel/MainLabel"));
        // 450015 is the item granted with the visit quest; the last test adds it beforehand so
        // that no quest popup appears.
        Assert.Contains(450015L, Data.You.OwnedItems);
        Tap("PanelManager/PopupPanel/CenterButton");
        Assert.False(Data.AtHome);
        Assert.Equal(new[] { "Sam", "Sue", "Tim" }, new HouseGameNames().Names);
        Assert.Equal(2, Data.houseHold.HouseType);
        Assert.False(Control<UIButton>(HUD + "GoHomeButton").IsHidden());
        // The tool bar is absent while visiting and present again at home.
        Assert.Null(GameObject.Find(HUD + "ToolBarPanel"));

        // the friend's cleanliness 8 leaves a pile; cleaning it tells the friend and cleans our house
        GameObject pile = GameObject.Find("House Architecture/Items/AFItem_LeafPile") ?? GameObject.Find("House Architecture/Items/AFItem_DirtPile");
        // ClickAround tries from up to four camera angles until a popup answers, since the pile
        // may sit behind a wall.
        ClickAround("House Architecture/Items/" + pile.name);
        Assert.Equal("Tell Your Friend", HousePopupTitle);
        // The first stored message is the one written by cleaning the friend's pile, addressed to
        // the friend's Facebook id.
        JsonNode message = JsonNode.Parse(File.ReadAllText(_data))["Messages"][0];
        Assert.Equal(100002, (long)message["FBUserIdRecipient"]);
        Assert.Matches("^(RAKE::Dan raked your lawn|SWEEP::Dan swept your house)", (string)message["Message"]);
        Assert.Equal(9, home.Cleanliness);

        Tap("PanelManager/PopupPanel/CenterButton");
        // This runs the GoHome console command inside a frame; the one-second wait lets the house
        // reload.
        EngineLoop.Step(() => DebugConsole.Run("GoHome")); // as the host's console; the HUD's button in the next test
        Wait(1);
        Assert.True(Data.AtHome);
        Assert.Equal(items, GameObject.Find("House Architecture/Items").transform.childCount);
        // Same, not Equal: going home must restore the very Household instance held before the
        // visit, not a reloaded copy.
        Assert.Same(home, Data.houseHold);
        Assert.Equal(new[] { "Dan", "Eve", "Fay" }, new HouseGameNames().Names);
        Assert.Equal(1, Data.houseHold.HouseType);
        Assert.NotNull(GameObject.Find(HUD + "ToolBarPanel"));
    }

    // the family members in the house, as HouseGame lists them, each with a model in the scene
    class HouseGameNames
    {
        public readonly List<string> Names = new List<string>();

        /// <summary>
        /// Listing the names also fails the test if any character has no model object in the scene.
        /// </summary>
        public HouseGameNames()
        {
            foreach (Character c in GameObject.Find("HouseGame").GetComponent<HouseGame>().getAllCharacters())
            {
                Assert.True(c.objPlayer != null);
                Names.Add(c.Profile.Name);
            }
        }
    }

    [Fact]
    public void AGrownChildLeavesTheNestForWorkAndTheServiceIsTold()
    {
        Launch();
        LogIn("ranch", "pw");
        Tap(HUD + "RotatePanel/CharacterCameraButton"); // Fay, in her own view, is the one who leaves
        // Two right taps step the character view past Dan and Eve to Fay, which the name check
        // below confirms.
        Tap(HUD + "TopBarPanel/TopBarBack/RightCharacterButton");
        Tap(HUD + "TopBarPanel/TopBarBack/RightCharacterButton");
        OpenStats("2");
        Assert.Equal("Fay", Text(STATS + "NameText"));
        Tap(STATS + "LeaveNestButton");
        Assert.Equal("Fay is ready to move on and leave the nest.  What would you like Fay to do?", Text(LEAVE + "MainLabel"));

        // marriage needs Facebook: refused, and no happiness for it
        int positives = Data.Player.Positives;
        Tap(LEAVE + "MarriageButton");
        Assert.Equal("Oops", HousePopupTitle);
        // The refused marriage must leave Dan's Positives unchanged.
        Assert.Equal(positives, Data.Player.Positives);
        Tap("PanelManager/PopupPanel/CenterButton");

        // The leave-nest panel is reached again from the top bar for the second choice.
        OpenStats("2");
        Tap(STATS + "LeaveNestButton");
        Tap(LEAVE + "WorkButton");
        // Wait(0.5f) runs 15 frames for the departure to be applied before the checks.
        Wait(0.5f);
        Assert.Equal("Off to Work They Go!", HousePopupTitle);
        Assert.Empty(Data.houseHold.Kids);
        Assert.Equal(TeenProfile.CharacterType.Job, Data.houseHold.FormerKids[0].characterType);
        Assert.Null(GameObject.Find("Child: Fay Model"));
        // In the account file, 4 marks a child gone to work, as 3 marks college (see the college
        // test).
        Assert.Equal(4, CharacterType(Account(0), "Fay"));
        // Once Fay is gone, control and camera fall back to Dan.
        Assert.Same(Data.Player, Data.CurrentCharacter); // Dan is played and seen in his view
        Assert.True(Data.Player.playerControls.isActive);
        Assert.True(Data.Player.playerCamera.activeInHierarchy);
    }

    [Fact]
    public void TheFamilyTreeNamesThePlayerTheSpouseAndTheFormerKids()
    {
        // Type 3 is written before launch, so Fay starts out as a former kid who went to college.
        EditAccounts(users => users[0]["Household"]["Characters"][2]["CharacterType"] = 3);
        Launch();
        LogIn("ranch", "pw");
        Tap(HUD + "TopBarPanel/TopBarBack/StatsButton");
        Tap(STATS + "FamilyTreeButton");

        Assert.Equal("Dan", Text("PanelManager/FamilyTreePanel/PlayerName"));
        Assert.Equal("Eve", Text("PanelManager/FamilyTreePanel/SpouseName"));
        Assert.Equal("Fay went to college!", Text("PanelManager/FamilyTreePanel/ChildList/ChildItem(Clone)/Text"));
        Assert.NotNull(GameObject.Find("PanelManager/FamilyTreePanel/ChildList/ChildItem(Clone)/collegeIcon"));
    }

    [Fact]
    public void TheStatsPanelShowsEachMembersFiguresByItsButtons()
    {
        Launch();
        LogIn("ranch", "pw");
        Tap(HUD + "TopBarPanel/TopBarBack/StatsButton");
        Character dan = Data.Player;
        Assert.Equal("Dan", Text(STATS + "NameText"));
        Assert.Equal(dan.Career.name, Text(STATS + "CareerText"));
        Assert.Equal(dan.Position.name, Text(STATS + "PositionText"));
        Assert.Equal(dan.Position.rate + " coins", Text(STATS + "SalaryText"));
        Assert.Equal(Data.houseHold.BankBalance + " coins", Text(STATS + "BankText"));
        Assert.Equal("1", Text(STATS + "KidsText"));
        Assert.Equal("yes", Text(STATS + "MarriedText"));
        Assert.Equal(dan.Energy + "%", Text(STATS + "EnergyPercent"));
        Assert.Equal(dan.Happiness + "%", Text(STATS + "HappinessPercent"));
        Assert.Equal(dan.Positives + "%", Text(STATS + "PositivesPercent"));
        // Dan has no leave-nest option, and with three members there is no fourth member button.
        Assert.True(Control<UIButton>(STATS + "LeaveNestButton").IsHidden());
        Assert.True(Control<UIButton>(STATS + "3").IsHidden());

        Tap(STATS + "1");
        Assert.Equal("Eve", Text(STATS + "NameText"));
        Assert.Equal(Data.houseHold.Spouse.Energy + "%", Text(STATS + "EnergyPercent"));
        // The slider holds energy as a fraction: an energy of 80 shows as 0.8.
        Assert.Equal(Data.houseHold.Spouse.Energy / 100f, Control<UISlider>(STATS + "EnergySlider").Value);

        Tap(STATS + "2");
        Assert.Equal("Fay", Text(STATS + "NameText"));
        Assert.Equal("N/A", Text(STATS + "CareerText"));
        Assert.Equal("0 coins", Text(STATS + "BankText"));
        Assert.Equal("no", Text(STATS + "MarriedText"));
        Assert.False(Control<UIButton>(STATS + "LeaveNestButton").IsHidden());
    }

    [Fact]
    public void CollegeCosts2000CoinsAndIsRefusedWhenShort()
    {
        Launch();
        LogIn("ranch", "pw");
        int money = Data.houseHold.BankBalance;
        // The seed's balance must be below the price, or the refusal half of the test would not
        // run.
        Assert.True(money < 2000);
        OpenStats("2");
        Tap(STATS + "LeaveNestButton");
        Tap(LEAVE + "CollegeButton");
        Assert.Equal("Not Enough Money", HousePopupTitle);
        Assert.Equal(money, Data.houseHold.BankBalance);
        Assert.Single(Data.houseHold.Kids);
        Tap("PanelManager/PopupPanel/CenterButton");

        // The balance is topped up to exactly 2000, so paying for college leaves 0: for example
        // 1500 plus 500 is 2000, less 2000 is 0.
        Data.houseHold.AddToBankBalance(2000 - money);
        OpenStats("2");
        Tap(STATS + "LeaveNestButton");
        Tap(LEAVE + "CollegeButton");
        Wait(0.5f);
        Assert.Equal("Off to College!", HousePopupTitle);
        Assert.Equal(0, Data.houseHold.BankBalance);
        Assert.Empty(Data.houseHold.Kids);
        Assert.Equal(3, CharacterType(Account(0), "Fay"));
    }

    [Fact]
    public void AVisitLeavesThePlayersAndTheFriendsDataAsTheyWere()
    {
        EditAccounts(users =>
        {
            users[0]["Household"]["Characters"][2]["CharacterType"] = 4; // Fay went to work
            users[0]["OwnedItems"].AsArray().Add(450015); // and the visit quest is done
        });
        LogInWithAFriend();
        Household home = Data.houseHold;
        // The login's own saves are given a second to finish before the file is snapshotted, so
        // only the visit's writes could change it.
        Wait(1);
        string before = File.ReadAllText(_data);
        int money = home.BankBalance, food = home.FoodSupply;

        Visit(100002);
        Wait(20); // every post of the friend's household would have gone out
        // The whole file must be byte for byte unchanged, so neither the friend's nor the player's
        // account is saved during the visit.
        Assert.Equal(before, File.ReadAllText(_data));
        Tap(HUD + "GoHomeButton");
        Wait(0.5f);

        Assert.Same(home, Data.houseHold);
        Assert.Same(home.Player, Data.Player);
        Assert.Equal(money, home.BankBalance);
        Assert.Equal(food, home.FoodSupply);
        Assert.Single(home.FormerKids);
        // Account 0 is compared again after going home, so returning must not write ranch's data
        // either.
        Assert.Equal(JsonNode.Parse(before)["Users"][0].ToJsonString(), Account(0).ToJsonString());
    }
}
