using UnityEngine;

// One garment on the fashion rack; its toggle states are the garments of the clothing XML (state name = Item id).
public class RackItem : UIStateToggleBtn {

	private XMLNode _xmlData;
	private bool _placed;

	public void init( XMLNode data ) {
		_xmlData = data;
		_placed = false;
	}

	// The rack rerolled this slot to the garment stateName.
	public void changeItem( string stateName, XMLNode data ) {
		// stateName must be one of the toggle states. IndexOf gives -1 otherwise.
		SetToggleState( System.Array.IndexOf( states, stateName ) );
		_xmlData = data;
		// A rerolled slot always starts as not placed.
		_placed = false;
	}

	public XMLNode xmlData {
		get { return _xmlData; }
	}

	public bool placed {
		get { return _placed; }
		set { _placed = value; }
	}
}
