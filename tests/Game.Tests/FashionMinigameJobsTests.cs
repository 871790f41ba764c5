using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The Fashion shift, driven as the host drives it: a new Fashion player works at the office computer.
public class FashionMinigameJobsTests : GameRun
{
    const string GAME = "PanelManager/MinigameFashion/MinigameFashion/";

    static void PlayNow()
    {
        Click("AFItem_Office_Computer");
        Wait(0.5f);
        Tap(GAME + "PlayNowButton");
    }

    [Fact]
    public void WinningOutfitsPayTheBonusAndTimeUpPaysNone()
    {
        Launch();
        SignUp("pat", "secret1", "pat@example.com");
        SetUpNewPlayer("Ranch"); // Fashion, a Sales Clerk: 100 coins a shift
        // The computer is only clickable on screen; the 2 seconds let the camera finish turning.
        Tap(HUD + "RotatePanel/RotateRightButton");
        Wait(2);
        Household house = Data.houseHold;
        long coins = house.BankBalance;

        // the model wears only garments of her style, one a kind she still lacks, the rack renewed till she has shoes
        // and a whole outfit or a top and a bottom
        PlayNow();
        ModelStand model = Control<ModelStand>(GAME.TrimEnd('/'));
        while (GameObject.Find(GAME + "NewRackButton") != null)
        {
            foreach (RackItem item in Object.FindObjectsOfType(typeof(RackItem)))
            {
                // The garment's kind is the part of its id before the first '_'.
                string kind = item.xmlData.attributes["id"].Split('_')[0];
                // An outfit counts as every kind except shoes.
                bool worn = model.clothes.Exists(garment => garment.type == kind || garment.type == ClothingTypes.OUTFIT && kind != ClothingTypes.SHOES);
                if (!item.placed && !worn && System.Array.IndexOf(item.xmlData.attributes["styles"].Split(','), model.style) >= 0
                    && (kind == ClothingTypes.SHOES || kind == ClothingTypes.OUTFIT || kind == ClothingTypes.SHIRT || kind == ClothingTypes.PANTS))
                    Tap(item);
            }
            Tap(GAME + "SubmitButton");
            if (GameObject.Find(GAME + "NewRackButton") != null)
                Tap(GAME + "NewRackButton");
        }
        // 150 is the shift's 100 plus a 50 bonus for the winning outfits.
        Assert.Equal(coins + 150, house.BankBalance);

        // four hours on, the next show runs out of time with no outfit shown
        TimedActionManager.instance.getActionByType(TimedActionType.WAITING_TO_WORK).lastTimeUsed -= TimedActionType.WAITING_TO_WORK.waitTime;
        Wait(1.1f);
        PlayNow();
        // Long enough for the show's time to run out with nothing submitted.
        Wait(91);
        Assert.Null(CurrentPanel);
        // Running out of time pays only the shift's 100, with no bonus.
        Assert.Equal(coins + 150 + 100, house.BankBalance);
    }
}
