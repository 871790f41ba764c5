/*
 * Tests the Facebook friends panel, gift sending and the inbox against a family service seeded
 * with two extra accounts cloned from ranch. LogInWithFriends writes those accounts, with any
 * pending message, to the service file, writes a Facebook settings file naming the player and both
 * friends, and then logs in through the Facebook button. The friends list and gift rows are read
 * by index from their scroll lists, and OpenGifts swaps in a test catalogue just before the gift
 * panel opens. Results are checked in the household's money and food and in the Messages array of
 * the service file.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// The Facebook friends panel, sending a gift and the inbox, driven as the host drives the game. The user
// "ranch" is Pat Smith (100001) on Facebook; "sam" (100002) and "kim" (100003), copies of ranch's household, are
// friends, Kim the happiest, then Sam.
public class FriendsJobsTests : GameRun
{
    const string FRIENDS = "PanelManager/FriendsPanel/";
    const string GIFTS = "SendGiftPanel(Clone)/GiftList";
    const string INBOX = "PanelManager/InboxPanel/";
    const string GIFT = "[{\"MessageID\":7,\"FBUserIdSender\":100002,\"FBUserIdRecipient\":100001,\"Status\":1,"
        + "\"Message\":\"Sam sent a gift\\u00A7Hey!  Your friend Sam Lee sent you a Bag of Groceries\",\"ItemId\":400001}]";

    // the friends' accounts, a message in the service, the player's own account edited, and the Facebook sign-in,
    // then a login with Facebook
    void LogInWithFriends(string message, System.Action<JsonNode> editPlayer = null)
    {
        FamilyService.Stop(); // it holds the accounts read at its start
        JsonNode root = JsonNode.Parse(File.ReadAllText(_data));
        JsonArray users = root["Users"].AsArray();
        users[0]["FacebookID"] = 100001;
        // Every character in a friend's household gets the same Positives, so Kim with 9 ranks
        // above Sam with 7, and the panel shows 9 as 90%.
        foreach ((string name, int id, int positives) in new[] { ("sam", 100002, 7), ("kim", 100003, 9) })
        {
            JsonNode user = users[0].DeepClone();
            user["UserName"] = name;
            user["FacebookID"] = id;
            foreach (JsonNode character in user["Household"]["Characters"].AsArray())
                character["Positives"] = positives;
            users.Add(user);
        }
        // With no message given, the seed's Messages array is left as it is.
        if (message != null)
            root["Messages"] = JsonNode.Parse(message);
        // The player is edited only after the friends are cloned, so the edits never reach sam or
        // kim.
        editPlayer?.Invoke(users[0]);
        File.WriteAllText(_data, root.ToJsonString());
        StartService();
        // The settings file lives in the test folder and is read through FACEBOOK_SETTINGS, which
        // Dispose clears again.
        string settings = Path.Combine(_dir, "facebook.json");
        File.WriteAllText(settings, "{\"id\":\"100001\",\"name\":\"Pat Smith\",\"friends\":[{\"id\":\"100002\",\"name\":\"Sam Lee\"},{\"id\":\"100003\",\"name\":\"Kim Park\"}]}");
        System.Environment.SetEnvironmentVariable("FACEBOOK_SETTINGS", settings);
        Launch();
        Tap(LOGIN + "LoginGroup/FacebookButton");
        // Wait(4) runs 120 frames for the Facebook login and the house to load.
        Wait(4);
    }

    // the friends panel from the tool bar, the friends' data allowed in its popup
    static void OpenFriends()
    {
        Tap(HUD + "ToolBarPanel/FriendsButton");
        // The right button grants access to the friends' data, and the center button then
        // dismisses the popup that follows.
        Tap("PanelManager/PopupPanel/RightButton");
        Wait(1);
        Tap("PanelManager/PopupPanel/CenterButton");
    }

    // the gift panel from Sam's box (the second), with the catalogue the four gifts are drawn from
    static void OpenGifts(params GiftItem[] catalogue)
    {
        // The catalogue replaces the provider's list just before the panel opens, so the draw can
        // only pick from these gifts.
        XMLGiftCatalogProvider.giftItems = catalogue.ToList();
        // Both selections are nulled before the tap, and the draw test reads NonSeedGiftSelection
        // after it, so a value found there comes from this opening.
        EZGUIController.NonSeedGiftSelection = EZGUIController.SeedGiftSelection = null;
        // Row 1 is Sam, because rows are sorted Kim, Sam, then the player.
        Tap(Row(FRIENDS + "FriendList", 1).Find("SendGiftButton").GetComponent<UIButton>());
    }

    // a row of a list, as the host's "Name[i]" reaches it
    static UnityEngine.Transform Row(string list, int index)
    {
        return Control<UIScrollList>(list).GetItem(index).gameObject.transform;
    }

    static string[] Texts(string list, string label)
    {
        // Collects one label's text from each row, 0 through Count - 1, in the list's order.
        return Enumerable.Range(0, Control<UIScrollList>(list).Count).Select(i => Row(list, i).Find(label).GetComponent<SpriteText>().Text).ToArray();
    }

    static void SendGift(int index)
    {
        Tap(Row(GIFTS, index).Find("SendGiftButton").GetComponent<UIButton>());
    }

    /// <summary>
    /// The extra names come first and the four seeds last, each with an id from 470001 upward and a
    /// third argument rising from 10: Hat, Cap, Mug and Pen get 10 to 13, and the seeds 14 to 17.
    /// </summary>
    static GiftItem[] Catalogue(params string[] names)
    {
        // rarity 1 each; seeds for the seed share of the four
        return names.Concat(new[] { "Carrot Seeds", "Daisy Seeds", "Iris Seeds", "Tulip Seeds" })
            .Select((name, i) => new GiftItem(470001 + i, 1, 10 + i, name, name + "!")).ToArray();
    }

    [Fact]
    public void TheHudsFriendsButtonListsThePlayerAndFriendsByHappinessWithTheirStanding()
    {
        LogInWithFriends(null);
        OpenFriends();

        string list = FRIENDS + "FriendList";
        Assert.Equal(new[] { "Kim Park", "Sam Lee", "Pat Smith" }, Texts(list, "NameText"));
        Assert.Equal(new[] { "1", "2", "3" }, Texts(list, "RankText"));
        Assert.Equal("90%", Texts(list, "HappinessValue")[0]);
        // The player's own row, last by happiness, has no gift button.
        Assert.False(Row(list, 2).Find("SendGiftButton").gameObject.activeSelf); // the player's own box
        Tap(FRIENDS + "RightButton");
        // The right button scrolls the list to its end, a ScrollPosition of 1.
        Assert.Equal(1f, Control<AFUIScrollList>(FRIENDS + "FriendList").ScrollPosition);
    }

    [Fact]
    public void LinkingAPasswordLoginToFacebookFromTheFriendsPanelAsksForTheFriendsThenListsThem()
    {
        LogInWithFriends(null);
        // Removing the saved login makes the next Launch show the login form, so the password
        // login below is a fresh one.
        File.Delete(Path.Combine(_dir, "data", "login.bin"));
        Launch();
        LogIn("ranch", "pw");
        Tap(HUD + "ToolBarPanel/FriendsButton");
        Assert.Equal("LINK TO FACEBOOK", HousePopupTitle);
        Tap("PanelManager/PopupPanel/RightButton");
        Wait(1);
        Tap("PanelManager/PopupPanel/CenterButton"); // Congratulations!
        Assert.Equal("CONNECT WITH FRIENDS", HousePopupTitle);
        Tap("PanelManager/PopupPanel/RightButton");
        Wait(1);
        Tap("PanelManager/PopupPanel/CenterButton"); // THANK YOU

        Tap(HUD + "ToolBarPanel/FriendsButton");
        Assert.Equal(new[] { "Kim Park", "Sam Lee", "Pat Smith" }, Texts(FRIENDS + "FriendList", "NameText"));
    }

    [Fact]
    public void AGiftFromAFriendsBoxChargesThePlayerAndWaitsInTheFriendsInbox()
    {
        LogInWithFriends(null);
        OpenFriends();
        OpenGifts(Catalogue("Hat", "Cap", "Mug", "Pen"));
        int money = Data.houseHold.BankBalance;
        // The price is looked up by the name shown in row 1, so the test holds whichever gift was
        // drawn there.
        string gift = Texts(GIFTS, "NameText")[1];
        SendGift(1);
        Wait(1);

        Assert.Equal("Send a Gift", HousePopupTitle);
        int price = XMLGiftCatalogProvider.giftItems.Find(g => g.name == gift).price;
        Assert.Equal(money - price, Data.houseHold.BankBalance);
        JsonNode sent = JsonNode.Parse(File.ReadAllText(_data))["Messages"][0];
        Assert.Equal(100002, (long)sent["FBUserIdRecipient"]);
        Assert.EndsWith("sent you a " + gift, (string)sent["Message"]);
    }

    [Fact]
    public void TheFriendsPanelClosesWhenTheFriendsDataCannotBeHad()
    {
        LogInWithFriends(null);
        // The service is stopped before the panel asks for the friends' data, so that request
        // cannot succeed.
        FamilyService.Stop();
        OpenFriends();
        Assert.NotEqual("FriendsPanel", CurrentPanel);
    }

    [Fact]
    public void TheDrawOffersTheRarityOneGiftsFirstThenRarityTwoNeverRarityZero()
    {
        LogInWithFriends(null);
        OpenFriends();
        // Six gifts go in before the seeds: one of rarity 0, three of rarity 2 and two of rarity
        // 1.
        OpenGifts(new[] { new GiftItem(410049, 0, 5, "Never", ""), new GiftItem(410040, 2, 5, "Rare1", ""),
            new GiftItem(410030, 1, 5, "Common1", ""), new GiftItem(410082, 2, 5, "Rare2", ""),
            new GiftItem(410051, 2, 5, "Rare3", ""), new GiftItem(400001, 1, 5, "Common2", "") }.Concat(Catalogue()).ToArray());

        string[] drawn = EZGUIController.NonSeedGiftSelection.Select(g => g.name).ToArray();
        Assert.Equal(4, drawn.Length);
        Assert.Contains("Common1", drawn);
        Assert.Contains("Common2", drawn);
        // Four non-seed gifts are drawn: both rarity-one gifts, then two of the three rarity-two
        // gifts.
        Assert.Equal(2, drawn.Count(n => n.StartsWith("Rare")));
        Assert.DoesNotContain("Never", Texts(GIFTS, "NameText"));
        // Exactly one seed row is shown in the list alongside the drawn gifts.
        Assert.Single(Texts(GIFTS, "NameText"), n => n.EndsWith("Seeds"));
    }

    [Fact]
    public void AGiftThePlayerCannotAffordIsRefusedAndNotSent()
    {
        LogInWithFriends(null);
        OpenFriends();
        OpenGifts(Catalogue("Hat", "Cap", "Mug", "Pen"));
        // Adding 5 minus the balance sets the balance to exactly 5, for example 1200 plus -1195;
        // every catalogue price is at least 10.
        Data.houseHold.AddToBankBalance(5 - Data.houseHold.BankBalance);
        SendGift(0);
        Wait(1);

        Assert.Equal("Sorry", HousePopupTitle);
        Assert.Equal(5, Data.houseHold.BankBalance);
        // No message was seeded, so the Messages array must still be empty after the refused gift.
        Assert.Empty(JsonNode.Parse(File.ReadAllText(_data))["Messages"].AsArray());
    }

    [Fact]
    public void TheDebugPanelsInboxListsAGiftWhichAcceptedFillsTheHouseholdAndLeavesTheInbox()
    {
        LogInWithFriends(GIFT);
        int food = Data.houseHold.FoodSupply;
        Tap(HUD + "ToolBarPanel/DebugButton");
        Tap("PanelManager/DebugPanel/op-i");
        Wait(1);
        Assert.Equal("Sam sent a gift", Control<InboxListItem>(INBOX + "MessageList/InboxListItem(Clone)").Text);
        Tap(INBOX + "MessageList/InboxListItem(Clone)");
        Assert.Equal("Hey!  Your friend Sam Lee sent you a Bag of Groceries", Text(INBOX + "MessageDescriptionText"));
        Tap(INBOX + "AcceptButton");
        Wait(1);

        // Accepting the Bag of Groceries gift adds 10 to the food supply.
        Assert.Equal(food + 10, Data.houseHold.FoodSupply);
        Assert.Equal(0, (int)JsonNode.Parse(File.ReadAllText(_data))["Messages"][0]["Status"]);
    }

    [Fact]
    public void AnInboxTheServiceCouldNotGiveIsAskedForAgainWhenOpenedAgain()
    {
        LogInWithFriends(GIFT, player =>
        {
            // A user name and password equal to the Facebook id match what the test treats as a
            // Facebook-made account.
            player["UserName"] = "100001"; // an account made by Facebook login
            player["Password"] = "100001";
        });
        Launch(); // the saved login, which does not connect to Facebook, asks for no messages
        Wait(3);
        // The service is down while the inbox first opens, so that request fails; after the
        // restart, reopening must ask for the messages again.
        FamilyService.Stop();
        Tap(HUD + "ToolBarPanel/DebugButton");
        Tap("PanelManager/DebugPanel/op-i");
        Wait(1);
        StartService();
        Tap(INBOX + "CloseButton");
        Tap(HUD + "ToolBarPanel/DebugButton");
        Tap("PanelManager/DebugPanel/op-i");
        Wait(1);
        Assert.Equal("Sam sent a gift", Control<InboxListItem>(INBOX + "MessageList/InboxListItem(Clone)").Text);
    }

    [Fact]
    public void AMarriageProposalInTheInboxIsAnsweredWithAGrownChildAndJoinsBothFamilies()
    {
        LogInWithFriends("[{\"MessageID\":8,\"FBUserIdSender\":100002,\"FBUserIdRecipient\":100001,\"Status\":1,\"ItemId\":461000,"
            + "\"Message\":\"MARRIAGE::Fay::Sam sent you a marriage proposal\\u00A7choose the child you want to get married\"}]",
            player =>
            {
                // Type 4 marks the player's Fay as gone to work, which makes her the child offered
                // in the answer popup.
                player["Household"]["Characters"][2]["CharacterType"] = 4; // the player's Fay went to work
                player["UserName"] = "100001"; // an account made by Facebook login
                player["Password"] = "100001";
            });
        Tap(HUD + "ToolBarPanel/DebugButton");
        Tap("PanelManager/DebugPanel/op-i");
        Wait(1);
        Tap(INBOX + "MessageList/InboxListItem(Clone)");
        Tap(INBOX + "AcceptButton");
        // The answer popup's button is named after the child that can be chosen.
        Assert.Equal("Fay", Control<UIButton>("PanelManager/PopupPanel/CenterButton").Text);
        Tap("PanelManager/PopupPanel/CenterButton");
        Wait(1);

        Assert.Equal("Congratulations!", HousePopupTitle);
        JsonNode root = JsonNode.Parse(File.ReadAllText(_data));
        foreach (int user in new[] { 0, 1 }) // the player's Fay and Sam's Fay, still at home when proposed for
        {
            // Type 5 in both accounts shows that the marriage is stored for the player's Fay and
            // for Sam's Fay.
            Assert.Equal(5, (int)root["Users"][user]["Household"]["Characters"][2]["CharacterType"]);
            Assert.Equal("Fay", (string)root["Users"][user]["FamilyTree"][0]["TheirCharactersName"]);
        }
        Assert.Equal(0, (int)root["Messages"][0]["Status"]);

        // started again on the saved login, which does not connect to Facebook, the tree names no friend
        Launch();
        Wait(3);
        Tap(HUD + "TopBarPanel/TopBarBack/StatsButton");
        Tap("PanelManager/StatsPanel/FamilyTreeButton");
        // Without a Facebook login no friends list is loaded, so the friend's name is blank in the
        // sentence.
        Assert.Equal("Fay married your friend 's child!", Text("PanelManager/FamilyTreePanel/ChildList/ChildItem(Clone)/Text"));

        // after a fresh Facebook login, the family tree names the friend the child married
        File.Delete(Path.Combine(_dir, "data", "login.bin"));
        Launch();
        Tap(LOGIN + "LoginGroup/FacebookButton");
        Wait(4);
        Tap(HUD + "TopBarPanel/TopBarBack/StatsButton");
        Tap("PanelManager/StatsPanel/FamilyTreeButton");
        Assert.Equal("Fay married your friend Sam's child!", Text("PanelManager/FamilyTreePanel/ChildList/ChildItem(Clone)/Text"));
    }

    [Fact]
    public void AnInboxMessageKeepsItsTokensApartFromItsTitleAndDescription()
    {
        InboxListItem item = new UnityEngine.GameObject("Row").AddComponent<InboxListItem>();
        BrinoVia.WebServices.ReturnObjects.Structs.GiftData proposal = new BrinoVia.WebServices.ReturnObjects.Structs.GiftData();
        proposal.Message = "MARRIAGE::Ann::Sam sent you a marriage proposal\u00A7choose the child";
        item.Init(3, proposal, false);

        Assert.Equal("Sam sent you a marriage proposal", item.Text);
        Assert.Equal("choose the child", item.MessageDescription);
        // The title part is not stored as a data token, so index 2 reads null.
        Assert.Equal(new[] { "MARRIAGE", "Ann", null }, new[] { item.GetDataToken(0), item.GetDataToken(1), item.GetDataToken(2) });
        UnityEngine.Object.DestroyImmediate(item.gameObject);
    }
}
