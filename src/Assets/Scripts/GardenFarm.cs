/*
 * MonoBehaviour holding an editor-set list of garden plots and the household item it was
 * initialized with, whose data ID serves as the garden's ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class GardenFarm : MonoBehaviour
{
  [SerializeField]
  private List<GardenPlot> _plots = new List<GardenPlot>();
  private EquippedHouseholdItem _hhItem;

  public List<GardenPlot> plots 
  { 
    get { return _plots; } 
  }

  public EquippedHouseholdItem hhItem
  {
    get { return _hhItem; }
  }

  public long GardenID
  {
    // Requires Init to have run first, since hhItem is null before it.
    get { return hhItem.dataID; }
  }

  public void Init( EquippedHouseholdItem i_hhItem )
  {
    if( _hhItem != null )
      Debug.LogWarning( "GardenFarm has already been initialized.  This shouldn't happen, but not preventing it." );

    _hhItem = i_hhItem;
  }

  /// <summary>
  ///   <para>Standard Unity3d Destroy().</para>
  /// </summary>
  public void OnDestroy()
  {
    _hhItem = null;
  }

}
