/*
 * Spawns timed random pickups in the house scene: coins and flowers on free outdoor cells, lemons
 * on free outdoor cells around a lemon tree, and an ice cream truck at a position read from item
 * data. init must run first. It finds or creates one named Timer object per event under
 * GlobalDataModel, points each Timer at this instance's callback, and starts it with a random
 * delay. Each spawn instantiates a prefab under the Items transform and registers it with the
 * grid. The coin, flower and lemon callbacks reschedule their own timers, while the truck stops
 * its timer after one showing.
 */
using System;
using UnityEngine;

public class RandomEventManager
{
	/// <summary>
	/// One Timer per event, each living as a component on a child object of GlobalDataModel so a
	/// later init can find it again by name.
	/// </summary>
	private Timer _coinAddTimer;
	private Timer _iceCreamTruckTimer;
	private Timer _flowerTimer;
	private Timer _lemonTimer;

	/// <summary>
	/// Caps on spawned items: addCoin and addFlower stop spawning at 10 and addLemon at 6, and
	/// reset zeroes all three.
	/// </summary>
	public int coinCount;
	public int lemonCount;
	public int flowerCount;

	private GlobalDataModel globalDataModel;
	private Grid m_grid;
	private Transform _parent;
	private GameObject lemonTree;
	public SoundFXManager soundFXManager;

	/// <summary>
	/// Suffixes of the flower prefab names; addFlower picks one at random.
	/// </summary>
	private string[] colors = new string[] { "Red", "White", "Blue" };

	/// <summary>
	/// The lookups run at construction, so the GlobalDataModel and House Architecture objects must
	/// already exist in the scene.
	/// </summary>
	public RandomEventManager()
	{
		globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
		m_grid = GameObject.Find("House Architecture").GetComponent<Grid>();
	}

	/// <summary>
	/// Found lazily and cached; reset clears the cache so the next spawn looks up the Items object
	/// again.
	/// </summary>
	protected Transform parent {
		get {
			if (_parent == null) {
				_parent = GameObject.Find("House Architecture/Items").transform;
			}
			return _parent;
		}
	}

	public void init ()
	{
		// Reusing an existing CoinTimer child keeps repeated init calls from stacking duplicate
		// timer objects.
		Transform coinTransform = globalDataModel.transform.Find("CoinTimer");
		GameObject coinTimer = coinTransform != null ? coinTransform.gameObject : null;
		if(coinTimer == null)
		{
			coinTimer = new GameObject("CoinTimer");
			_coinAddTimer = (Timer)coinTimer.AddComponent(typeof(Timer));
			_coinAddTimer.call = addCoin;
			coinTimer.transform.parent = globalDataModel.transform;
		}
		else
			_coinAddTimer = coinTimer.GetComponent<Timer>();
		// Set again outside the branch so a reused Timer calls this instance's addCoin rather than
		// whatever callback it held before.
		_coinAddTimer.call = addCoin;
		
		startCoinTimer();
		
		Transform iceCreamTransform = globalDataModel.transform.Find("IceCreamTimer");
		GameObject iceCreamTimer = iceCreamTransform != null ? iceCreamTransform.gameObject : null;
		if(iceCreamTimer == null)
		{
			iceCreamTimer = new GameObject("IceCreamTimer");
			_iceCreamTruckTimer = (Timer)iceCreamTimer.AddComponent(typeof(Timer));
			_iceCreamTruckTimer.call = showTruck;
			iceCreamTimer.transform.parent = globalDataModel.transform;
		}
		else
			_iceCreamTruckTimer = iceCreamTimer.GetComponent<Timer>();
		_iceCreamTruckTimer.call = showTruck;

		startTruckTimer();

		Transform flowerTransform = globalDataModel.transform.Find("FlowerTimer");
		GameObject flowerTimer = flowerTransform != null ? flowerTransform.gameObject : null;
		if(flowerTimer == null)
		{
			flowerTimer = new GameObject("FlowerTimer");
			_flowerTimer = (Timer)flowerTimer.AddComponent(typeof(Timer));
			_flowerTimer.call = addFlower;
			flowerTimer.transform.parent = globalDataModel.transform;
		}
		else
			_flowerTimer = flowerTimer.GetComponent<Timer>();
		_flowerTimer.call = addFlower;

		// With 5 or more flowers gathered the flower timer is left idle; addFlower applies the
		// same test before rescheduling.
		if(globalDataModel.houseHold.FlowersGathered < 5)
			startFlowerTimer();
		
		Transform lemonTransform = globalDataModel.transform.Find("LemonTimer");
		GameObject lemonTimer = lemonTransform != null ? lemonTransform.gameObject : null;
		if(lemonTimer == null)
		{
			lemonTimer = new GameObject("LemonTimer");
			_lemonTimer = (Timer)lemonTimer.AddComponent(typeof(Timer));
			_lemonTimer.call = addLemon;
			lemonTimer.transform.parent = globalDataModel.transform;
		}
		else
			_lemonTimer = lemonTimer.GetComponent<Timer>();
		_lemonTimer.call = addLemon;
		
		startLemonTimer();

		// The tree may be absent at this point; addLemon retries the lookup on each tick.
		lemonTree = GameObject.Find("House Architecture/Items/AFItem_Outdoor_Tree_Lemon");
		// showTruck plays its sound through this reference.
		soundFXManager = GameObject.Find("SoundFXManager").GetComponent<SoundFXManager>();
	}
	
	/// <summary>
	/// Clears the counts and cached scene references but leaves the timers as they are.
	/// </summary>
	public void reset ()
	{
		_parent = null;
		coinCount = 0;
		lemonCount = 0;
		flowerCount = 0;
		lemonTree = null;
	}

	private void startCoinTimer ()
	{
		_coinAddTimer.reset();
		
		// Interval settings are in milliseconds and delay is set in seconds; e.g. with a minimum
		// of 30000 and a maximum of 60000, a random value of 0.5 gives (0.5 * 30000 + 30000) /
		// 1000 = 45.
		int diff = Settings.MAX_COIN_INTERVAL - Settings.MIN_COIN_INTERVAL;
		_coinAddTimer.delay = (UnityEngine.Random.value * diff + Settings.MIN_COIN_INTERVAL) / 1000f;
		_coinAddTimer.start();
	}

	private void startTruckTimer ()
	{
		_iceCreamTruckTimer.reset();
		
		int diff = Settings.MAX_TRUCK_INTERVAL - Settings.MIN_TRUCK_INTERVAL;
		_iceCreamTruckTimer.delay = (UnityEngine.Random.value * diff + Settings.MIN_TRUCK_INTERVAL) / 1000f;
		
		_iceCreamTruckTimer.start();
	}
	
	public void startFlowerTimer ()
	{
		_flowerTimer.reset();
		
		int diff = Settings.MAX_FLOWER_INTERVAL - Settings.MIN_FLOWER_INTERVAL;
		_flowerTimer.delay = (UnityEngine.Random.value * diff + Settings.MIN_FLOWER_INTERVAL) / 1000f;
		
		_flowerTimer.start();
	}

	/// <summary>
	/// Halts flower spawning from outside; startFlowerTimer starts it again.
	/// </summary>
	public void stopFlowerTimer()
	{
		_flowerTimer.reset();
		_flowerTimer.stop();
	}

	private void addCoin(Timer timer)
	{
		// The count rises before the cell search, so a tick that finds no free cell still counts
		// toward the cap of 10.
		if(coinCount < 10)
		{
			++coinCount;
			
			GameObject coinPrefab = Resources.Load("GameItems/AFItem_Outdoor_Coin", typeof(GameObject)) as GameObject;

			// Free outdoor cells with no walls, with i and j both from 9 to 66, which keeps coins
			// away from the grid border.
			Cell[] cells = m_grid.GetCells(x => x.floorType == Cell.FloorType.OUTDOOR && !x.walls.HasAny() && x.empty && x.i > 8 && x.i < 67 && x.j > 8 && x.j < 67);
			
			if (cells.Length > 0)
			{
				Cell cell = cells[UnityEngine.Random.Range(0, cells.Length)];
				
				// Scatters the coin up to 25 units around the cell on x and z; cell.y feeds the
				// world z axis, and the height is 0.
				Vector3 newPosition = new Vector3 (UnityEngine.Random.Range (cell.x - 25, cell.x + 25), 0.0f, UnityEngine.Random.Range (cell.y - 25, cell.y + 25));
				
				// The item is created at the origin, then parented, then moved, so the final world
				// position is the one set below.
				GameObject itemGameObject = UnityEngine.Object.Instantiate (coinPrefab, Vector3.zero, coinPrefab.transform.rotation) as GameObject;
				itemGameObject.name = coinPrefab.name;
				if (parent != null)
				{
					itemGameObject.transform.parent = parent;
				}
				itemGameObject.transform.position = newPosition;
				m_grid.AddObject (itemGameObject);
			}
		}

		// Reschedules even when the cap is reached, so the chain keeps ticking and spawns again
		// once coinCount drops below 10.
		startCoinTimer();
	}

	public void showTruckFromConsole()
	{
		// showTruck does not use its Timer argument, so null is accepted.
		showTruck (null);
	}

	private void showTruck(Timer timer)
	{
		// Nothing here restarts the truck timer; only init schedules it, so the truck appears once
		// per init unless it is triggered from the console.
		_iceCreamTruckTimer.stop();

		//parse it from XML
		StaticItem itemDef = XMLData.GetStaticItemByName("AFItem_Outdoor_IceCream_Truck");
		
		GameObject itemPrefab = Resources.Load("GameItems/AFItem_Outdoor_IceCream_Truck", typeof(GameObject)) as GameObject;
		
		// The position comes from the item's XML definition, so the truck appears at the same spot
		// each time.
		Vector3 newPosition = new Vector3(itemDef.Coordinates.x, itemDef.Coordinates.y, itemDef.Coordinates.z);
		
		GameObject itemGameObject = UnityEngine.Object.Instantiate (itemPrefab, Vector3.zero, itemPrefab.transform.rotation) as GameObject;
		itemGameObject.name = itemPrefab.name;
		if (parent != null)
		{
			itemGameObject.transform.parent = parent;
		}
		itemGameObject.transform.position = newPosition;
		m_grid.AddObject (itemGameObject);

		soundFXManager.PlaySound (SoundType.ICE_CREAM_TRUCK);
	}

	private void addFlower(Timer timer)
	{
		if(flowerCount < 10)
		{
			++flowerCount;
			
			// Random.Range with int arguments excludes the maximum, so the index is 0, 1 or 2.
			GameObject flowerPrefab = Resources.Load("GameItems/AFItem_Outdoor_Flower_" + colors[UnityEngine.Random.Range(0, 3)], typeof(GameObject)) as GameObject;
			
			Cell[] cells = m_grid.GetCells(x => x.floorType == Cell.FloorType.OUTDOOR && !x.walls.HasAny() && x.empty && x.i > 8 && x.i < 67 && x.j > 8 && x.j < 67);
			
			if (cells.Length > 0)
			{
				Cell cell = cells[UnityEngine.Random.Range(0, cells.Length)];
				
				Vector3 newPosition = new Vector3 (UnityEngine.Random.Range (cell.x - 25, cell.x + 25), 0.0f, UnityEngine.Random.Range (cell.y - 25, cell.y + 25));
				
				GameObject itemGameObject = UnityEngine.Object.Instantiate (flowerPrefab, Vector3.zero, flowerPrefab.transform.rotation) as GameObject;
				itemGameObject.name = flowerPrefab.name;
				if (parent != null)
				{
					itemGameObject.transform.parent = parent;
				}
				itemGameObject.transform.position = newPosition;
				m_grid.AddObject (itemGameObject);
			}
		}
		
		// Once 5 flowers are gathered the chain ends, and startFlowerTimer must be called to
		// resume it.
		if(globalDataModel.houseHold.FlowersGathered < 5)
		{
			startFlowerTimer();
		}
	}

	private void startLemonTimer()
	{
		_lemonTimer.reset();
		
		int diff = Settings.MAX_LEMON_INTERVAL - Settings.MIN_LEMON_INTERVAL;
		_lemonTimer.delay = (UnityEngine.Random.value * diff + Settings.MIN_LEMON_INTERVAL) / 1000f;
		
		_lemonTimer.start();
	}
	
	private void addLemon(Timer timer)
	{
		if(lemonTree == null)
		{
			lemonTree = GameObject.Find("House Architecture/Items/AFItem_Outdoor_Tree_Lemon");
		}
		
		// Returning here skips startLemonTimer, so without a lemon tree the lemon chain stops
		// until init runs again.
		if(lemonTree == null)
		{
			return;
		}
		
		if(lemonCount < 6)
		{
			++lemonCount;
			
			// The tree's world x and z are mapped to a grid cell, and the filter below keeps cells
			// within 3 steps of it in both i and j.
			int treeX = m_grid.TranslateToCell(lemonTree.transform.position.x, lemonTree.transform.position.z).i;
			int treeY = m_grid.TranslateToCell(lemonTree.transform.position.x, lemonTree.transform.position.z).j;
			
			GameObject lemonPrefab = Resources.Load("GameItems/AFItem_Outdoor_Lemon", typeof(GameObject)) as GameObject;
			
			Cell[] cells = m_grid.GetCells(x => x.floorType == Cell.FloorType.OUTDOOR && !x.walls.HasAny() && x.empty && x.i > treeX - 4 && x.i < treeX + 4 && x.j > treeY - 4 && x.j < treeY + 4);
			
			if (cells.Length > 0)
			{
				Cell cell = cells[UnityEngine.Random.Range(0, cells.Length)];
				
				Vector3 newPosition = new Vector3 (UnityEngine.Random.Range (cell.x - 25, cell.x + 25), 0.0f, UnityEngine.Random.Range (cell.y - 25, cell.y + 25));
				
				GameObject itemGameObject = UnityEngine.Object.Instantiate (lemonPrefab, Vector3.zero, lemonPrefab.transform.rotation) as GameObject;
				itemGameObject.name = lemonPrefab.name;
				if (parent != null)
				{
					itemGameObject.transform.parent = parent;
				}
				itemGameObject.transform.position = newPosition;
				m_grid.AddObject (itemGameObject);
			}
		}
		
		startLemonTimer();
	}
	
	/// <summary>
	/// A Unity object tests false when null or destroyed, so calls after dispose skip the stopped
	/// timers.
	/// </summary>
	public void pauseTimers()
	{
		if(_coinAddTimer)
			_coinAddTimer.stop();
		if(_iceCreamTruckTimer)
			_iceCreamTruckTimer.stop();
		if(_flowerTimer)
			_flowerTimer.stop();
		if(_lemonTimer)
			_lemonTimer.stop();
	}
	
	/// <summary>
	/// Restarts each live timer without picking a new delay and without checking FlowersGathered.
	/// </summary>
	public void resumeTimers()
	{
		if(_coinAddTimer)
			_coinAddTimer.start();
		if(_iceCreamTruckTimer)
			_iceCreamTruckTimer.start();
		if(_flowerTimer)
			_flowerTimer.start();
		if(_lemonTimer)
			_lemonTimer.start();
	}

	/// <summary>
	/// Stops and destroys each live Timer component and drops the grid, data model and parent
	/// references; init must run again before further use.
	/// </summary>
	public void dispose()
	{
		if(_coinAddTimer)
		{
			_coinAddTimer.stop();
			UnityEngine.Object.Destroy(_coinAddTimer);
			_coinAddTimer = null;
		}
		if(_iceCreamTruckTimer)
		{
			_iceCreamTruckTimer.stop();
			UnityEngine.Object.Destroy(_iceCreamTruckTimer);
			_iceCreamTruckTimer = null;
		}
		if(_flowerTimer)
		{
			_flowerTimer.stop();
			UnityEngine.Object.Destroy(_flowerTimer);
			_flowerTimer = null;
		}
		if(_lemonTimer)
		{
			_lemonTimer.stop();
			UnityEngine.Object.Destroy(_lemonTimer);
			_lemonTimer = null;
		}

		globalDataModel = null;
		m_grid = null;
		_parent = null;
	}
}
