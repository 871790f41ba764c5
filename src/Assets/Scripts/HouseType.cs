/*
 * Describes house styles through three pieces: an enum of four styles with a count sentinel, a
 * mapping from style to XML asset id, and a table of HouseType records read from XML. Init must
 * run before allTypes is read. Reading earlier logs an error but still returns the array, whose
 * slots are then null.
 */
using System;
using System.Collections.Generic;

public class HouseType
{
  public enum eHouseType
  {
    CAPE = 0,
    RANCH,
    MODERN,
    VICTORIAN,
    NUM_HOUSE_TYPES,
    /// <summary>
    /// Alias with the same value as CAPE, so it maps to "CapeStyleHouse" and to slot 0.
    /// </summary>
    Suburban = CAPE
  };

  public int id;
  public string name;
  public string url;
  public string description;

  /// <summary>
  /// Sized by the enum sentinel, so valid ids are 0 to 3.
  /// </summary>
  private static HouseType[] _allTypes = new HouseType[(int)eHouseType.NUM_HOUSE_TYPES];
  private static bool _bInitialized = false;

  public static string GetHouseXmlAssetId( HouseType.eHouseType type )
  {
    switch ( type )
    {
      case eHouseType.CAPE:         { return "CapeStyleHouse"; }
      case eHouseType.RANCH:        { return "RanchHouse"; }
      case eHouseType.MODERN:       { return "ModernHouse"; }
      case eHouseType.VICTORIAN:    { return "VictorianHouse"; }
      // NUM_HOUSE_TYPES lands here, as does any integer cast to the enum outside 0 to 3.
      default: { throw new Exception( "Failed to Get House Xml Asset Id" ); }
    }
  }

  public static HouseType[] allTypes
  {
    get 
    {
      if ( !_bInitialized )
      {
        UnityEngine.Debug.LogError("AllHouseTypeDescriptions data not ready yet.  Either don't try to access it so early, or go back and make sure its available sooner.");
      }
      return _allTypes; 
    }
  }

  public static void Init( XMLNode i_houseTypeXmlData )
  {
    XPath xpath      = new XPath();
    var   houseNodes = xpath.parse( i_houseTypeXmlData, "house" );

    foreach ( XMLNode houseNode in houseNodes )
    {
      // A node without an id attribute keeps 0 and overwrites the CAPE slot. An id of 4 or more
      // throws IndexOutOfRangeException at the assignment below.
      int    id          = 0;
      string name        = String.Empty;
      string url         = String.Empty;
      string description = String.Empty;

      // Attributes other than these four are ignored. A later node with the same id replaces the
      // earlier record.
      foreach ( KeyValuePair<string,string> attribute in houseNode.attributes )
      {
        switch ( attribute.Key )
        {
          case "id":
          { id = Convert.ToInt32( attribute.Value ); }
          break;
          
          case "name":
          { name = attribute.Value; }
          break;
          
          case "url":
          { url = attribute.Value; }
          break;
          
          case "description":
          { description = attribute.Value; }
          break;
        }
      } //end foreach

      _allTypes[id]             = new HouseType();
      _allTypes[id].id          = id;
      _allTypes[id].name        = name;
      _allTypes[id].url         = url;
      _allTypes[id].description = description;
    }  // end foreach

    _bInitialized = true;

  }  // end init

}
