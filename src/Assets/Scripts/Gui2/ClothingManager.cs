/*
 * Loads a clothing XML resource and looks up Item nodes by their id attribute. If the resource is
 * missing, loadClothing keeps any previously loaded XML. getClothingData logs an error and returns
 * null when no id matches.
 */
using UnityEngine;

public class ClothingManager {
	
	private XMLNode _clothingXml;
	
	public void loadClothing( string url ) {

		TextAsset xmlAsset = Resources.Load( url, typeof(TextAsset) ) as TextAsset;
		if( xmlAsset ) {
			XMLReader reader = new XMLReader();
			_clothingXml = reader.read( xmlAsset.text);
		}
	}
	
	public XMLNode getClothingData( string id ) {
		XMLNode item = null;
		XPath path = new XPath();
		XMLNodeList items = path.parse( _clothingXml, "Item");
		foreach( XMLNode entryNode in items ) {
			if( entryNode.attributes[ "id" ] == id ) {
				item = entryNode;
				break;
			}
		}
		
		if( item == null )
			Debug.LogError( "[ClothingManager : Error] Item not found: " + id );
		
		return item;
	}

	public void dispose() {
		_clothingXml = null;
	}
}
