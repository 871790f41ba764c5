/*
 * Forces house and yard events on demand and checks their popups, sounds, counters and balances.
 * Positive events are picked through the manager's private static _testNum, the yard's timers are
 * made due through Due, the ice-cream truck comes from a console command, and the weather comes
 * from the WEATHER_REPLY environment variable read at start. AtHome logs in and clears the login
 * popups, Until runs frames for up to 30 real seconds, and Pick walks the player to an item.
 * _testNum and WEATHER_REPLY outlive a test in this process, so tests that set them set them back
 * at the end.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Events in the house and the weather with the user "ranch" (Dan, his wife Eve and their girl Fay): positive
// events, the yard's coins, flowers, lemons and ice-cream truck, and the weather the lookups give.
public class EventsJobsTests : GameRun
{
    const string ITEMS = "House Architecture/Items/";
    const string POPUP = "PanelManager/PopupPanel/";

    // the game's timer of that name comes due at the next frame, or in that many seconds
    static Timer Due(string name, float seconds = 0)
    {
        // The delay is written after reset(), so the chosen seconds are the last value the timer
        // is given.
        Timer timer = GameObject.Find("Data Model/GlobalDataModel/" + name).GetComponent<Timer>();
        timer.reset();
        timer.delay = seconds;
        return timer;
    }

    // the positive events in the manager's own test order from that one on (-1: drawn at random again)
    static void TestOrder(int index)
    {
        // A static field, so SetValue takes null for the instance; it keeps its value for later
        // tests until TestOrder(-1) sets it back.
        typeof(PositiveEventManager).GetField("_testNum", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, index);
    }

    static void NextPositive(int index)
    {
        TestOrder(index);
        Due("PositiveCheckTimer");
        Wait(0.1f);
    }

    static void ClosePopups()
    {
        // Taps until no center button is left, since the login can stack several popups.
        while (GameObject.Find(POPUP + "CenterButton") != null)
            Tap(POPUP + "CenterButton");
    }

    // in the house, what the login brought in closed
    static Household AtHome()
    {
        Launch();
        LogIn("ranch", "pw");
        ClosePopups();
        return Data.houseHold;
    }

    static bool Playing(string clip)
    {
        foreach (AudioSource source in GameObject.Find("SoundFXManager").GetComponents(typeof(AudioSource)))
            if (source.isPlaying && source.clip != null && source.clip.name == clip)
                return true;
        return false;
    }

    // frames until it is so (a walk across the yard, the weather's lookups), as long as they take
    static void Until(Func<bool> done)
    {
        // Counted in real time and not game time; done() is tested again afterwards, so a timeout
        // fails the test and does not pass quietly.
        for (Stopwatch time = Stopwatch.StartNew(); !done() && time.Elapsed.TotalSeconds < 30; )
            EngineLoop.Step();
        Assert.True(done());
    }

    // a tap right above the thing in the yard, whatever the camera sees in front of it
    static void Pick(string path)
    {
        // The ray starts 500 units above the item and points straight down, so the item is the
        // first thing it hits whatever stands between it and the camera.
        Data.Player.playerControls.MoveTo(new Ray(GameObject.Find(path).transform.position + Vector3.up * 500, Vector3.up * -1));
    }

    [Fact]
    public void APositiveEventIsAppliedOnItsTimerAndShownWithItsNamesFilledAndItsSound()
    {
        Household house = AtHome();
        int money = house.BankBalance;

        NextPositive(3); // a promotion
        Position dan = house.Player.Position;
        Assert.Equal("Promotion!", Text(POPUP + "TitleLabel"));
        // The expected text is built from the position the promotion gave, so it follows the data
        // and not a fixed title.
        Assert.Equal("Your hard work paid off: you were promoted to " + dan.name + " and earned a " + dan.rate + " coins bonus.", Text(POPUP + "MainLabel"));
        Assert.Equal(money + dan.rate, house.BankBalance);
        Assert.True(Playing("bravebex_sfx_Money"));
        ClosePopups();

        NextPositive(4); // then the spouse's
        Assert.Equal("Eve was promoted to " + house.Spouse.Position.name + ".", Text(POPUP + "MainLabel"));
        // Both bonuses add up: the spouse's rate comes on top of the player's.
        Assert.Equal(money + dan.rate + house.Spouse.Position.rate, house.BankBalance);
        TestOrder(-1);
    }

    [Fact]
    public void CoinsLemonsAFlowerAndTheTruckAppearInTheYardAndAClickPicksEachUp()
    {
        Household house = AtHome();
        RandomEventManager yard = house.randomEventManager;
        int money = house.BankBalance;
        Due("CoinTimer");
        Due("LemonTimer");
        Due("FlowerTimer");
        EngineLoop.Step(() => DebugConsole.Run("TriggerIceCreamTruck")); // at once, with its tune
        Assert.True(Playing("bravebex_sfx_IceCreamTruck"));
        // Each due timer and the truck command placed exactly one of its item.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { yard.coinCount, yard.lemonCount, yard.flowerCount });

        Pick(ITEMS + "AFItem_Outdoor_Coin");
        Until(() => yard.coinCount == 0);
        Pick(ITEMS + "AFItem_Outdoor_Lemon");
        Until(() => yard.lemonCount == 0);
        Pick(FlowerPath());
        Until(() => yard.flowerCount == 0);
        Tap(HUD + "RotatePanel/RotateRightButton"); // the truck is off the screen at first
        Wait(2);
        Click(ITEMS + "AFItem_Outdoor_IceCream_Truck");
        Until(() => GameObject.Find(ITEMS + "AFItem_Outdoor_IceCream_Truck") == null);
        // One coin picked up brings in 10 coins.
        Assert.Equal(money + 10, house.BankBalance);
        Assert.Equal(new[] { 1, 1, 10 + 2 }, new[] { house.LemonSupply, house.FlowersGathered, house.FoodSupply });
    }

    static string FlowerPath()
    {
        // Only one flower colour is placed, so the first one found is the flower in the yard.
        foreach (string color in new[] { "Red", "White", "Blue" })
            if (GameObject.Find(ITEMS + "AFItem_Outdoor_Flower_" + color) != null)
                return ITEMS + "AFItem_Outdoor_Flower_" + color;
        return null;
    }

    [Fact]
    public void SnowByTheLookupsCoversTheLotAndSetsTheSnowsDisasterChances()
    {
        // Set before Launch so the first lookup gets this reply, and cleared in finally so later
        // launches get the default weather.
        Environment.SetEnvironmentVariable("WEATHER_REPLY", "28,16");
        try
        {
            Launch();
            LogIn("ranch", "pw");
        }
        finally
        {
            Environment.SetEnvironmentVariable("WEATHER_REPLY", null);
        }
        WeatherManager weather = Data.weatherManager;
        Assert.Equal("AFMaterials_Snow", GameObject.Find("House Architecture/Floors/Lot").renderer.material.name);
        Assert.Same(WeatherType.SNOW_GREY_CLOUDS, weather.currentWeather);
        // The 28 of the reply becomes the current temperature.
        Assert.Equal(28, weather.currentTemp);
        // (the type tables are static: each start of the catalogues in this one process adds its rows again)
        Assert.Equal(new[] { "burstPipe 1-15", "carAccident 16-25" }, weather.currentWeather.disasterEffects.ConvertAll(
            e => e.disasterType.name + " " + e.percentChanceMin + "-" + e.percentChanceMax).Distinct());
        Assert.NotNull(GameObject.FindObjectOfType(typeof(ParticleSystem)));
    }

    [Fact]
    public void AnEventWhoseRequirementsFailIsPassedOverSoTheGrillIsWonOnce()
    {
        AtHome();
        Assert.False(EquipedHouseholdItemManager.instance.hasEquippedItemOfType("Grill"));

        // A failing event is skipped and the next in order is taken, not dropped altogether.
        NextPositive(6); // "perfectHome" fails (cleanliness 8 of 10): the next, the deluxe grill
        Assert.Equal("Contest Winner", Text(POPUP + "TitleLabel"));
        Assert.NotNull(GameObject.Find(ITEMS + "AFItem_Outdoor_Grill_Deluxe"));
        ClosePopups();

        int money = Data.houseHold.BankBalance;
        // Owning the deluxe grill now makes "noDeluxeGrill" fail, so the grill is not won a second
        // time.
        NextPositive(7); // "noDeluxeGrill" fails now: the next, money
        Assert.Equal("Found Money!", Text(POPUP + "TitleLabel"));
        Assert.Equal(money + 100, Data.houseHold.BankBalance);
        TestOrder(-1);
    }

    [Fact]
    public void CoinsAndLemonsLandOnFreeOutdoorCellsUpToTheirLimitsAndAFullVaseStopsTheFlowers()
    {
        RandomEventManager yard = AtHome().randomEventManager;
        Grid grid = GameObject.Find("House Architecture").GetComponent<Grid>();
        Timer coins = Due("CoinTimer"), lemons = Due("LemonTimer");
        // Twelve direct calls go past both limits, so the counts must stop at 10 coins and 6
        // lemons.
        for (int i = 0; i < 12; i++)
        {
            coins.call(coins);
            lemons.call(lemons);
        }
        Assert.Equal(new[] { 10, 6 }, new[] { yard.coinCount, yard.lemonCount });
        // The settings hold milliseconds, hence the division by 1000 to compare with the delay in
        // seconds.
        Assert.InRange(coins.delay, Settings.MIN_COIN_INTERVAL / 1000f, Settings.MAX_COIN_INTERVAL / 1000f);

        Vector3 tree = GameObject.Find(ITEMS + "AFItem_Outdoor_Tree_Lemon").transform.position;
        var cells = new System.Collections.Generic.HashSet<Cell>();
        foreach (Transform item in GameObject.Find(ITEMS.TrimEnd('/')).transform)
        {
            Cell cell = grid.TranslateToCell(item.position.x, item.position.z);
            if (item.name == "AFItem_Outdoor_Lemon")
                Assert.True(Math.Abs(item.position.x - tree.x) < 4 * Grid.CELL_SIZE && Math.Abs(item.position.z - tree.z) < 4 * Grid.CELL_SIZE);
            if (item.name == "AFItem_Outdoor_Coin" || item.name == "AFItem_Outdoor_Lemon")
                Assert.True(cell.floorType == 2 && cells.Add(cell), item.name + " on an indoor or taken cell");
        }

        // With 5 flowers gathered the vase is full: one more flower comes and the timer is left at
        // 0.
        Data.houseHold.FlowersGathered = 5;
        Timer flowers = Due("FlowerTimer");
        Wait(0.1f);
        Assert.Equal(1, yard.flowerCount); // the last, and no more after it
        Assert.Equal(0, flowers.delay);
    }

    [Fact]
    public void AfterALogoutNoEventComesAndTheNextLoginsYardTakesThemUp()
    {
        Household left = AtHome();
        int money = left.BankBalance;
        foreach (string timer in new[] { "PositiveCheckTimer", "CoinTimer", "LemonTimer", "FlowerTimer", "IceCreamTimer" })
            Due(timer, 1); // due on the login screen
        Tap(HUD + "ToolBarPanel/SettingsButton");
        Tap("PanelManager/SettingsPanel/LogoutButton");
        Tap("PanelManager/PopupPanel/RightButton");
        Wait(1);
        Assert.Null(GameObject.Find(POPUP + "MainText"));
        // The logged-out household gained no coins and no yard coin from the timers that came due.
        Assert.Equal(new[] { money, 0 }, new[] { left.BankBalance, left.randomEventManager.coinCount });

        LogIn("ranch", "pw");
        Due("CoinTimer");
        // A timer made due after the next login does place a coin in the new household's yard.
        Wait(0.1f);
        Assert.Equal(1, Data.houseHold.randomEventManager.coinCount);
    }

    [Fact]
    public void ABadOrNoWeatherReplyGivesTheSunnyDefault()
    {
        Launch();
        Until(() => Data.weatherManager.hasInitialized);
        string urls = Environment.GetEnvironmentVariable("UNITY_URL_MAP");
        var replies = new (string reply, string ground, WeatherType type, int temp)[] {
            ("none", "sun", WeatherType.SUNNY, 70), (null, "sun", WeatherType.SUNNY, 70) };
        try
        {
            foreach (var expected in replies)
            {
                Environment.SetEnvironmentVariable("WEATHER_REPLY", expected.reply);
                if (expected.reply == null) // the weather lookup unreachable
                    Environment.SetEnvironmentVariable("UNITY_URL_MAP", "http://www.insurer.example/=http://nowhere.example/;" + urls);
                // A fresh manager is put in Data and initialised, so each reply is read from a
                // clean start.
                WeatherManager weather = Data.weatherManager = new WeatherManager();
                weather.init();
                Until(() => weather.hasInitialized);
                Assert.Equal((expected.ground, expected.type, expected.temp), (weather.basicWeather, weather.currentWeather, weather.currentTemp));
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("WEATHER_REPLY", null);
        }
    }
}
