using UnityEngine;

public class ClothingManager {
	
	private XMLNode _clothingXml;
	
	public void loadClothing( string url ) {

		TextAsset _xmlResource = Resources.Load( url, typeof(TextAsset) ) as TextAsset;
		if( _xmlResource ) {
			XMLReader reader = new XMLReader();
			_clothingXml = reader.read( _xmlResource.text);
		}
	}
	
	public XMLNode getClothingData( string id ) {
		XMLNode tmpNode = null;
		XPath path = new XPath();
		XMLNodeList items = path.parse( _clothingXml, "Item");
		foreach( XMLNode entryNode in items ) {
			if( entryNode.attributes[ "id" ] == id ) {
				tmpNode = entryNode;
				break;
			}
		}
		
		if( tmpNode == null )
			Debug.LogError( "[ClothingManager : Error] Item not found: " + id );
		
		return tmpNode;
	}

	public void dispose() {
		_clothingXml = null;
	}
}
