/*
 * Runs a metal-detector minigame through a lazily created singleton. Setting metalDetectorModeOn
 * to true creates the meter UI, starts the detecting sound and picks a random outdoor grass cell
 * as the treasure position. Repeated calls to checkTreasureDistance then turn the character's
 * horizontal distance into a meter level from 0 to 4, switch sounds when thresholds are crossed
 * inward, and spawn the treasure within 113 units. removeTreasure tears this down again.
 * currentCharacter and metalDetectorUI must be set before distances are checked.
 */
using UnityEngine;


public class MetalDetectorManager
{
	private static MetalDetectorManager _instance;
	#region Properties

    private bool _metalDetectorModeOn;
	
	public MetalDetectorUI metalDetectorUI;
	public Character currentCharacter;
    
    private GameObject revealingTreasure = null;
    
    private float _lastDistance;
	private Vector3 treasurePosition;
	
	private SoundFXManager	soundFXManager;
	private Grid m_grid;
	private Transform _parent;
	
	#endregion	
	

	
	#region Constructors
	public MetalDetectorManager()
	{
		// The backing field already defaults to false, so this setter call finds no change and
		// creates no UI or sound.
		metalDetectorModeOn = false;
		soundFXManager = GameObject.Find("SoundFXManager").GetComponent<SoundFXManager>();
        m_grid = GameObject.Find("House Architecture").GetComponent<Grid>();
	}
    
    protected Transform parent
    {
        get
        {
            if (_parent == null)
            {
                _parent = GameObject.Find("House Architecture/Items").transform;
            }
            return _parent;
        }
    }

	#endregion
	
	
	#region Static Methods
	public static MetalDetectorManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MetalDetectorManager();
                _instance.metalDetectorModeOn = false;
			}
			return _instance;
		}
	}
	
	public static void dispose()
	{		
		_instance = null;	
	}
	
	public void reset()
	{
        // Clearing the cached parent makes the next access look the Items object up again; the
        // field writes here bypass the setter, so no UI or sound is torn down.
        _parent = null;
		_metalDetectorModeOn = false;
		currentCharacter = null;
	}
	#endregion
	
	public void checkTreasureDistance()
	{
		// After the treasure has spawned, the meter and sounds stop updating.
		if(revealingTreasure)
			return;
		
		float distance = calculateDistance(currentCharacter.Source.transform.position, treasurePosition);
		int meterLevel = 0;
		// For example, a distance of 200 after a previous 300 gives level 3 and switches to the
		// closest sound; a distance of 800 matches no branch and gives level 0.
		if(distance <= 113f)
		{
			revealTreasure();
			meterLevel = 4;
		}
		else if(distance <= 225f)
		{
			meterLevel = 3;
			if(_lastDistance > 225f)
			{
				changeSound(SoundType.METAL_DETECTING_CLOSEST);
			}
		}
		else if(distance <= 375f)
		{
			meterLevel = 2;
		}
		else if(distance <= 750f)
		{
			meterLevel = 1;
			if(_lastDistance > 750f)
			{
				changeSound(SoundType.METAL_DETECTING_CLOSER);
			}
		}
		
		// _lastDistance starts at 0, so a first reading under 225 does not trigger the closest
		// sound; switches happen only when moving inward across 750 or 225.
		_lastDistance = distance;
		metalDetectorUI.gotoAndStop(meterLevel);
	}
	
	private void changeSound(string sound)
	{
		soundFXManager.stopSound(SoundType.METAL_DETECTING);
		soundFXManager.stopSound(SoundType.METAL_DETECTING_CLOSER);
		soundFXManager.stopSound(SoundType.METAL_DETECTING_CLOSEST);
		// Passing null or an empty string just silences all three detecting sounds.
		if(sound!=null && sound!= string.Empty)
			soundFXManager.PlaySound(sound, true);
	}
	
	private float calculateDistance(Vector3 pointOne, Vector3 pointTwo)
	{
        // Only x and z are compared, so height differences are ignored.
        return Mathf.Sqrt(Mathf.Pow(pointTwo.x - pointOne.x,2) + Mathf.Pow(pointTwo.z - pointOne.z, 2));
	}
	
	public void giveHint()
	{
		
	}
	
	private void revealTreasure()
	{
		if(revealingTreasure)
			return;
        
        GameObject treasure = Resources.Load("GameItems/AFItem_Outdoor_Buried_Treasure", typeof(GameObject)) as GameObject;
		revealingTreasure = Object.Instantiate(treasure, treasurePosition, Quaternion.identity) as GameObject;
		revealingTreasure.name = treasure.name;
		revealingTreasure.transform.parent = parent;
        // Registering the treasure with the grid makes it a grid object, which removeTreasure
        // removes again.
        m_grid.AddObject(revealingTreasure);
	}
    
    public void removeTreasure()
    {
        metalDetectorUI.gotoAndStop(0);
		m_grid.RemoveItemFromGrid(revealingTreasure);
        GameObject.Destroy(revealingTreasure);
		// The treasure-activation timed action is advanced once the treasure is removed.
		TimedAction action = TimedActionManager.instance.getAction(TimedActionType.ACTIVATE_TREASURE);
		action.update();
		changeSound(null);
    	GameObject.Destroy(metalDetectorUI.gameObject);
    }
	
	public bool metalDetectorModeOn
	{
		set 
		{
            // Side effects run only on an actual change, so setting the same value twice creates
            // no second UI.
            if (_metalDetectorModeOn != value)
            {
                if (value)
                {
                    GameObject detector = Resources.Load("Gui/MetalDetectorUI", typeof(GameObject)) as GameObject;
                    detector = Object.Instantiate(detector) as GameObject;
                    detector.transform.parent = GameObject.Find("House GUI/EZGui Camera/Screen Placement/HUD/ToolBarPanel").transform;
                    detector.transform.localPosition = new Vector3(0, 0, 0);
                    metalDetectorUI = detector.GetComponent<MetalDetectorUI>();
                    metalDetectorUI.gotoAndStop(0);
                    changeSound(SoundType.METAL_DETECTING);
                    Cell[] allGrassCells = m_grid.GetCells(
                        delegate(Cell a) {
                            // Candidate cells are outdoor, wall-free and empty, with both i and j
                            // from 9 to 66.
                            return(a.floorType == Cell.FloorType.OUTDOOR && !a.walls.HasAny() && a.empty && a.i > 8 && a.i < 67 && a.j > 8 && a.j < 67);
                        }
                    );

                    // With no candidate cell, treasurePosition keeps its previous value.
                    if(allGrassCells.Length>0)
                    {
                        Cell targetCell = allGrassCells[UnityEngine.Random.Range(0,allGrassCells.Length)];
                        // The cell's x and y become world x and z, placed at height 0.
                        treasurePosition = new Vector3(targetCell.x, 0, targetCell.y);
                    }
                }
                else
                {
                    changeSound(null);
                    if (metalDetectorUI != null)
                    {
                        GameObject.Destroy(metalDetectorUI.gameObject);
                    }
                }
            }
			
			_metalDetectorModeOn = value;
		}
		get { return _metalDetectorModeOn; }
	}
	
}
