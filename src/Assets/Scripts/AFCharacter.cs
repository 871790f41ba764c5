using UnityEngine;

public class AFCharacter : MonoBehaviour
{
	Grid m_grid = null;

	// Use this for initialization
	void Awake ()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		if (m_grid == null)
		{
			GetGrid ();
		}
	}

	/// <summary>
	/// If "House Architecture" is absent, m_grid stays null with no error, and the move helpers
	/// find nothing.
	/// </summary>
	void GetGrid ()
	{
		if (m_grid == null)
		{
			GameObject goArchitecture = GameObject.Find ("House Architecture");
			if (goArchitecture != null)
			{
				m_grid = goArchitecture.GetComponent<Grid> ();
				if (m_grid == null)
				{
					Debug.LogError ("Could not find grid");
				}
			}
			
		}
	}

	/// <summary>
	/// A new level can replace the architecture object; Unity compares a destroyed grid equal to
	/// null, so it is looked up again.
	/// </summary>
	void OnLevelWasLoaded ()
	{
		GetGrid ();
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public Cell MoveToClosestOpenCell ()
	{
		Cell newCell = null;
		if (m_grid != null)
		{
			// World x and z map to the grid; height is ignored.
			newCell = FindClosestOpenCell (m_grid.TranslateToCell (transform.position.x, transform.position.z));
		}
		
		if (newCell != null)
		{
			Debug.Log (" $ij$ " + newCell.i + " " + newCell.j);
	        // The move itself is done by whatever component answers TeleportTo; cell y becomes
	        // world z.
	        SendMessage ("TeleportTo", new Vector3 (newCell.x, 0, newCell.y));
		}

		return newCell;
	}

	public Vector3 FindClosestOpenPosition (Vector3 pos)
	{
		Cell newCell = null;
		if (m_grid != null)
		{
			newCell = FindClosestOpenCell (m_grid.TranslateToCell (pos.x, pos.z));
		}

		// With no grid or no reachable free cell this returns the world origin, not pos.
		Vector3 newPos = new Vector3 (0, 0, 0);
		if (newCell != null)
		{
			newPos.x = newCell.x;
			newPos.z = newCell.y;
		}

		return newPos;
	}

	Cell FindClosestOpenCell (Cell startCell)
	{
		Cell newCell = null;

		//return starting cell if it is unoccupied
		int maxIteration = 12;
		int iteration = 1;
		
		// startCell must not be null; it is read before any check.
		if (startCell.empty)
		{
			return startCell;
		}
		else
		{
			// The ring grows by one cell per pass, up to 12 out, so the widest box is 25 by 25
			// cells.
			for (int i = 0; i < maxIteration; i++)
			{
				iteration = i + 1;
					
				int sI = startCell.i - iteration;
				int sJ = startCell.j - iteration;
				int eI = startCell.i + iteration;
				int eJ = startCell.j + iteration;
			
				// search box is always bounded by start offset and end offset
				newCell = SearchForCell (sI, sJ, eI, eJ, startCell);
			
				// if we found a cell, we are done
				if (newCell != null)
				{
					break;
				}
			}
		}

		//no available cell found (shouldn't happen)
		return newCell;
	}

	Cell SearchForCell (int startI, int startJ, int endI, int endJ, Cell startingCell)
	{
		Cell newCell = null;
		int minI = Mathf.Min (startI, endI);
		int maxI = Mathf.Max (startI, endI);
		int minJ = Mathf.Min (startJ, endJ);
		int maxJ = Mathf.Max (startJ, endJ);

		// Cells are tried in i then j order, so the first reachable free cell on the ring wins,
		// not the nearest by distance.
		for (int i = minI; i <= maxI; i++)
		{
			for (int j = minJ; j <= maxJ; j++)
			{
				// we are just searching the periphery
				if (i != minI && i != maxI && j != minJ && j != maxJ)
				{
					continue;
				}
				
				// try to get the cell at i j
				Cell tempCell = null;
				if (m_grid)
				{
					tempCell = m_grid.GetCell (i, j);
				}
				// if we have a temp cell and it is unoccupied, check it out
				if (tempCell != null && tempCell.empty)
				{
					if (m_grid)
					{
						// A free cell counts only if CheckCellPath from startingCell gives a
						// non-null result.
						newCell = m_grid.CheckCellPath (startingCell, tempCell);
					}
					// A* confirms that it is a good spot! 
					if (newCell != null)
					{
						break;
					}
					// else just continue looking
					newCell = null;
				}
			}
			// still continue searching
			if (newCell != null)
			{
				break;
			}
		}
		return newCell;
	}

    public void Rotate (int direction)
    {
    }
    
    // ------------------------------------------------------------------------------

	public void Dispose ()
	{
	}

}
