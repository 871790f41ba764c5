using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The quests, driven as the host drives them, as the user "ranch" of family.seed.json (Dan, Eve and
// Fay, 1600 coins); then the rules the quest list rests on, entered where the game enters them.
public class QuestJobsTests : GameRun
{
    const string BADGE = HUD + "TopRightPanel/QuestCount";

    // The program started (again) in the same data folder: logs in as ranch, or from the saved login.
    static void Start()
    {
        Launch();
        // A saved login goes straight into UIScene, so LogIn runs only otherwise.
        if (Application.loadedLevelName != "UIScene")
            LogIn("ranch", "pw");
    }

    // the quest list's rows, top to bottom
    static QuestListItemContainer[] Rows()
    {
        UIScrollList list = Control<UIScrollList>("PanelManager/QuestPanel/QuestList");
        return Enumerable.Range(0, list.Count).Select(i => (QuestListItemContainer)list.GetItem(i)).ToArray();
    }

    static string[] Listed()
    {
        return QuestManager.instance.GetQuestListProvider().Select(q => q.Name).ToArray();
    }

    static void Buy(long uid)
    {
        StoreListItem row = UnityEngine.Object.FindObjectsOfType(typeof(StoreListItem)).Cast<StoreListItem>().First(r => r.storeItem.uid == uid);
        Tap(row.transform.Find("PurchaseButton").GetComponent<UIButton>());
        Wait(0.5f);
    }

    [Fact]
    public void TheQuestListOpensFromTheHudAndBuyingFurnitureCompletesRedecorateForGood()
    {
        Start();
        Tap(HUD + "TopRightPanel/QuestButton");
        QuestListItemContainer[] rows = Rows();
        // The badge counts the unfinished quests, so at first every row counts.
        Assert.Equal(rows.Length.ToString(), Control<SpriteText>(BADGE).Text); // none done yet
        Assert.Equal(new[] { "Moving Up", "Redecorate" }, rows.Take(2).Select(r => r.GetComponentInChildren<SpriteText>().Text));
        Tap(rows[1]);
        Assert.Equal("Buy 3 pieces of furniture from the store.", Control<SpriteText>("PanelManager/QuestPanel/DescriptionText").Text);
        Tap("PanelManager/QuestPanel/CloseButton");
        Assert.Null(CurrentPanel);

        Tap(HUD + "ToolBarPanel/StoreButton");
        Tap("PanelManager/StorePanel/HouseholdButton");
        Tap("PanelManager/HouseholdPanel/Furniture");
        Buy(410019); // the closet and the double bed
        Buy(410023);
        // Two pieces of the three change nothing.
        Assert.Equal(rows.Length.ToString(), Control<SpriteText>(BADGE).Text);
        Buy(410040); // the armchair goes into the house, paid for once its place is taken
        Tap("House GUI/EZGui Camera/Screen Placement/EditMode/ExitEditButton");
        // A moment for the quest to be checked after the placement.
        Wait(0.3f);
        Assert.Equal((rows.Length - 1).ToString(), Control<SpriteText>(BADGE).Text);
        Assert.Contains(SoundFXManager.FindSoundFXManager().gameObject.GetComponents(typeof(AudioSource)).Cast<AudioSource>(), s => s.isPlaying && s.clip.name == "bravebex_ui_Alert02");
        string titles = "";
        // Closes every queued popup in turn, collecting their titles, since the Congratulations
        // need not come first.
        while (GameObject.Find("PanelManager/PopupPanel") != null)
        {
            titles += Control<SpriteText>("PanelManager/PopupPanel/TitleLabel").Text + ";";
            Tap("PanelManager/PopupPanel/CenterButton");
        }
        Assert.Contains("Congratulations;", titles);

        Start(); // the service kept it: still done
        Assert.Equal((rows.Length - 1).ToString(), Control<SpriteText>(BADGE).Text);
        Tap(HUD + "TopRightPanel/QuestButton");
        // Done quests are listed after the open ones.
        QuestListItemContainer last = Rows().Last();
        Assert.Equal("Redecorate", last.GetComponentInChildren<SpriteText>().Text);
        Assert.Equal(1, last.GetComponentInChildren<AFUIStateToggleBtn>().StateNum); // checked
    }

    [Fact]
    public void AQuestIsListedOnceItsPrerequisitesHoldAndDoneQuestsSinkBelowTheOpenOnes()
    {
        Start();
        Assert.Contains("Happy Home", Listed());
        Assert.DoesNotContain("Happier Home", Listed()); // after Happy Home
        Assert.DoesNotContain("Make a Splash", Listed()); // over 2000 coins
        Assert.Contains("Protect the Family", Listed()); // a family of three

        int open = QuestManager.instance.GetUnfinishedQuestCount();
        Data.You.OwnedItems.Add(450012); // Happy Home done
        // 1600 + 100 + 1000 = 2700 coins, over the 2000 that Make a Splash needs.
        Data.houseHold.AddToBankBalance(1000);
        string[] listed = Listed();
        Assert.Equal("Happy Home", listed.Last());
        Assert.InRange(Array.IndexOf(listed, "Make a Splash"), 0, Array.IndexOf(listed, "Happier Home") - 1); // display order
        // Happy Home leaves the open quests while Happier Home and Make a Splash join them: -1 + 2
        // = +1.
        Assert.Equal(open + 1, QuestManager.instance.GetUnfinishedQuestCount());
    }

    [Fact]
    public void TheSecondRakedLeafPileCompletesYardWorkEvenAfterARestart()
    {
        Start();
        // Each action is entered within a frame step, as the game enters it.
        EngineLoop.Step(() => QuestManager.instance.HandleQuestRelatedAction(eQuestActionType.clean, XMLData.houseHoldItems["AFItem_LeafPile"]));
        EngineLoop.Step(() => QuestManager.instance.HandleQuestRelatedAction(eQuestActionType.clean, XMLData.houseHoldItems["AFItem_DirtPile"]));
        // A second for the counts to be sent before the restart.
        Wait(1);
        Assert.DoesNotContain(450009L, Data.You.OwnedItems);

        Start(); // the service keeps the count
        EngineLoop.Step(() => QuestManager.instance.HandleQuestRelatedAction(eQuestActionType.clean, XMLData.houseHoldItems["AFItem_LeafPile"]));
        Wait(1);
        // The second leaf pile completes it, counted across the restart; the dirt pile did not
        // count toward it.
        Assert.Contains(450009L, Data.You.OwnedItems); // Yard Work
        Assert.DoesNotContain(450008L, Data.You.OwnedItems); // one sweep of two
    }
}
