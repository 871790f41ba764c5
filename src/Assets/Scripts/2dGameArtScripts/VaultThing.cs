using UnityEngine;

// One of the ten attic finds to be sorted onto the vault shelves.
public class VaultThing : MonoBehaviour {

	public int price;
	public string itemname;

	private int _number;
	private Vector3 _homePosition;
	private bool _final;

	// frame is the 1-based attic layer; the item sheet runs in reverse, as on the attic success panel.
	public void setGraphics(int frame, int index) {
		_number = index;
		PackedSprite spr = GetComponent<PackedSprite>();
		spr.PlayAnim(0);
		spr.SetCurFrame(50 - frame);
	}

	public int getNumber() {
		return _number;
	}

	public void setHomePosition() {
		_homePosition = transform.position;
	}

	public void goBackHome() {
		transform.position = _homePosition;
	}

	public void PlaceMe() {
	}

	public void unplaceMe() {
		_final = false;
	}

	public bool isFinal() {
		return _final;
	}

	// Locked on its correct shelf.
	public void MarkAsFinal() {
		_final = true;
	}
}
