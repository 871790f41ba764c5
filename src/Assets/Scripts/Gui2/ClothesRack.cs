/*
 * Manages two rows of clickable rack items, each showing one of 36 toggle states. fillRack creates
 * each item from a prefab, gives it a random state whose name is not yet on the rack, and loads
 * that name's XML through the ClothingManager. Tapping an item marks it placed, shows it on the
 * minigame's model, and steps the rack slot back one state. rerollRack and replaceClothes re-roll
 * items while avoiding names already in use, and clear destroys every item.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ClothesRack {

	private ClothingManager _clothingManager;
	private Rect _rackSpace;

	private List< RackItem > _clothes;

	private RackItem _currentItem;
	private Vector3 _originalLocation;
	private GameObject itemSource;

	private FashionMinigame fashionMinigame;

	public ClothesRack( ClothingManager clothingManager, Rect rackSpace, FashionMinigame game ) {
		_clothingManager = clothingManager;
		_rackSpace = rackSpace;

		fashionMinigame = game;

		_clothes = new List< RackItem >();

		itemSource = Resources.Load( "Gui/Minigames/RackItem", typeof(GameObject)) as GameObject;
	}

	public void fillRack( int numItems ) {
		// Items are split evenly over two rows, so with 8 items on a 400-wide rack the columns are
		// 100 apart. numItems / 2 is integer division, so an odd count such as 7 yields 3 per row
		// and 6 items.
		float columnSpacing = _rackSpace.width / (numItems / 2);
		
		List<string> currentItems = new List<string>();
		for (var r = 0; r < 2; r++) {
			for (var c = 0; c < numItems / 2; c++) {		
				RackItem item = (GameObject.Instantiate(itemSource, new Vector3(_rackSpace.x + c * columnSpacing, _rackSpace.y - r * 104.5f, 1.0f),
				                                       Quaternion.identity ) as GameObject).GetComponent< RackItem >();
				// Floors a random fraction times 36 to pick a state index.
				item.SetToggleState( (int)Mathf.Floor( UnityEngine.Random.value * 36 ) );

				// Re-rolls while the name is already on the rack, or while an item taller than 113
				// sits at position (74, -3.5), so each item gets a distinct name.
				while( currentItems.IndexOf( item.StateName ) != -1 || 
				      (item.transform.position.x == 74 && item.transform.position.y == -3.5 && item.height > 113) ) {

					item.SetToggleState( (int)Mathf.Floor( UnityEngine.Random.value * 36 ) );
				}

				XMLNode data;
				data = _clothingManager.getClothingData( item.StateName );
				currentItems.Add(item.StateName);
				item.init( data );
				_clothes.Add( item );
				item.SetInputDelegate( new EZInputDelegate( itemClick ) );
			}
		}
	}

	/// <summary>
	/// Only taps act. After the item is shown on the model, the slot steps back one state and wraps
	/// from 0 to 35, so the slot shows a different state.
	/// </summary>
	private void itemClick( ref POINTER_INFO ptr ) {
		if ( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ) {
			fashionMinigame.soundFXManager.PlaySound(SoundType.FASHION_PLACECLOTHING);

			( ptr.targetObj as RackItem ).placed = true;
			fashionMinigame._model.showItem(( ptr.targetObj as RackItem ));
			
			if (( ptr.targetObj as RackItem ).StateNum == 0) {
				(ptr.targetObj as RackItem).SetToggleState(35);
			}
			else {
				( ptr.targetObj as RackItem ).SetToggleState( ( ptr.targetObj as RackItem ).StateNum - 1 );
			}
		}
	}


	/// <summary>
	/// Placed items keep their states. Each unplaced item is checked against the placed names and
	/// against the names re-rolled earlier in this pass, so it repeats none of them.
	/// </summary>
	public void rerollRack() {
		List<string> placedItems = new List<string>();
		foreach( RackItem item in _clothes ) {
			if( item.placed ) {
				placedItems.Add( item.StateName );
			}
		}
		
		foreach( RackItem item in _clothes ) {
			if( !item.placed ) {
				rerollItem( item, placedItems );
				placedItems.Add( item.StateName );
			}
		}
		
	}

	private void rerollItem( RackItem item, List<string> placedItems ) {
		item.SetToggleState( (int)Mathf.Floor( UnityEngine.Random.value * 36 ) );
		while( placedItems.IndexOf( item.StateName ) != -1 || 
		      (item.transform.position.x == 74 && item.transform.position.y == -3.5 && item.height > 113) ) {
			
			item.SetToggleState( (int)Mathf.Floor( UnityEngine.Random.value * 36 ) );
		}
		XMLNode data = _clothingManager.getClothingData( item.StateName );
		item.changeItem( item.StateName, data );
	}

	/// <summary>
	/// The avoid list starts with every current rack name, including the item's own, so each
	/// returned item switches to a name not yet on the rack.
	/// </summary>
	public void replaceClothes( List< ModelItem > clothes ) {
		List< string > currentClothes = new List< string >();
		foreach( RackItem rackItem in _clothes ) {
			currentClothes.Add( rackItem.StateName );
		}
		foreach( ModelItem item in clothes ) {
			RackItem rackItem = item.rackItem;
			rackItem.placed = false;

			rerollItem( rackItem, currentClothes );
			currentClothes.Add( rackItem.StateName );
		}
	}

	public void clear() {
		foreach( RackItem item in _clothes ) {
			MonoBehaviour.Destroy(item.gameObject);
		}
		_clothes = new List<RackItem>();
	}
}
