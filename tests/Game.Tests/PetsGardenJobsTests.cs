using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Pets, the garden and the metal detector (issue 12), driven as the host drives the game; the user "ranch" of
// family.seed.json (Dan, Eve and Fay, 1600 coins).
public class PetsGardenJobsTests : GameRun
{
	// buys the store item with this uid from the department's list
	static void Buy(string store, string department, int uid)
	{
		Tap(HUD + "ToolBarPanel/StoreButton");
		Tap("PanelManager/StorePanel/" + store + "Button");
		Tap("PanelManager/" + store + "Panel/" + department);
		StoreListItem row = (StoreListItem)Array.Find(Object.FindObjectsOfType(typeof(StoreListItem)), r => ((StoreListItem)r).storeItem.uid == uid);
		Tap(row.transform.Find("PurchaseButton").GetComponent<UIButton>());
	}

	[Fact]
	public void ABoughtDogWandersGetsHungryEatsFromTheFilledBowlAndIsThereAfterARestart()
	{
		Launch();
		LogIn("ranch", "pw");
		Buy("Household", "Pets", 480001);
		Tap("PanelManager/PopupPanel/CenterButton");
		Buy("Groceries", "PetFood", 400011);
		Tap("PanelManager/PopupPanel/CenterButton");
		Pet dog = PetController.instance.Dog;
		Vector3 start = dog.transform.position;
		Wait(3);
		Assert.NotEqual(start, dog.transform.position);

		Tap(HUD + "RotatePanel/RotateRightButton");
		Wait(1);
		Click("AFItem_PetBowl");
		Wait(2);
		Assert.Equal(10 - 1, Data.houseHold.PetFoodSupply);
		Assert.True(Pet.petsFed);
		NeedIcon need = dog.GetComponentInChildren<NeedIcon>();
		Wait(60);
		Assert.True(need.bubbleRenderer.enabled); // hungry
		for (int i = 0; i < 40 && !dog.animation.IsPlaying("eat"); i++)
			Wait(1);
		Assert.True(dog.animation.IsPlaying("eat"));
		Assert.False(need.bubbleRenderer.enabled);
		Wait(20);

		Launch();
		Wait(2); // the saved login
		Assert.NotNull(PetController.instance.Dog);
		Assert.Null(PetController.instance.Cat);
	}
}
