using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The family acting on the house's items: clicks on the floor and on house objects as the host clicks them,
// with the user "ranch" (Dan, his wife Eve and their girl Fay).
public class HouseActionsJobsTests : GameRun
{
    const string ITEMS = "House Architecture/Items/";

    static void ClosePopup()
    {
        Tap("PanelManager/PopupPanel/CenterButton");
    }

    [Fact]
    public void ClickingTheFloorWalksThereAndAnItemRunsItsTimedActionWithItsBonus()
    {
        Launch();
        LogIn("ranch", "pw");
        CharacterControls dan = Data.Player.playerControls;
        Vector3 start = dan.transform.position;

        Click("House Architecture/Floors/Lot");
        // The marker shows where the player was sent on the floor.
        Assert.NotNull(GameObject.Find("Marker"));
        Wait(1);
        Assert.NotEqual(start, dan.transform.position);

        int positives = Data.Player.Positives;
        Click(ITEMS + "AFItem_Outdoor_FlowerBed"); // gardening: 3 s, then the garden's positives
        Assert.True(dan.performingAction);
        // Two tenths of a second past the 3 s action, so the check does not race the action's end.
        Wait(3.2f);
        Assert.False(dan.performingAction);
        Assert.Equal(positives + 20, Data.Player.Positives); // 2 points of 10

        // a tap at the feet of Dan, idle at the flower bed: he stays, not off to the floor he was sent to before
        Vector3 atBed = dan.transform.position;
        // A ray from 500 units straight above comes down at his own feet, whatever the camera's
        // angle.
        dan.MoveTo(new Ray(atBed + Vector3.up * 500, Vector3.up * -1));
        Wait(1);
        Assert.Equal(atBed, dan.transform.position);
        // No marker is left for a move to where he already stands.
        Assert.Null(GameObject.Find("Marker"));

        Click(ITEMS + "AFItem_Outdoor_Newspaper");
        Assert.Equal("NewspaperPanel", CurrentPanel);
    }

    [Fact]
    public void CookingLaysTheTableAndEatingAtAChairTakesAMeal()
    {
        Launch();
        LogIn("ranch", "pw");
        Tap(HUD + "RotatePanel/RotateLeftButton"); // the kitchen is seen from the street side
        Wait(2);
        Click(ITEMS + "AFItem_Kitchen_Stove");
        // Just past the cooking's 30 s, so the table is laid before the chair is clicked.
        Wait(30.1f);
        // Read after the cooking, so the next check sees the meal's drop alone.
        int food = Data.houseHold.FoodSupply;

        Click(ITEMS + "AFItem_DiningTable/Chair1");
        Assert.True(Data.Player.playerControls.thisAnimation.IsPlaying("eat"));
        Wait(30.1f);
        Assert.Equal(food - 1, Data.houseHold.FoodSupply);
        // The modulo keeps the state's two lowest decimal digits; the higher digits are not
        // checked here.
        Assert.Equal(1, ItemStateManager.instance.GetItemState("450020") % 100); // a day of Regular Meals' three
        Click(ITEMS + "AFItem_DiningTable/Chair1"); // that setting is eaten: only a seat now
        Assert.True(Data.Player.playerControls.thisAnimation.IsPlaying("sit"));
    }

    [Fact]
    public void AdultsChildrenAndTheCooldownsAreRefusedWhatIsNotTheirs()
    {
        Launch();
        LogIn("ranch", "pw");
        Tap(HUD + "RotatePanel/RotateRightButton"); // the sandbox is off the screen at first
        Wait(2);
        Click(ITEMS + "AFItem_Outdoor_Sandbox");
        Assert.Contains("Adults cannot", Text("PanelManager/PopupPanel/MainLabel"));
        ClosePopup();
        // Turned back to the first view, since the next items are clicked from there.
        Tap(HUD + "RotatePanel/RotateLeftButton");
        Wait(2);

        Click(ITEMS + "AFItem_Vitamins");
        // The second click in the same day meets the cooldown.
        Click(ITEMS + "AFItem_Vitamins");
        Assert.Equal("Already had Vitamins Today", HousePopupTitle);
        ClosePopup();

        Click(ITEMS + "AFItem_Outdoor_FlowerBed");
        // The gardening is waited out, so the second click meets the cooldown and not a busy
        // player.
        Wait(3.2f);
        Click(ITEMS + "AFItem_Outdoor_FlowerBed");
        Assert.Equal("No gardening yet!", HousePopupTitle);
        ClosePopup();

        Tap(HUD + "TopBarPanel/TopBarBack/RightCharacterButton");
        Tap(HUD + "TopBarPanel/TopBarBack/RightCharacterButton");
        Assert.Equal("Fay", Data.CurrentCharacter.Profile.Name);
        Click(ITEMS + "AFItem_Outdoor_FlowerBed");
        Assert.Contains("Children cannot", Text("PanelManager/PopupPanel/MainLabel"));
    }

    [Fact]
    public void APileTheDirtMakesIsSweptOrRakedAwayForCleanliness()
    {
        Launch();
        LogIn("ranch", "pw");
        Household household = Data.houseHold;
        household.AddCleanliness(-2); // dirtier by two points: a pile, indoors dirt, outdoors leaves
        Transform items = GameObject.Find(ITEMS.TrimEnd('/')).transform;
        Transform pile = items.Find("AFItem_DirtPile") ?? items.Find("AFItem_LeafPile");
        int cleanliness = household.Cleanliness;

        // a tap right above the pile, whatever the camera sees in front of it
        Data.Player.playerControls.MoveTo(new Ray(pile.position + Vector3.up * 500, Vector3.up * -1));
        Wait(4);
        Assert.True(pile == null);
        Assert.Equal(cleanliness + 2, household.Cleanliness);
    }

    [Fact]
    public void TheFifthFlowerFillsTheVaseOnceForItsBonus()
    {
        Launch();
        LogIn("ranch", "pw");
        Household household = Data.houseHold;
        household.FlowersGathered = 4;

        Data.Player.playerControls.processActionBonus(ActionBonusType.PICK_FLOWER, Data.Player);
        Assert.Equal(5, household.FlowersGathered);
        Assert.Equal(100, Data.Player.Positives); // 6 points and the vase's 5, at most 10
        Assert.Equal("Congratulations", HousePopupTitle);

        Data.Player.playerControls.processActionBonus(ActionBonusType.PICK_FLOWER, Data.Player);
        Assert.Equal(5, household.FlowersGathered);
        Wait(1);
        Assert.Contains(450012L, Data.You.OwnedItems); // Happy Home: Dan's happiness up to 87
    }

    [Fact]
    public void DancingPlaysTheDanceMusicUntilTheDancerMovesOn()
    {
        Launch();
        LogIn("ranch", "pw");
        Tap(HUD + "ToolBarPanel/StoreButton");
        Tap("PanelManager/StorePanel/HouseholdButton");
        Tap("PanelManager/HouseholdPanel/Electronics");
        // The Electronics list must show uid 410090, else stereo is null and the next line throws.
        StoreListItem stereo = (StoreListItem)Array.Find(Object.FindObjectsOfType(typeof(StoreListItem)), row => ((StoreListItem)row).storeItem.uid == 410090);
        Tap(stereo.transform.Find("PurchaseButton").GetComponent<UIButton>());
        ClosePopup();
        // Leaving edit mode puts the bought stereo in the house, ready to click.
        Tap("House GUI/EZGui Camera/Screen Placement/EditMode/ExitEditButton");
        AudioSource music = SoundFXManager.FindSoundFXManager().GetComponent<AudioSource>();
        // The track playing before the dance, which must come back once the dancer moves on.
        string track = music.clip.name;

        Click(ITEMS + "AFItem_Stereo");
        Assert.Equal("bravebex_sfx_Dance", music.clip.name);
        SoundFXManager.FindSoundFXManager().PlayNextSong(); // waits for the dance to end
        Assert.Equal("bravebex_sfx_Dance", music.clip.name);

        // Walking off ends the dance.
        Click("House Architecture/Floors/Lot");
        Assert.Equal(track, music.clip.name);
    }
}
