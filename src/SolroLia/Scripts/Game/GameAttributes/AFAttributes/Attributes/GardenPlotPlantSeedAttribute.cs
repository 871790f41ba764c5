/*
 * Plants a seed of one type into a garden plot. Init resolves the seed type from the serialized
 * name, falling back to the GameObject's name. Apply checks Applicable, creates a dirt plot when
 * the target plot is not yet initialized, plants the seed and raises OnAttributeApplication with
 * the outcome.
 */
using UnityEngine;
using BrinoVia.Game.AFAttributes;


public class GardenPlotPlantSeedAttribute : AFAttribute, IAFAttributeEventSender
{
	[SerializeField]
	private string 		_attribute;
	
	private PlantSeedType _seedType;
	
	/// <summary>
	/// Hides the base event with new, so handlers added through an AFAttribute reference are not
	/// raised by Apply; the empty delegate allows raising it without a null check.
	/// </summary>
	public new event AttributeEventHandler OnAttributeApplication = delegate {};
	
	public PlantSeedType SeedType
	{
		get
		{
			return _seedType;
		}
	}
	
	//Protected Methods
	
	protected override void Init ()
	{
		base.Init ();
		
		_seedType = PlantSeedType.getPlantByNameEmbedded( _attribute );
		
		if(_seedType == null)
		{
			_seedType = PlantSeedType.getPlantByNameEmbedded( name );
		}
		
		if(_seedType == null)
		{
			Debug.LogError("Could not determine seedtype in attribute");
		}
	}
	
	private GardenPlot GetGardenPlotFromTarget( IAFAttributable target )
	{	
		// A target that exposes AttributableControl is replaced by it before the GardenPlot cast.
		if( target.AttributableControl != null)
		{
			target = target.AttributableControl;
		}
		return target as GardenPlot;
	}
	
	//Public Methods
	
	public override bool Applicable (IAFAttributable target = null)
	{
		GardenPlot gp = GetGardenPlotFromTarget( target );
		// True for a bare dirt plot, or for any uninitialized plot whatever its stage.
		return (gp != null && gp.PlotState == ePlantStage.DIRT && gp.PlotType == PlantSeedType.DIRT) || (gp != null && gp.Initialized == false);
	}
	
	public override bool Apply( IAFAttributable target = null )
	{
		if(!Applicable(target))
		{
			Debug.Log ("Not an acceptable target for Planting a Seed");
			OnAttributeApplication( this, false, this, target );
			return false;
		}
		
		GardenPlot gp = GetGardenPlotFromTarget( target );
		
		if(gp != null && !gp.Initialized)
		{
			gp = GardenPlotManager.Instance.CreateAndAddNewPlot(gp, PlantSeedType.DIRT.typeID, ePlantStage.DIRT);
		}
		
		if(gp == null)
		{
			Debug.LogError("ERROR - could not get a valid attributable target to apply.");
			OnAttributeApplication( this, false, this, target );
			return false;
		}
		
		gp.PlantSeed( _seedType, true );
		OnAttributeApplication( this, true, this, target );
		return true;
	}
}
