using System;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using BrinoVia.WebServices.ReturnObjects.Structs;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Pets, the garden and the metal detector, driven as the host drives the game; the user "ranch" of
// family.seed.json (Dan, Eve and Fay, 1600 coins).
public class PetsGardenJobsTests : GameRun
{
	// buys the store item with this uid from the department's list
	static void Buy(string store, string department, int uid)
	{
		Tap(HUD + "ToolBarPanel/StoreButton");
		Tap("PanelManager/StorePanel/" + store + "Button");
		Tap("PanelManager/" + store + "Panel/" + department);
		// The department must list this uid, else row is null and the next line throws.
		StoreListItem row = (StoreListItem)Array.Find(Object.FindObjectsOfType(typeof(StoreListItem)), r => ((StoreListItem)r).storeItem.uid == uid);
		Tap(row.transform.Find("PurchaseButton").GetComponent<UIButton>());
	}

	[Fact]
	public void ABoughtDogWandersGetsHungryEatsFromTheFilledBowlAndIsThereAfterARestart()
	{
		Launch();
		LogIn("ranch", "pw");
		Buy("Household", "Pets", 480001);
		// Closes the purchase's popup before the next purchase.
		Tap("PanelManager/PopupPanel/CenterButton");
		Buy("Groceries", "PetFood", 400011);
		Tap("PanelManager/PopupPanel/CenterButton");
		Pet dog = PetController.instance.Dog;
		Vector3 start = dog.transform.position;
		// Three seconds for the dog to wander off from where it appeared.
		Wait(3);
		Assert.NotEqual(start, dog.transform.position);

		Tap(HUD + "RotatePanel/RotateRightButton");
		Wait(1);
		Click("AFItem_PetBowl");
		Wait(2);
		// The filled bowl takes one of the 10 bought units.
		Assert.Equal(10 - 1, Data.houseHold.PetFoodSupply);
		Assert.True(Pet.petsFed);
		NeedIcon need = dog.GetComponentInChildren<NeedIcon>();
		// Polls once a second for at most 60 s, so the test moves on as soon as the bubble shows.
		for (int i = 0; i < 60 && !need.bubbleRenderer.enabled; i++)
			Wait(1);
		Assert.True(need.bubbleRenderer.enabled); // hungry a minute after it last ate
		// Up to 40 more seconds for the hungry dog to come to the bowl and eat.
		for (int i = 0; i < 40 && !dog.animation.IsPlaying("eat"); i++)
			Wait(1);
		Assert.True(dog.animation.IsPlaying("eat"));
		Assert.False(need.bubbleRenderer.enabled);
		// Time for the batched saves before the restart.
		Wait(20);

		Launch();
		Wait(2); // the saved login
		Assert.NotNull(PetController.instance.Dog);
		// Only the dog was bought.
		Assert.Null(PetController.instance.Cat);
	}

	const string GARDEN = "House Architecture/Items/AFItem_Outdoor_Garden_FourPlot/";

	// the shown model of a garden plot's stage, over the dirt
	static string Stage(string plot)
	{
		// The dirt model is always skipped; if no stage model is shown, the plot is empty and the
		// dirt's name is returned.
		foreach (Transform model in GameObject.Find(GARDEN + plot).transform)
			if (model.name != "garden:garden" && model.GetComponent<MeshRenderer>().enabled)
				return model.name;
		return "garden:garden";
	}

	[Fact]
	public void AGardenPlotPlantsABoughtSeedThatGrowsIsHarvestedAndIsKeptOverARestart()
	{
		Launch();
		LogIn("ranch", "pw");
		Buy("Household", "Outdoor", 410156);
		Tap("PanelManager/PopupPanel/CenterButton");
		Tap("House GUI/EZGui Camera/Screen Placement/EditMode/ExitEditButton");
		// The four-plot garden costs 300.
		Assert.Equal(1700 - 300, Data.houseHold.BankBalance);

		Click(GARDEN + "0");
		Assert.Equal("SeedSelectionPanel", CurrentPanel);
		Tap("PanelManager/SeedSelectionPanel/Carrot/CarrotPurchaseButton");
		Tap("PanelManager/PopupPanel/RightButton"); // YES
		// The carrot seed costs 10.
		Assert.Equal(1400 - 10, Data.houseHold.BankBalance);
		Assert.Equal("garden:sprout", Stage("0"));
		// The planting must reach the service before the service is stopped to move its time.
		Wait(3); // the plot's post

		// four hours later the carrot is grown
		FamilyService.Stop();
		JsonNode user = JsonNode.Parse(File.ReadAllText(_data))["Users"][0];
		JsonNode plot = user["GardenPlots"][0];
		// Checks the planted plot is in the service's data before its time is moved.
		Assert.Equal(1, (int)plot["PlotType"]);
		// Four hours back is the carrot's whole growing time.
		plot["Planted"] = DateTime.UtcNow.AddHours(-4).ToString("o");
		File.WriteAllText(_data, user.Root.ToJsonString());
		StartService();
		Launch();
		Wait(2);
		Assert.Equal("garden:Carrot", Stage("0"));
		Click(GARDEN + "0");
		Assert.Equal("Harvest", Text("PanelManager/PopupPanel/TitleLabel"));
		// The harvest pays 15 coins and adds 2 to the food.
		Assert.Equal(1390 + 15, Data.houseHold.BankBalance);
		Assert.Equal(10 + 2, Data.houseHold.FoodSupply);
		Assert.Equal("garden:garden", Stage("0"));
	}

	// Carrot grows in 4 hours and wilts over a day, Daisy (a flower) in 3 hours and a day: sprout for the first third
	// of the growing, growing to its end, grown until the last third of the wilting, then withered (a flower by halves).
	[Fact]
	public void APlantsStageFollowsTheTimeSinceItWasPlanted()
	{
		TextAsset settings = (TextAsset)Resources.Load("xml/settings", typeof(TextAsset));
		Settings.init(new XMLReader().read(settings.text));
		GardenPlot plot = new GameObject("0").AddComponent<GardenPlot>();
		// Carrot: a third of 4 h is 1.33 h, so 1.2 h is a sprout and 1.5 h growing; its wilting
		// runs from 4 h to 28 h, and the last third starts at 4 + 16 = 20 h. Daisy: the wilting
		// runs 3 h to 27 h, and its last third starts at 19 h.
		var stages = new (string plant, double hours, int stage)[] { ("Carrot", 1.2, ePlantStage.sprout), ("Carrot", 1.5, ePlantStage.growing),
			("Carrot", 3.9, ePlantStage.growing), ("Carrot", 4.1, ePlantStage.full), ("Carrot", 19.9, ePlantStage.full),
			("Carrot", 20.1, ePlantStage.witheredComplete), ("Daisy", 19.1, ePlantStage.witheredStart), ("Daisy", 27.1, ePlantStage.witheredComplete) };
		foreach (var (plant, hours, stage) in stages)
		{
			GardenPlotData data = new GardenPlotData();
			data.PlotType = PlantSeedType.getPlantByName(plant).typeID;
			data.Planted = DateTime.UtcNow.AddHours(-hours);
			// The same plot is initialised again for each case.
			plot.Init(data, ePlantStage.undetermined);
			plot.UpdateState();
			Assert.True(stage == plot.PlotState, plant + " after " + hours + " hours: " + plot.PlotState);
		}
		// DestroyImmediate, since no later frame runs here to carry out a deferred Destroy.
		Object.DestroyImmediate(plot.gameObject);
	}

	// the bars the metal detector's meter shows
	static int Meter()
	{
		MetalDetectorUI meter = GameObject.Find(HUD + "ToolBarPanel").GetComponentInChildren<MetalDetectorUI>();
		// -1 when there is no meter in the toolbar, kept apart from a meter showing 0 bars.
		return meter == null ? -1 : Array.FindAll(meter.bars, bar => bar.activeSelf).Length;
	}

	static bool Playing(string clip)
	{
		return Array.Exists(SoundFXManager.FindSoundFXManager().gameObject.GetComponents(typeof(AudioSource)), c => ((AudioSource)c).isPlaying && ((AudioSource)c).clip.name == clip);
	}

	static Vector3 Treasure
	{
		// Reads a private field by reflection: if treasurePosition is renamed, GetField returns
		// null and this throws.
		get { return (Vector3)typeof(MetalDetectorManager).GetField("treasurePosition", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MetalDetectorManager.instance); }
	}

	// Dan stands this far from the buried treasure
	static void StandFromTreasure(float distance)
	{
		// Offset along x alone, so the distance is exactly the given value.
		Data.Player.playerControls.TeleportTo(Treasure + new Vector3(distance, 0, 0));
		// A tenth of a second for the meter to follow the new position.
		Wait(0.1f);
	}

	[Fact]
	public void TheMetalDetectorsMeterFollowsTheWalkTheTreasureIsDugForCoinsAndTheHuntWaits()
	{
		Launch();
		LogIn("ranch", "pw");
		Click("AFItem_Outdoor_MetalDetector");
		Wait(1);
		Assert.True(MetalDetectorManager.instance.metalDetectorModeOn);
		Assert.True(Playing("bravebex_sfx_MetalDetector"));

		Click("House Architecture/Floors/Street");
		Wait(15);
		float distance = (Treasure - Data.Player.playerControls.transform.position).magnitude;
		bool passedIt = GameObject.Find("House Architecture/Items/AFItem_Outdoor_Buried_Treasure") != null; // dug up on the way
		Assert.Equal(passedIt ? 4 : distance > 750 ? 0 : distance > 375 ? 1 : distance > 225 ? 2 : 3, Meter());

		StandFromTreasure(100);
		Assert.Equal(4, Meter());
		ClickAround("House Architecture/Items/AFItem_Outdoor_Buried_Treasure"); // on a lawn cell, perhaps behind the house
		Assert.Equal("Found Treasure!", Text("PanelManager/PopupPanel/TitleLabel"));
		// The reward is 100 to 500 coins in steps of 50, over the 1700 held after login.
		Assert.Contains(Data.houseHold.BankBalance - 1700, new[] { 100, 150, 200, 250, 300, 350, 400, 450, 500 });
		// The meter is gone once the treasure is found.
		Assert.Equal(-1, Meter());
		Assert.False(Playing("bravebex_sfx_MetalDetectorClosest"));
		Tap("PanelManager/PopupPanel/CenterButton");

		Click("AFItem_Outdoor_MetalDetector"); // the next treasure is buried in a day
		Assert.Equal("No New Gold!", Text("PanelManager/PopupPanel/TitleLabel"));
	}

	// the meter shows 0 to 4 bars as Dan comes within 750, 375, 225 and 113 of the treasure, where it comes up
	[Fact]
	public void TheMetalDetectorsMeterRisesAtItsDistances()
	{
		do // Dan starts the hunt at the detector: a treasure on a lawn cell beside it is dug at once, so the hunt begins anew
		{
			Launch();
			LogIn("ranch", "pw");
			Click("AFItem_Outdoor_MetalDetector");
			Wait(1);
		} while (GameObject.Find("House Architecture/Items/AFItem_Outdoor_Buried_Treasure") != null);
		// Each pair stands one unit on either side of a threshold (750, 375, 225), in order
		// inwards, since coming within 113 digs the treasure up.
		var bands = new (float distance, int bars)[] { (751, 0), (749, 1), (376, 1), (374, 2), (226, 2), (224, 3), (114, 3) };
		foreach (var (distance, bars) in bands)
		{
			StandFromTreasure(distance);
			Assert.True(bars == Meter(), distance + ": " + Meter());
		}
		// At 114 the treasure is still buried.
		Assert.Null(GameObject.Find("House Architecture/Items/AFItem_Outdoor_Buried_Treasure"));
		StandFromTreasure(112);
		Assert.Equal(4, Meter());
		Assert.NotNull(GameObject.Find("House Architecture/Items/AFItem_Outdoor_Buried_Treasure"));
	}
}
