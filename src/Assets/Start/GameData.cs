using UnityEngine;

// Starts the game data catalogues from the Resources data files, once. The store needs the "GlobalDataModel" object
// (HouseholdStoreItem finds it), and the user data read at login needs the settings' disaster types, so this runs
// after the data model exists and before the login. Careers (CareerManager), quests (HouseGame.init) and each
// house's household items (HouseBuilder) load themselves where they are used.
public static class GameData
{
	private const string SETTINGS_XML = "xml/settings";
	private const string HOUSE_TYPES_XML = "xml/housetypes";
	private const string ITEM_DEFINITIONS_XML = "xml/itemdefinitions";
	private const string STORE_XML = "xml/store";
	private const string GIFTS_XML = "xml/gifts";

	private static bool _loaded = false;

	public static void Load()
	{
		if( _loaded )
			return;

		Settings.init( Read( SETTINGS_XML ) );
		HouseType.Init( Read( HOUSE_TYPES_XML ) );
		XMLData.init( Read( ITEM_DEFINITIONS_XML ) );
		XMLStoreItemProvider.init( Read( STORE_XML ) );
		XMLGiftCatalogProvider.init( Read( GIFTS_XML ) ); // after the store: gifts take its items
		_loaded = true;
	}

	private static XMLNode Read( string path )
	{
		TextAsset text = Resources.Load( path, typeof(TextAsset) ) as TextAsset;
		return new XMLReader().read( text.text );
	}
}
