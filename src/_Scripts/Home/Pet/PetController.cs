/*
 * A lazily created singleton that holds the household's pets and the pet props placed from house
 * XML spots. PlaceHouseObject reuses a spot's existing GameObject, or else instantiates the prefab
 * named by the spot's Definition, so the fish tank and the bowl are each made once per spot.
 * ShowFood does nothing until SetPetBowl has placed the bowl. Dispose only drops references: the
 * objects stay in the scene and stay recorded on their spots.
 */
using UnityEngine;
using System.Collections;

public class PetController {

	// ids (substrings) of the house XML objects that place the pet things, as "CharacterStartReference" places the player
	private const string PET_BOWL_ID = "PetBowl";
	private const string PET_START_ID = "PetStartReference";
	private const string FISH_TANK_ID = "FishTank";

	private static PetController _instance = null;

	private Pet _dog;
	private Pet _cat;
	private GameObject _fish;
	private GameObject _petBowl;

	public static PetController instance {
		get {
			if( _instance == null ) {
				_instance = new PetController();
			}
			return _instance;
		}
	}

	public Pet Dog {
		get { return _dog; }
		set { _dog = value; }
	}

	public Pet Cat {
		get { return _cat; }
		set { _cat = value; }
	}

	public GameObject Fish {
		get { return _fish; }
	}

	public GameObject PetBowl {
		get { return _petBowl; }
	}

	public bool HasPet() {
		return _dog != null || _cat != null || _fish != null;
	}

	// the pet things are hidden objects of the house until the family has a pet
	private GameObject PlaceHouseObject( string i_id ) {
		// Only the first object the lookup returns is used as the spot.
		StaticItem spot = XMLData.GetAllObjectsWithIdString( i_id )[0];
		// A spot that already holds an object returns it instead of instantiating another copy.
		if( spot.gameObject != null ) {
			return spot.gameObject;
		}

		GameObject prefab = Resources.Load( "GameItems/" + spot.Definition, typeof(GameObject) ) as GameObject;
		GameObject obj = Object.Instantiate( prefab, spot.Coordinates, prefab.transform.rotation ) as GameObject;
		obj.name = prefab.name;
		obj.transform.parent = GameObject.Find( "House Architecture/Items" ).transform;
		// Only props with a BoxCollider get a FootprintComponent and a place on the house Grid.
		if( obj.GetComponent<BoxCollider>() != null ) {
			obj.AddComponent( typeof(FootprintComponent) );
			GameObject.Find( "House Architecture" ).GetComponent<Grid>().AddObject( obj );
		}
		// Recording the object on the spot is what lets the check above reuse it next time.
		spot.gameObject = obj;
		return obj;
	}

	public void CreateFish() {
		_fish = PlaceHouseObject( FISH_TANK_ID );
	}

	// on building the house: put back the fish tank the family bought
	public void PlaceFish() {
		GlobalDataModel globalDataModel = GameObject.Find( "Data Model/GlobalDataModel" ).GetComponent<GlobalDataModel>();
		foreach( object item in XMLStoreItemProvider.storeItems ) {
			StorePetItem petItem = item as StorePetItem;
			// The loop stops at the first owned fish item, so owning several still makes one tank.
			if( petItem != null && petItem.petType == "fish" && globalDataModel.houseHold.Player.OwnedItems.Contains( petItem.uid ) ) {
				CreateFish();
				return;
			}
		}
	}

	public Vector3 SetPetBowl() {
		// The bowl is placed only on the first call; later calls just return its position.
		if( _petBowl == null ) {
			_petBowl = PlaceHouseObject( PET_BOWL_ID );
		}
		return _petBowl.transform.position;
	}

	public Vector3 GetPetStartReference() {
		return XMLData.GetAllObjectsWithIdString( PET_START_ID )[0].Coordinates;
	}

	// the bowl shows its child "Food" while there is food in it
	public void FeedPets() {
		// The shared Pet.petsFed flag is set even when no bowl is placed, in which case ShowFood
		// changes nothing.
		Pet.petsFed = true;
		ShowFood( true );
	}

	public void EmptyPetBowl() {
		ShowFood( false );
	}

	private void ShowFood( bool show ) {
		if( _petBowl == null ) {
			return;
		}
		Transform food = _petBowl.transform.Find( "Food" );
		if( food != null ) {
			food.gameObject.SetActive( show );
		}
	}

	public void Dispose() {
		_dog = null;
		_cat = null;
		_fish = null;
		_petBowl = null;
	}
}
