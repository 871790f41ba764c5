/*
 * Drives the store through the running game. One test buys clothing for the spouse, paint and TVs,
 * which swap in the house, and checks them again after a restart. Others cover an armchair that is
 * placed, moved, turned, paid for on leaving edit mode and later sold, the redeem button's
 * refusal, the item limit, and a price beyond the balance. Saved rewrites the service's JSON and
 * must run before Launch, since it stops and restarts the service around the edit.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The store, edit mode, the item limit and code redemption, with the user "ranch" (Dan, whom the data
// makes a woman, Eve a man and Fay a girl), driven as the host drives them.
public class StoreJobsTests : GameRun
{
    const string SCREEN = "PanelManager/StoreScreen/";
    const string EDIT = "House GUI/EZGui Camera/Screen Placement/EditMode/";

    static void OpenStore(string department, string screen)
    {
        Tap(HUD + "ToolBarPanel/StoreButton");
        Tap("PanelManager/StorePanel/" + department + "Button");
        Tap("PanelManager/" + department + "Panel/" + screen);
    }

    // a row of the store screen's list, by its item's name
    static StoreListItem Row(string name)
    {
        // Single throws unless exactly one row on the open screen carries this name.
        return UnityEngine.Object.FindObjectsOfType(typeof(StoreListItem)).Cast<StoreListItem>().Single(row => row.storeItem.name == name);
    }

    /// <summary>
    /// PurchaseButton buys; OwnedButton equips an item already owned. A popup opened by the tap is
    /// closed with its center button, so the next step starts without one.
    /// </summary>
    static void Buy(string name, string button = "PurchaseButton")
    {
        Tap(Row(name).transform.Find(button).GetComponent<UIButton>());
        if (HousePopupTitle != null)
            Tap("PanelManager/PopupPanel/CenterButton");
    }

    static bool WallsShow(string material)
    {
        // True when any wall's renderer has a material of this name, among all of its materials.
        return GameObject.Find("House Architecture").GetComponent<HouseBuilder>().walls.Any(wall => wall.renderer.materials.Any(m => m.name == material));
    }

    // Before the login: the household's saved money and placed items, as the service keeps them.
    void Saved(int money, int placedArmchairs)
    {
        FamilyService.Stop();
        // Edits the first user in the data file.
        JsonNode user = JsonNode.Parse(File.ReadAllText(_data))["Users"][0];
        user["Household"]["Money"] = money;
        JsonArray placed = new JsonArray();
        for (int i = 0; i < placedArmchairs; i++)
            placed.Add(new JsonObject { ["DataID"] = 200 + i, ["ItemId"] = 410040, ["PosX"] = 1600 + 64 * (i % 7), ["PosY"] = 2900 + 64 * (i / 7), ["Orientation"] = 0, ["StatusFlags"] = 0 });
        user["PlacedItems"] = placed;
        // 300 lies above every DataID written here, which reaches 240 for 41 items.
        user.Root["NextId"] = 300;
        File.WriteAllText(_data, user.Root.ToJsonString());
        StartService();
    }

    [Fact]
    public void ClothingFollowsTheFamilyMemberBoughtItemsAreEquippedAndARestartKeepsThem()
    {
        Launch();
        LogIn("ranch", "pw");
        OpenStore("Clothing", "Shirts");
        Tap("PanelManager/StoreScreenClothing/RightCharacterButton"); // Eve
        Buy("Men's Outfit 2");
        // Outfit 2 is set on the spouse, the member chosen by the right arrow.
        Assert.Equal(2, Data.houseHold.Spouse.Profile.Outfit);

        OpenStore("Household", "Wallpaper");
        Buy("Sky Blue Paint");
        Assert.True(WallsShow("AFMaterials_Wall_Paint_Blue"));
        Tap(SCREEN + "BackButton");
        Tap("PanelManager/HouseholdPanel/Electronics");
        Buy("Flat Screen TV"); // the TV in the house is swapped
        Assert.Contains(410026L, Data.houseHold.activeItems);
        Assert.DoesNotContain(410008L, Data.houseHold.activeItems);
        // The Plasma TV is already owned, so equipping it puts 410008 back among the active items.
        Buy("Plasma TV", "OwnedButton");
        Assert.Contains(410008L, Data.houseHold.activeItems);
        Wait(3);

        Launch();
        Wait(2); // the saved login
        // 1600 plus the day's 100 login coins, less the three purchases in order: 1700 - 75 - 100
        // - 800 = 725.
        Assert.Equal(1700 - 75 - 100 - 800, Data.houseHold.BankBalance);
        Assert.Equal(2, Data.houseHold.Spouse.Profile.Outfit);
        Assert.True(WallsShow("AFMaterials_Wall_Paint_Blue"));
        OpenStore("Household", "Electronics");
        Assert.True(Row("Flat Screen TV").transform.Find("OwnedButton").gameObject.activeSelf);
        Tap(SCREEN + "RightButton"); // 4 items, 3 to a page: one step is the whole way
        Assert.Equal(1f, Control<UIScrollList>(SCREEN + "StoreList").ScrollPosition);
    }

    [Fact]
    public void APlacedItemIsMovedTurnedSavedAndPaidForThenSoldFromEditModeAfterARestart()
    {
        Launch();
        LogIn("ranch", "pw");
        OpenStore("Household", "Furniture");
        Buy("Armchair");
        GameObject armchair = GameObject.Find("House Architecture/Items/AFItem_Armchair");
        Vector3 bought = armchair.transform.position;
        // In edit mode, a click on the lot moves the new armchair there.
        Click("House Architecture/Floors/Lot");
        Assert.NotEqual(bought, armchair.transform.position);
        Tap(EDIT + "PlacementButtons/RotateItemButton");
        Tap(EDIT + "ExitEditButton"); // saved, then paid for
        Wait(1);
        // The armchair's 200 is taken only once edit mode is left: 1700 - 200 = 1500.
        Assert.Equal(1700 - 200, Data.houseHold.BankBalance);
        Assert.Equal("1/" + Settings.MAX_ITEM_COUNT, Text(HUD + "TopRightPanel/ItemCount"));

        Launch();
        Wait(2);
        armchair = GameObject.Find("House Architecture/Items/AFItem_Armchair");
        // One rotate tap turned it 90 degrees about y, and the restart kept that.
        Assert.Equal(90, Mathf.RoundToInt(armchair.transform.eulerAngles.y));
        OpenStore("Household", "Vehicles"); // no count there
        Tap(SCREEN + "BackButton");
        Tap("PanelManager/HouseholdPanel/Furniture");
        // The furniture screen shows the placed-item count.
        Assert.False(Control<ItemCount>(SCREEN + "ItemCount").IsHidden());
        Assert.Equal("1/" + Settings.MAX_ITEM_COUNT, Text(SCREEN + "ItemCount"));
        Tap(SCREEN + "ItemLimitButton");
        Tap("PanelManager/ItemLimitIntroPanel/DoneButton");
        // Under the limit the panel reads OK FOR NOW and hides its edit mode button.
        Assert.Equal("OK FOR NOW", Text("PanelManager/OverItemLimitPanel/TitleLabel"));
        Assert.True(Control<UIButton>("PanelManager/OverItemLimitPanel/EditModeButton").IsHidden());
        Tap("PanelManager/OverItemLimitPanel/DoneButton");

        Tap(HUD + "ToolBarPanel/StoreButton");
        Tap("PanelManager/StorePanel/Edit");
        Click("House Architecture/Items/AFItem_Armchair");
        Tap(EDIT + "PlacementButtons/SellItemButton");
        Wait(1);
        // Selling returns the full 200, bringing the balance back to 1700 and the count to 0.
        Assert.Equal(1700, Data.houseHold.BankBalance);
        Assert.Equal("0/" + Settings.MAX_ITEM_COUNT, Text(HUD + "TopRightPanel/ItemCount"));
    }

    [Fact]
    public void TheRedeemButtonsSayCodesCannotBeRedeemedHere()
    {
        Launch();
        LogIn("ranch", "pw");
        OpenStore("Groceries", "Food");
        Tap(SCREEN + "Redeem");
        Assert.Equal("Sorry", HousePopupTitle);
        Assert.Contains("on iOS", Text("PanelManager/PopupPanel/MainLabel"));
        Assert.Null(GameObject.Find("PanelManager/CodeRedemptionPanel"));
    }

    [Fact]
    public void PastTheItemLimitNothingMoreIsBoughtAndTheLimitPanelLeadsToEditMode()
    {
        // One armchair past the limit, so the HUD reads 41/40.
        Saved(1600, Settings.MAX_ITEM_COUNT + 1);
        Launch();
        LogIn("ranch", "pw");
        Assert.Equal("41/40", Text(HUD + "TopRightPanel/ItemCount"));
        OpenStore("Household", "Furniture");
        Tap(Row("Armchair").transform.Find("PurchaseButton").GetComponent<UIButton>());
        Assert.Equal("TOO MANY ITEMS", HousePopupTitle);
        Tap("PanelManager/PopupPanel/CenterButton");

        Tap(SCREEN + "ItemLimitButton");
        Tap("PanelManager/ItemLimitIntroPanel/DoneButton");
        Assert.Equal("TOO MANY ITEMS", Text("PanelManager/OverItemLimitPanel/TitleLabel"));
        Tap("PanelManager/OverItemLimitPanel/EditModeButton");
        // Find picks one of the identically named armchairs; selling it leaves exactly the limit.
        Click("House Architecture/Items/AFItem_Armchair");
        Tap(EDIT + "PlacementButtons/SellItemButton");
        Tap(EDIT + "ExitEditButton");
        Assert.Equal("40/40", Text(HUD + "TopRightPanel/ItemCount"));

        OpenStore("Household", "Furniture"); // at the limit: still no more
        Tap(Row("Armchair").transform.Find("PurchaseButton").GetComponent<UIButton>());
        Assert.Equal("TOO MANY ITEMS", HousePopupTitle);
        // The refused purchase placed nothing: the count stays at 40.
        Assert.Equal(40, EquipedHouseholdItemManager.instance.GetPlacedItemsCount());
    }

    [Fact]
    public void APurchaseBeyondTheMoneyIsDeniedAndOneOfAllTheMoneyGoesThrough()
    {
        Saved(1900, 0); // 2000 with the day's login coins
        Launch();
        LogIn("ranch", "pw");
        OpenStore("Household", "Vehicles");
        Tap(Row("Family Car").transform.Find("PurchaseButton").GetComponent<UIButton>());
        Assert.Equal("Purchase Denied", HousePopupTitle);
        Tap("PanelManager/PopupPanel/CenterButton");
        // The denied purchase leaves the balance untouched.
        Assert.Equal(2000, Data.houseHold.BankBalance);
        Assert.False(Row("Family Car").storeItem.owned);

        Buy("Motorcycle");
        Wait(1);
        // The Motorcycle costs all 2000, so a price equal to the balance goes through and leaves
        // 0.
        Assert.Equal(0, Data.houseHold.BankBalance);
        Assert.True(Row("Motorcycle").storeItem.owned);
    }
}
