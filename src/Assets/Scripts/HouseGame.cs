/*
 * Runs the house scene. init wires each character's events, adds the owned dog and cat, and either
 * hooks dirt piles to the household at home or draws a friend's dirt on a visit. A tap goes to
 * edit mode, where placed items are selected, moved and rotated on the Grid and saved on exit;
 * otherwise it sends the current character toward the tapped point. Camera2 and the characters'
 * cameras take turns, with the walls on the camera's side hidden. It also keeps the dirt and leaf
 * pile lists, removes children who leave, and runs the lemonade stand through a Timer that waits a
 * random time between customers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HouseGame : MonoBehaviour
{
	private const string QUESTS_XML = "xml/quests";
	// house objects for the piles made when the house gets dirty (indoor floor / outdoor floor)
	private const string DIRT_PILE = "AFItem_DirtPile";
	private const string LEAF_PILE = "AFItem_LeafPile";

	public	Camera			cam2;
	public	ZoomCamera		cam2Zoom;
	// shows where the current character was sent
	public	GameObject		marker;

	private GlobalDataModel			globalDataModel;
	private Grid					_grid;
	private HouseBuilder			_houseBuilder;
	private EditModeController		_editModeControllerRef;

	private bool					_editMode = false;
	private EquippedHouseholdItem	_selectedItem = null;
	/// <summary>
	/// Placed items bought, moved or rotated since edit mode began; ExitEdit saves them and clears
	/// the list.
	/// </summary>
	private List<EquippedHouseholdItem> _changedItems = new List<EquippedHouseholdItem>();

	private List<GameObject>		_dirtPiles = new List<GameObject>();
	private List<GameObject>		_leafPiles = new List<GameObject>();
	/// <summary>
	/// Kept so that a later init can unhook MakeHouseDirty before hooking the new household.
	/// </summary>
	private Household				_dirtyHousehold;

	private ChildCharacter			_lemonadeChild = null;
	/// <summary>
	/// Created once by startLemonadeStand on a child object of the GlobalDataModel and reused for
	/// every customer.
	/// </summary>
	private Timer					_customerTimer;

	void Start()
	{
		init();
	}

	void OnEnable()
	{
		FingerGestures.OnFingerUp += OnFingerUp;
	}

	void OnDisable()
	{
		FingerGestures.OnFingerUp -= OnFingerUp;
	}

	/// <summary>
	/// Can run again on the same scene, so it resets the edit state and removes each handler before
	/// adding it.
	/// </summary>
	public void init()
	{
		globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
		GameObject architecture = GameObject.Find("House Architecture");
		_grid = architecture.GetComponent<Grid>();
		_houseBuilder = architecture.GetComponent<HouseBuilder>();

		if (cam2 == null)
			cam2 = GameObject.Find("Camera2").GetComponent<Camera>();
		if (cam2Zoom == null)
			cam2Zoom = cam2.GetComponent<ZoomCamera>();

		if (_editModeController != null)
			_editModeController.ShowEdit(false);
		_editMode = false;
		_selectedItem = null;
		_changedItems.Clear();
		_dirtPiles.Clear();
		_leafPiles.Clear();
		_lemonadeChild = null;

		TextAsset questText = Resources.Load(QUESTS_XML, typeof(TextAsset)) as TextAsset;
		if (questText != null)
			QuestManager.instance.Init(new XMLReader().read(questText.text), globalDataModel);
		else
			Debug.LogError("Could not load the quests from " + QUESTS_XML);
		QuestManager.instance.SetHouseGame(this);

		foreach (Character c in getAllCharacters())
		{
			if (c.objPlayer == null)
				c.AddToScene(); // a household loaded into the built scene: a friend's on a visit, ours on the way home
			if (c.playerControls != null)
			{
				c.playerControls.CleanUpDirtPile -= RemoveDirtPile;
				// Removing before adding keeps one subscription per character however often init
				// runs.
				c.playerControls.CleanUpDirtPile += RemoveDirtPile;
				c.playerControls.PlaceMarker -= PlaceMarker;
				c.playerControls.PlaceMarker += PlaceMarker;
				c.playerControls.RemoveMarker -= RemoveMarker;
				c.playerControls.RemoveMarker += RemoveMarker;
			}
			ChildCharacter kid = c as ChildCharacter;
			if (kid != null)
			{
				kid.ChildLeaving -= HandleRemoveChild;
				kid.ChildLeaving += HandleRemoveChild;
			}
		}

		// the dog and the cat the family bought (the fish tank is placed with the house)
		foreach (object item in XMLStoreItemProvider.storeItems)
		{
			StorePetItem pet = item as StorePetItem;
			// A pet is created only when the household owns it and PetController has none of that
			// type yet; fish are left out.
			if (pet != null && pet.petType != "fish" && globalDataModel.houseHold.Player.OwnedItems.Contains(pet.uid)
				&& (pet.petType == "dog" ? PetController.instance.Dog : PetController.instance.Cat) == null)
				Pet.CreatePet(globalDataModel, pet.petType == "dog" ? ePetType.dog : ePetType.cat).AddToScene();
		}

		if (globalDataModel.AtHome)
		{
			if (_dirtyHousehold != null)
				_dirtyHousehold.MakeHouseDirty -= MakeDirtPile;
			_dirtyHousehold = globalDataModel.houseHold;
			_dirtyHousehold.MakeHouseDirty += MakeDirtPile;
		}
		else
			StartCoroutine(ShowFriendsDirt());
	}

	// a friend's house shows the dirt its cleanliness tells: a pile for each two points lost, as a house gets dirty
	private IEnumerator ShowFriendsDirt()
	{
		yield return null; // the house is built
		// For example, dirtiness 5 gives two piles (at 5 and at 3), and dirtiness 1 gives none.
		for (int dirt = globalDataModel.houseHold.GetDirtiness(); dirt >= 2; dirt -= 2)
			MakeDirtPile();
	}

	private EditModeController _editModeController
	{
		get
		{
			if (_editModeControllerRef == null)
				_editModeControllerRef = (EditModeController)Object.FindObjectOfType(typeof(EditModeController));
			return _editModeControllerRef;
		}
	}

	//
	// Input
	//

	private Camera CurrentCamera
	{
		get
		{
			if (cam2.enabled)
				return cam2;
			return globalDataModel.CurrentCharacter.playerCamera.camera;
		}
	}

	private void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		// Taps on the GUI do not reach the house.
		if (UIManager.instance.DidAnyPointerHitUI())
			return;

		Ray ray = CurrentCamera.ScreenPointToRay(new Vector3(fingerPos.x, fingerPos.y, 0));
		if (_editMode)
			EditTap(ray);
		else if (globalDataModel.CurrentCharacter != null && globalDataModel.CurrentCharacter.playerControls != null)
			globalDataModel.CurrentCharacter.playerControls.MoveTo(ray);
	}

	private void PlaceMarker(Vector3 pos)
	{
		marker.transform.position = pos;
		marker.SetActive(true);
	}

	private void RemoveMarker()
	{
		marker.SetActive(false);
	}

	//
	// Cameras and walls
	//

	public void SwitchToCam2()
	{
		Character current = globalDataModel.CurrentCharacter;
		if (current != null && current.playerCamera != null)
		{
			CameraControl c = cam2.GetComponent<CameraControl>();
			// The overview camera takes the character camera's yaw so that the view keeps its
			// direction.
			if (c != null && current.playerControls != null)
				c.yawRotationTarget = current.playerControls.yawRotationTarget;
			current.playerCamera.SetActive(false);
		}
		cam2.enabled = true;
		AdjustWalls();
	}

	// hides the walls between the camera and the middle of the house, so the rooms can be seen and tapped
	public void AdjustWalls()
	{
		if (_houseBuilder == null || _houseBuilder.walls == null || _houseBuilder.walls.Length == 0)
			return;

		Vector3 center = Vector3.zero;
		foreach (GameObject wall in _houseBuilder.walls)
			center += wall.transform.position;
		// The centre is the mean of the wall positions.
		center /= _houseBuilder.walls.Length;

		Vector3 view = CurrentCamera.transform.forward;
		view.y = 0;

		foreach (GameObject wall in _houseBuilder.walls)
		{
			Vector3 toWall = wall.transform.position - center;
			toWall.y = 0;
			// A wall stays shown and tappable only when it lies on the far side of the centre
			// along the flat view direction. Looking along +z, a wall with z above the centre
			// stays and one below it is hidden.
			wall.renderer.enabled = wall.collider.enabled = Vector3.Dot(toWall, view) >= 0;
		}
	}

	//
	// Family
	//

	public List<Character> getAllCharacters()
	{
		// The order is Player, Spouse, then kids; SwitchCharacter steps through this order.
		List<Character> chars = new List<Character>();
		Household houseHold = globalDataModel.houseHold;
		if (houseHold.Player != null)
			chars.Add(houseHold.Player);
		if (houseHold.Spouse != null)
			chars.Add(houseHold.Spouse);
		chars.AddRange(houseHold.Kids);
		return chars;
	}

	public void switchCharacterRight()
	{
		SwitchCharacter(1);
	}

	public void switchCharacterLeft()
	{
		SwitchCharacter(-1);
	}

	private void SwitchCharacter(int step)
	{
		List<Character> chars = getAllCharacters();
		Character old = globalDataModel.CurrentCharacter;
		// Adding Count keeps the index positive when stepping left. With 3 characters and the
		// current one at 0, step -1 gives (0-1+3)%3 = 2. A current character not in the list gives
		// IndexOf -1, so stepping right lands on 0.
		int index = (chars.IndexOf(old) + step + chars.Count) % chars.Count;
		Character next = chars[index];

		if (old.playerControls != null)
			old.playerControls.isActive = false;
		if (next.playerControls != null)
			next.playerControls.isActive = true;
		// The character cameras are swapped only while the overview camera is off.
		if (!cam2.enabled)
		{
			old.playerCamera.SetActive(false);
			next.playerCamera.SetActive(true);
		}
		globalDataModel.CurrentCharacter = next;
	}

	public void UpdateAllCharacterNeeds()
	{
		foreach (Character c in getAllCharacters())
			c.UpdateNeedIcon();
	}

	// a grown child leaves the nest (college, job, marriage)
	public void HandleRemoveChild(ChildCharacter child)
	{
		// Unhooked first so that this runs once per child.
		child.ChildLeaving -= HandleRemoveChild;
		if (_lemonadeChild == child)
			stopLemonadeStand();

		globalDataModel.houseHold.RemoveChildFromHousehold(child);
		// When the leaving child was in control, control goes back to the Player.
		if (globalDataModel.CurrentCharacter == child)
		{
			globalDataModel.CurrentCharacter = globalDataModel.Player;
			globalDataModel.Player.playerControls.isActive = true;
			if (!cam2.enabled)
				globalDataModel.Player.playerCamera.SetActive(true);
		}

		UIManager.instance.RemoveCamera(1);
		// Movement stops first; then the child's scene root, store character and component are
		// destroyed around Clean.
		child.playerControls.StopMoving();
		Destroy(child.objPlayer.transform.root.gameObject);
		Destroy(child.storeCharacter);
		child.Clean();
		Destroy(child.gameObject);
	}

	//
	// Edit mode: move, rotate and sell the placed items
	//

	public void EnterEdit()
	{
		_editMode = true;
		if (!cam2.enabled)
			SwitchToCam2();
		_editModeController.ShowExit(true);
		_editModeController.ShowPlacment(false);
	}

	public void ExitEdit()
	{
		// Deselecting hides the placement buttons before the changes are saved.
		SelectItem(null);
		SaveChangedItems();
		_editModeController.ShowEdit(false);
		_editMode = false;
	}

	// a new item from the store (or a redeemed code) is put down near the player, then placed in edit mode
	public void BuyPlaceableItem(EquippedHouseholdItem item)
	{
		EnterEdit();

		// The item is placed on the player's cell and taken off the grid so that it does not block
		// itself. It is then moved to the nearest free cell and put back on the grid.
		Vector3 start = globalDataModel.Player.objPlayer.transform.position;
		EquipedHouseholdItemManager.instance.placeItem(item, SnapToCell(start), 0);
		_grid.RemoveItemFromGrid(item.gameObject);
		FindPlaceNear(item.gameObject, start);
		_grid.AddObject(item.gameObject);

		// Listed so that ExitEdit saves it.
		if (!_changedItems.Contains(item))
			_changedItems.Add(item);
		SelectItem(item);
	}

	public void RotateItem()
	{
		if (_selectedItem == null)
			return;

		GameObject go = _selectedItem.gameObject;
		_grid.RemoveItemFromGrid(go);
		// The angle is rounded and wrapped, so 270 + 90 gives 0. If the turned item does not fit,
		// +270 turns it back.
		go.transform.rotation = Quaternion.Euler(0, Mathf.Round(go.transform.rotation.eulerAngles.y + 90) % 360, 0);
		if (!_grid.IsPlaceable(go))
		{
			go.transform.rotation = Quaternion.Euler(0, Mathf.Round(go.transform.rotation.eulerAngles.y + 270) % 360, 0);
			EZGUIController.AddPopup("Sorry", "\n\nThere is no room to turn this item here.");
		}
		else if (!_changedItems.Contains(_selectedItem))
		{
			_changedItems.Add(_selectedItem);
		}
		// The item goes back on the grid whether or not the turn was kept, since it was removed
		// first.
		_grid.AddObject(go);
		ShowPlacementButtons();
	}

	// selling gives the item's price back (GlobalDataModel.RemovePlacedItem); an item not saved yet was never paid for
	public void SellItem()
	{
		EquippedHouseholdItem item = _selectedItem;
		if (item == null)
			return;

		SelectItem(null);
		_changedItems.Remove(item);
		EquipedHouseholdItemManager.instance.removePlacedItem(item);

		// A saved item (dataID above zero) is removed through the GlobalDataModel, a garden by its
		// own call, and its object is only hidden. An unsaved one is disposed.
		if (item.dataID > 0)
		{
			if (item.gameObject.GetComponent<GardenFarm>() != null)
				globalDataModel.RemoveGardenPlotsByGardenID(item);
			else
				globalDataModel.RemovePlacedItem(item);
			item.gameObject.SetActive(false);
		}
		else
		{
			item.dispose();
		}
	}

	private void EditTap(Ray ray)
	{
		RaycastHit hit;
		if (!Physics.Raycast(ray, out hit))
			return;

		// The hit may be a child of the item, so ItemRoot walks up to the object that
		// FindPlacedItem matches.
		EquippedHouseholdItem tapped = EquipedHouseholdItemManager.instance.FindPlacedItem(ItemRoot(hit.transform));
		if (tapped != null)
		{
			SelectItem(tapped);
			return;
		}

		// A tap on anything else moves the selected item to the hit point.
		if (_selectedItem != null)
			MoveSelectedItem(hit.point);
	}

	// the object directly under "House Architecture/Items" that was hit
	private GameObject ItemRoot(Transform hit)
	{
		Transform items = _houseBuilder.transform.Find("Items");
		// Stops at the direct child of Items. A hit outside Items walks up to null.
		while (hit != null && hit.parent != items)
			hit = hit.parent;
		return hit != null ? hit.gameObject : null;
	}

	private void SelectItem(EquippedHouseholdItem item)
	{
		if (_selectedItem != null)
			_selectedItem.selected = false;
		_selectedItem = item;
		if (item != null)
		{
			item.selected = true;
			ShowPlacementButtons();
		}
		else if (_editModeController != null)
		{
			_editModeController.ShowPlacment(false);
		}
	}

	private void ShowPlacementButtons()
	{
		// The placement buttons follow the item's screen position on Camera2.
		Vector3 screenPos = cam2.WorldToScreenPoint(_selectedItem.gameObject.transform.position);
		_editModeController.ShowPlacment(true);
		_editModeController.MovePlacment(screenPos.x, screenPos.y);
	}

	private void MoveSelectedItem(Vector3 target)
	{
		GameObject go = _selectedItem.gameObject;
		Vector3 oldPosition = go.transform.position;
		// Taken off the grid first so that its own cells do not count as taken. Only x and z
		// follow the tap; the height is kept.
		_grid.RemoveItemFromGrid(go);

		Vector3 position = SnapToCell(target);
		position.y = oldPosition.y;
		go.transform.position = position;
		if (_grid.IsPlaceable(go))
		{
			if (!_changedItems.Contains(_selectedItem))
				_changedItems.Add(_selectedItem);
		}
		else
		{
			go.transform.position = oldPosition;
			EZGUIController.AddPopup("Sorry", "\n\nThis item does not fit there.");
		}
		_grid.AddObject(go);
		ShowPlacementButtons();
	}

	private Vector3 SnapToCell(Vector3 position)
	{
		// Puts the point at the centre of its cell. With cells of size 2, x = 5.3 becomes
		// floor(2.65)*2 + 1 = 5.
		position.x = Mathf.Floor(position.x / Grid.CELL_SIZE) * Grid.CELL_SIZE + Grid.HALF_CELL_SIZE;
		position.z = Mathf.Floor(position.z / Grid.CELL_SIZE) * Grid.CELL_SIZE + Grid.HALF_CELL_SIZE;
		return position;
	}

	// nearest free cell, looking in growing rings around the start
	private void FindPlaceNear(GameObject go, Vector3 start)
	{
		float y = go.transform.position.y;
		// Ring 0 is the start cell. Each later ring checks only the border of its square, where i
		// or j is ±ring. If no cell fits, the item is left at the last position tried.
		for (int ring = 0; ring < Grid.GRID_SIZE_X; ring++)
		{
			for (int i = -ring; i <= ring; i++)
			{
				for (int j = -ring; j <= ring; j++)
				{
					if (Mathf.Abs(i) != ring && Mathf.Abs(j) != ring)
						continue;
					Vector3 position = SnapToCell(start + new Vector3(i * Grid.CELL_SIZE, 0, j * Grid.CELL_SIZE));
					position.y = y;
					go.transform.position = position;
					if (_grid.IsPlaceable(go))
						return;
				}
			}
		}
	}

	// new and moved items are saved; a new one is paid for when the save comes back (GlobalDataModel)
	private void SaveChangedItems()
	{
		foreach (EquippedHouseholdItem item in _changedItems)
		{
			item.UpdatePlacedItem();
			globalDataModel.UpdatePlacedItem(item);
		}
		// Cleared so that a later exit sends nothing twice.
		_changedItems.Clear();
	}

	//
	// Dirt and leaf piles
	//

	public bool HasDirtPiles()
	{
		// Destroyed piles compare equal to null in Unity, so they are dropped before counting.
		_dirtPiles.RemoveAll(pile => pile == null);
		return _dirtPiles.Count > 0;
	}

	public bool HasLeafPiles()
	{
		_leafPiles.RemoveAll(pile => pile == null);
		return _leafPiles.Count > 0;
	}

	// a pile on a free cell: dirt inside the house, leaves outside
	private void MakeDirtPile()
	{
		// Only empty cells with a known floor type are used; with none, no pile is made.
		Cell[] cells = _grid.GetCells(cell => cell.empty && cell.floorType != Cell.FloorType.UNKNOWN);
		if (cells.Length == 0)
			return;
		Cell cell = cells[Random.Range(0, cells.Length)];
		bool indoor = cell.floorType == Cell.FloorType.INDOOR;

		GameObject prefab = Resources.Load("GameItems/" + (indoor ? DIRT_PILE : LEAF_PILE), typeof(GameObject)) as GameObject;
		if (prefab == null)
			return;
		// The pile goes at ground height in the centre of the chosen cell.
		Vector3 position = new Vector3(cell.i * Grid.CELL_SIZE + Grid.HALF_CELL_SIZE, 0, cell.j * Grid.CELL_SIZE + Grid.HALF_CELL_SIZE);
		GameObject pile = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
		pile.name = prefab.name;
		pile.transform.parent = _houseBuilder.transform.Find("Items");
		if (XMLData.houseHoldItems.ContainsKey(pile.name))
			XMLData.houseHoldItems[pile.name].item = pile;

		if (indoor)
			_dirtPiles.Add(pile);
		else
			_leafPiles.Add(pile);
	}

	private void RemoveDirtPile(GameObject pile)
	{
		// Removed from both lists, since the pile may be in either.
		_dirtPiles.Remove(pile);
		_leafPiles.Remove(pile);
		Destroy(pile);
	}

	//
	// Lemonade stand: a child in the stand sells a lemonade to each customer while there are lemons
	//

	public void startLemonadeStand(ChildCharacter child)
	{
		_lemonadeChild = child;
		if (_customerTimer == null)
		{
			GameObject timerObject = new GameObject("HouseGame-CustomerTimer");
			timerObject.transform.parent = globalDataModel.transform;
			_customerTimer = timerObject.AddComponent<Timer>();
			_customerTimer.call = OnCustomer;
		}
		WaitForCustomer();
	}

	private void WaitForCustomer()
	{
		_customerTimer.reset();
		// The setting is divided by 1000 to get the Timer's seconds: 2500 gives 2.5 s.
		_customerTimer.delay = Random.Range(Settings.MIN_CUSTOMER_INTERVAL, Settings.MAX_CUSTOMER_INTERVAL + 1) / 1000.0f;
		_customerTimer.start();
	}

	private void OnCustomer(Timer timer)
	{
		// A stand stopped while waiting has no child, so a late timer call does nothing.
		if (_lemonadeChild == null)
			return;
		_lemonadeChild.playerControls.actionItemClickHandler(new ActionData(eActionType.SELL_LEMONADE, _lemonadeChild.objectOccupied));
	}

	public void stopLemonadeStand()
	{
		if (_customerTimer != null)
			_customerTimer.stop();
		_lemonadeChild = null;
	}

	public void sellLemonade(int bonus)
	{
		Household houseHold = globalDataModel.houseHold;
		// The lemon is used and the money paid before the stand is checked, so the sale counts
		// even after the stand has stopped.
		houseHold.AddLemons(-1);
		houseHold.AddToBankBalance(bonus);
		OCTrackingSingleton.GenericEvent(new string[]{TrackingEvent.OCE_COIN_EARNED}, string.Empty, string.Empty, TrackingEvent.OCP_COIN_EARNED_VALUE, bonus);

		if (_lemonadeChild == null)
			return;
		// With lemons left, the child goes back to selling and waits for the next customer;
		// otherwise the stand closes.
		if (houseHold.LemonSupply > 0)
		{
			_lemonadeChild.State = eCharacterState.sellingLemonade;
			WaitForCustomer();
		}
		else
		{
			EZGUIController.AddPopup("Out of Lemons!", "You sold your last lemonade.");
			stopLemonadeStand();
		}
	}
}
