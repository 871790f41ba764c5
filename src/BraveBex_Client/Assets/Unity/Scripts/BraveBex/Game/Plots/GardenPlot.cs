/*
 * Represents one garden plot as a Unity component, holding its saved plot record and a current
 * plant stage. The stage comes from the time since planting, measured against the plant type's
 * grow and wilt times. UpdateState recomputes it, while PlantSeed, ClearPlot and WaterPlot set it
 * directly; each then switches child renderers to show the matching model and can queue the record
 * for posting through GardenPlotManager. Seed-planting attributes wait for a Yes/Cancel popup
 * before being applied, and every attribute outcome is reported through OnAttributeApplication.
 */
using UnityEngine;
using System;
using BrinoVia.WebServices.ReturnObjects.Structs;
using BrinoVia.Game.AFAttributes;

public class GardenPlot : MonoBehaviour, IAFAttributable, IAFAttributeEventSender
{
    /// <summary>
    /// Raised with the outcome of an attribute: directly from AcceptAttribute, from the Cancel
    /// handler, and when forwarding the seed attribute's own event after confirmation.
    /// </summary>
    public event AttributeEventHandler OnAttributeApplication;

    [SerializeField]
    protected GardenFarm _farm;

    /// <summary>
    /// Set by Init, or created with defaults by PlotData on first access when Init has not run.
    /// </summary>
    protected GardenPlotData _plotData;
    /// <summary>
    /// An ePlantStage value kept beside the record rather than in it, so it is rebuilt by
    /// UpdateState or set by the planting, clearing and watering methods.
    /// </summary>
    protected int _plotState;
    /// <summary>
    /// Only Init sets this, so a plot whose record was created lazily still reads as uninitialized,
    /// which AcceptAttribute uses to register it with the manager.
    /// </summary>
    protected bool _initialized = false;

    public bool Initialized { get { return this._initialized; } }

    protected GameObject thisGameObject;
    protected Transform thisTransform;

    /// <summary>
    /// Seed attribute held between showing the confirmation popup and the Yes handler applying it.
    /// </summary>
    private GardenPlotPlantSeedAttribute _pendingPlantSeedAttribute;

    protected virtual void Awake()
    {
        // Cached so updateAsset can walk this object's children.
        this.thisGameObject = base.gameObject;
        this.thisTransform = base.transform;
    }

    /// <summary>
    /// The default record needs the GameObject's name to parse as an integer: a plot named "3" gets
    /// Position 3, and a non-numeric name makes Convert.ToInt32 throw. PlotID 0 marks the plot as
    /// not yet saved, which the PlotID setter relies on.
    /// </summary>
    private GardenPlotData PlotData
    {
        get
        {
            if (this._plotData == null)
            {
                long gardenId = this._farm.GardenID;
                int pos = System.Convert.ToInt32(name);
                this._plotData = new GardenPlotData();
                this._plotData.PlacedItemID = gardenId;
                this._plotData.Position = pos;
                this._plotData.PlotID = 0;
                this._plotData.PlotType = PlantSeedType.DIRT.typeID;
                this._plotState = ePlantStage.DIRT;
            }

            return this._plotData;
        }
    }

    public long GardenID
    {
        get
        {
            return this.PlotData.PlacedItemID;
        }
    }

    public int Position
    {
        get
        {
            return this.PlotData.Position;
        }
    }
    
    public long PlotID
    {
        get
        {
            return this.PlotData.PlotID;
        }
        set
        {
            // Accepts a value only while the ID is zero or negative, so a new plot can take a
            // server ID such as 42 once; later assignments are logged and ignored.
            if (this.PlotData.PlotID <= 0)
            {
                this.PlotData.PlotID = value;
            }
            else
            {
                Debug.LogError("ERROR - trying to set an already finalized garden plot ID, this should only be done once.  Not doing it.");
            }
        }
    }

    public PlantSeedType PlotType
    {
        get
        {
            // Turns the stored numeric type ID back into its PlantSeedType.
            return PlantSeedType.getPlantByTypeId(this.PlotData.PlotType);
        }
    }

    public int PlotState
    {
        get
        {
            return this._plotState;
        }
    }

    public DateTime Planted
    {
        get
        {
            return this.PlotData.Planted;
        }
    }

    /// <summary>
    /// Null data is rejected and leaves the plot unchanged; a second call still replaces the record
    /// and stage after warning. The stage defaults to DIRT.
    /// </summary>
    public void Init(GardenPlotData i_plotData, int i_plotState = ePlantStage.DIRT)
    {
        if (i_plotData == null)
        {
            Debug.LogError("Tried to Init a GardenPlot with null data - not allowed - not initing it.");
            return;
        }
        if (this._initialized)
        {
            Debug.LogWarning("GardenPlot has already been initialized.  shouldn't be happening, but not preventing it.");
        }
        this._plotData = i_plotData;
        this._plotState = i_plotState;
        this._initialized = true;
    }

    /// <summary>
    /// Clears the record and stage and drops every event subscriber so nothing outlives the
    /// destroyed object.
    /// </summary>
    public void OnDestroy()
    {
        this._plotData = null;
        this._plotState = ePlantStage.invalid;
        this._initialized = false;
        OnAttributeApplication = null;
    }

    /// <summary>
    /// Milliseconds since the Unix epoch in UTC, with 0.5 added.
    /// </summary>
    double CurrentTime
    {
        get
        {
            DateTime baseDate = new DateTime(1970, 1, 1);
            TimeSpan curTime = (DateTime.Now.ToUniversalTime() - baseDate);
            double timeInMillis = curTime.TotalMilliseconds + 0.5;
            return timeInMillis;
        }
    }
    
    double ElapsedTime
    {
        get
        {
            // Planted is compared with the current UTC time, so it has to be stored in UTC, as the
            // methods below do.
            TimeSpan elapsedTime = (DateTime.Now.ToUniversalTime() - this.Planted);
            double elapsedInMillis = elapsedTime.TotalMilliseconds + 0.5;
            return elapsedInMillis;
        }
    }

    double GrowTimeRemaining
    {
        get
        {
            // Compared with a millisecond count, so growTime is in milliseconds; the result goes
            // negative once the plant is fully grown.
            return this.PlotType.growTime - this.ElapsedTime;
        }
    }

    public string WaitTimeForGrowth
    {
        get
        {
            return BraveBexUtils.GetTimeString(this.GrowTimeRemaining);
        }
    }

    /// <summary>
    /// this will change the state of the plot according to status of the time vs plant type -- and if so, it will also
    /// update the plots asset with the apropriate asset. This should be called on every garden update for each plot
    /// </summary>
	public bool UpdateState(bool i_updateDatabase = false) 
    {
        // Kept so the end of the method can tell whether the stage changed.
        int startingState = this._plotState;
        // Dirt forces the DIRT stage whatever time has passed.
        if (this.PlotType == PlantSeedType.DIRT)
        {
            this._plotState = ePlantStage.DIRT;
        }
        else if (this._plotState > ePlantStage.DIRT)
        {
            // This is reached only for stages numerically above DIRT; a non-dirt plot at or below
            // DIRT keeps its stage.
            if (this.GrowTimeRemaining > 0)
            {
                // With growTime 90000 the third is 30000, so an elapsed time of 20000 gives SEED
                // and 50000 gives growing.
                float growTimeThird = this.PlotType.growTime/3;
                if (ElapsedTime < growTimeThird)
                {
                    this._plotState = ePlantStage.SEED;
                }
                else
                {
                    this._plotState = ePlantStage.growing;
                }
            }
            else
            {
                // With growTime 90000 and wiltTime 30000, fullTime is 120000 and the wilt third
                // 10000. Elapsed 100000 stays FINISHED, 115000 gives WILTED for a flower and
                // WILTED_DONE for a vegetable, and 125000 gives WILTED_DONE for any category.
                this._plotState = ePlantStage.FINISHED;
                float fullTime = (this.PlotType.growTime + this.PlotType.wiltTime);
                float wiltTimeThird = this.PlotType.wiltTime / 3;
                if (ElapsedTime > fullTime)
                {
                    this._plotState = ePlantStage.WILTED_DONE;
                }
                else if (ElapsedTime > fullTime - wiltTimeThird)
                {
                    if (this.PlotType.category == PlantSeedType.CATEGORY_FLOWER)
                    {
                        this._plotState = ePlantStage.WILTED;
                    }
                    else if (this.PlotType.category == PlantSeedType.CATEGORY_VEGETABLE)
                    {
                        this._plotState = ePlantStage.WILTED_DONE;
                    }
                }
            }     
        }
    
        // The model is swapped and the record queued only on a real change; the return value tells
        // the caller whether that happened.
        if (this._plotState != startingState)
        {
            // update asset
            this.updateAsset();
            // only update database records when it's changed due to an actual event, updates from app open are just a status check and do not trigger a save
            if (i_updateDatabase)
            {
                // queue it up for update to the back-end
                GardenPlotManager.Instance.QueuePlotUpdateForPost(this.PlotData, 1);
            }
            return true;
        }
        return false;
	}

    void updateAsset()
    {
        // Enables the MeshRenderer of each child whose name matches the current stage and type, or
        // the dirt model's name, and disables the rest, so the dirt model stays visible under
        // every stage. Each child needs a MeshRenderer.
        bool wasFound = false;
        foreach (Transform child in this.thisTransform)
        {
            if (child.name == ePlantStage.getNameByType(this.PlotState, this.PlotType.name) || child.name == ePlantStage.getNameByType(ePlantStage.DIRT, string.Empty))
            {
                wasFound = true;
            }
            else 
            {
                wasFound = false;
            }

            child.GetComponent<MeshRenderer>().enabled = wasFound;
        }
    }
    
    /// <summary>
    /// to be called when a user has selected a seed to plant, it will update the plot state and type
    /// </summary>
    public void PlantSeed(PlantSeedType type, bool i_updateDatabase = false)
    {
        if (this.PlotState != ePlantStage.DIRT)
        {
            // The warning does not stop planting over an existing plant.
            Debug.LogWarning("WARNING: planting a seed in a plot that is not empty.  Allowing it, but it shouldn't be happening.");
        }

        // Resetting Planted to now in UTC starts the grow clock from this moment.
        this.PlotData.PlotType = type.typeID;
        this._plotState = ePlantStage.SEED;
        this.PlotData.Planted = System.DateTime.Now.ToUniversalTime();

        updateAsset();
        
        if (i_updateDatabase)
        {
            // queue it up for update to the back-end
            GardenPlotManager.Instance.QueuePlotUpdateForPost(this.PlotData, 1);
        }
    }

    public void ClearPlot(bool i_updateDatabase = false)
    {
        if (this.PlotState != ePlantStage.FINISHED)
        {
            Debug.LogWarning("WARNING: clearing a plot that is not fully grown.  Allowing it, but it shouldn't be happening.");
        }

        // Planted is reset here too, although a dirt plot's stage never depends on time.
        this.PlotData.PlotType = PlantSeedType.DIRT.typeID;
        this._plotState = ePlantStage.DIRT;
        this.PlotData.Planted = System.DateTime.Now.ToUniversalTime();

        updateAsset();

        if (i_updateDatabase)
        {
            // queue it up for update to the back-end
            GardenPlotManager.Instance.QueuePlotUpdateForPost(this.PlotData, 1);
        }
    }

    /// <summary>
    /// this will keep a flower from wilting
    /// </summary>
    public void WaterPlot(bool i_updateDatabase = false)
    {
        if (this.PlotType.category != PlantSeedType.CATEGORY_FLOWER)
        {
            // Non-flowers only get a warning; the wilted check below still decides.
            Debug.LogWarning("WARNING: watering a plot that is not a flower and will never wilt.  Not a big deal, possibly intentional, but possibly warrants looking into.");
        }

        // Only WILTED or WILTED_DONE plots can be watered; others return with no change or save.
        if (this.PlotState != ePlantStage.WILTED && this.PlotState != ePlantStage.WILTED_DONE)
        {
            Debug.LogWarning("WARNING: watering a plot that is not currently wilted.  Not a big deal, possibly intentional, but possibly warrants looking into. Not allowing this to happen.");
            return;
        }

        // Planted is then moved back by two thirds of growTime: with growTime 90000 elapsed
        // restarts near 60000, which UpdateState places in the last third of growth, before the
        // full wilt window runs again.
        this._plotState = ePlantStage.BLOOM;

        // this value, which represents the "planted" time should be updated so that it will not end up needing earlier adjustments if it rolls past the wilt point again
        this.PlotData.Planted = System.DateTime.Now.ToUniversalTime().AddMilliseconds(-this.PlotType.growTime * 0.66666);

        updateAsset();
        
        // only update database records when it's changed due to an actual event, updates from app open are just a status check and do not trigger a save
        if (i_updateDatabase)
        {
            // queue it up for update to the back-end
            GardenPlotManager.Instance.QueuePlotUpdateForPost(this.PlotData, 1);
        }
    }
    
    #region IAFAttributable

    public IAFAttributable AttributableControl
    {
        get
        {
            // The plot acts as its own attributable control.
            return this;
        }
    }

    public bool WillAcceptAttribute(IAFAttribute attribute)
    {
        // Leaves the decision to the attribute itself.
        return attribute.Applicable(this);
    }

    /// <summary>
    /// Seed attributes are not applied here: an uninitialized plot is first registered with the
    /// manager, the attribute is stored and a popup asks the user. True is returned before the
    /// answer. Other attributes are applied at once, and a null attribute counts as a failure; both
    /// are reported through the event.
    /// </summary>
    public bool AcceptAttribute(IAFAttribute attribute)
    {
        if( attribute != null )
        {
            GardenPlotPlantSeedAttribute plantSeedAttribute = attribute as GardenPlotPlantSeedAttribute;
            if( plantSeedAttribute != null )
            {
                if( !this.Initialized )
                {
                    GardenPlotManager.Instance.CreateAndAddNewPlot(this);
                }

                _pendingPlantSeedAttribute = plantSeedAttribute;
                // The middle button has an empty label and no handler.
                EZGUIController.AddPopup("Plant?", "\n\nWould you like to plant a " + _pendingPlantSeedAttribute.SeedType.name + " here?", new string[] { "Yes", "", "Cancel"}, new EZInputDelegate[] { HandleApplyAttributeConfirm, null, CancelHandler});

                return true; // though we dont technically know, since another step will have to be confirmed, we should regard this as part of a trackable event
            }

            if( attribute.Apply( this ) )
            {
                this.OnAttributeApplication.Invoke( this, true, attribute, this );
                return true;
            }
            else
            {
                this.OnAttributeApplication.Invoke( this, false, attribute, this );
                return false;
            }
        } else
        {
            this.OnAttributeApplication.Invoke( this, false, attribute, this );
            return false;
        }
    }

    protected void HandleApplyAttributeConfirm(ref POINTER_INFO ptr)
    {
        // Acts only on a release over an enabled button, so other pointer events leave the popup
        // open.
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE)
        {
            return;
        }

        UIButton theButton = ptr.targetObj as UIButton;
        if (theButton == null || !theButton.enabled)
        {
            return;
        }

        EZGUIController.RemovePopup();
        EZGUIController.genericPopupPanel.Dismiss();

        Debug.Log("applying gardenstate attribute");

        // Subscribing before Apply lets the attribute's own result be forwarded through
        // OnAttributeEvent.
        _pendingPlantSeedAttribute.OnAttributeApplication += OnAttributeEvent;
        _pendingPlantSeedAttribute.Apply(this);
        _pendingPlantSeedAttribute = null;
    }

    protected void CancelHandler(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE)
        {
            return;
        }

        UIButton theButton = ptr.targetObj as UIButton;
        if (theButton == null || !theButton.enabled)
        {
            return;
        }

        EZGUIController.RemovePopup();
        EZGUIController.genericPopupPanel.Dismiss();

        Debug.Log("not applying attribute, picking back up");
        // The pending attribute is reported as not applied and is never applied here.
        this.OnAttributeApplication.Invoke(this, false, _pendingPlantSeedAttribute, this);
    }

    protected void OnAttributeEvent(IAFAttributeEventSender sender, bool i_applied, IAFAttribute i_attribute, IAFAttributable i_attributable)
    {
        // Unsubscribing first means each confirmed application forwards its outcome once, then
        // re-raises it with this plot as sender.
        sender.OnAttributeApplication -= OnAttributeEvent;
        this.OnAttributeApplication.Invoke(this, i_applied, i_attribute, i_attributable);
    }

    #endregion

    public void HarvestPlotContents()
    {
    }

    public void SellPlotContents()
    {

    }

    public void SendPlotContentsAsGift()
    {

    }
}
