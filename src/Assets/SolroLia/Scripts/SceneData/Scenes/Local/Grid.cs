using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Holds a 75 by 75 grid of cells in one row-major array. Every entry is null until Awake fills it.
/// </summary>
public class Grid : MonoBehaviour, System.IDisposable
{
	// Size of the grid is a constant, 75 by 75
    public const int GRID_SIZE_X = 75;
    public const int GRID_SIZE_Y = 75;
	public const int CELL_SIZE = 64;
	public const int HALF_CELL_SIZE = 32;
	/// <summary>
	/// The grid spans 75 * 64 = 4800 world units on each axis.
	/// </summary>
	public const int GRID_PIXELS_X = GRID_SIZE_X * CELL_SIZE;
	public const int GRID_PIXELS_Y = GRID_SIZE_Y * CELL_SIZE;

	public int watchI = 0;
	public int watchJ = 0;
	public bool updateWatch = false;
	public bool printGrid = false;
	public Cell watchCell = null;

	private Cell[] _cells = new Cell[GRID_SIZE_X*GRID_SIZE_Y];

	public Grid()
	{
	}
	
	public Cell GetCell(int i, int j)
	{
		if(i >= 0 && i < GRID_SIZE_X &&
		   j >= 0 && j < GRID_SIZE_Y)
		{
			// Row-major index: cell (2,1) is at 1 * 75 + 2 = 77.
			return _cells[j * GRID_SIZE_X + i];
		}
		else
			return null;
	}

	/// <summary>
	/// Out-of-range coordinates are clamped to the edge cell. x = -5 gives i = 0, x = 130 gives i =
	/// 2, and x = 5000 gives i = 74.
	/// </summary>
	public Cell TranslateToCell(float x, float y)
	{
		int i;
		int j;

		if(x < 0.0f)
		{
			i = 0;
		}
		else if(x >= GRID_PIXELS_X)
		{
			i = GRID_SIZE_X-1;
		}
		else
		{
			// x is not negative here, so the int cast rounds down, the same as floor.
			i = ((int)x) / CELL_SIZE;
		}

		if(y < 0.0f)
		{
			j = 0;
		}
		else if(y >= GRID_PIXELS_Y)
		{
			j = GRID_SIZE_Y-1;
		}
		else
		{
			j = ((int)y) / CELL_SIZE;
		}

		return GetCell(i,j);
	}

	// Get the grid cells
	public Cell[] GetCells()
	{
		return _cells;
	}

	public Cell [] GetCells(System.Predicate<Cell> condition)
	{
		List<Cell> theCells = new List<Cell>();
		foreach(Cell c in _cells)
		{
			if(condition(c))
			{
				theCells.Add(c);
			}
		}
		// Returns a new array in row-major order, so changing it does not change the grid.
		return theCells.ToArray();
	}

    void Awake()
    {
		for (int j = 0; j < GRID_SIZE_Y; ++j)
		{
			for (int i = 0; i < GRID_SIZE_X; ++i)
			{
				// A cell's centre is its index * 64 + 32, so cell (2,1) is centred at (160, 96).
				_cells[j * GRID_SIZE_X + i] = new Cell(i,j,i * CELL_SIZE + HALF_CELL_SIZE , j * CELL_SIZE + HALF_CELL_SIZE);
			}
		}
    }

	public void Dispose()
	{
		foreach( Cell c in _cells )
		{
			c.Dispose();
		}
	}

    // Use this for initialization
    void Start() {
       
    }

    // Update is called once per frame
    void Update()
	{
		if(updateWatch)
		{
			watchCell = GetCell(watchI, watchJ);
			if(watchCell == null)
			{
				Debug.LogWarning("No cell found in grid at i=" + watchI + " j=" + watchJ);
			}
			updateWatch = false;
		}

		if(printGrid)
		{
			PrintMap();
			printGrid = false;
		}
    }

	public void AddItemToGridCell(int i, int j, GameObject go)
	{
		Cell cellToAdd = GetCell(i,j);
		// The Contains check keeps the same object from being listed twice in one cell.
		if(cellToAdd != null && !cellToAdd.occupying.Contains(go))
		{
			cellToAdd.occupying.Add(go);
		}
	}

	public void RemoveItemFromGridCell(int i, int j, GameObject go)
	{
		Cell cell = GetCell(i,j);
		if(cell != null && cell.occupying.Contains(go))
		{
			cell.occupying.Remove(go);
		}
	}

	public void RemoveItemFromGrid(GameObject go)
	{
		foreach(Cell cellToRemove in _cells)
		{
			if(cellToRemove != null && cellToRemove.occupying.Contains(go))
			{
				cellToRemove.occupying.Remove(go);
			}
		}
	}

	/// <summary>
	/// edge must be one of the Cell.Walls constants, or nothing is assigned. A wall already present
	/// is logged but still assigned again.
	/// </summary>
	public void AddWallToGridCell(int i, int j, int edge, GameObject go)
	{
		Cell cellToAdd = GetCell(i,j);
		if(cellToAdd != null)
		{
			if(cellToAdd.walls.Contains(go))
			{
				Debug.LogError("Cell walls already references the wall object named: " + go.name);
			}

			switch(edge)
			{
			case Cell.Walls.UP:
				cellToAdd.walls.up = go;
				break;
			case Cell.Walls.DOWN:
				cellToAdd.walls.down = go;
				break;
			case Cell.Walls.LEFT:
				cellToAdd.walls.left = go;
				break;
			case Cell.Walls.RIGHT:
				cellToAdd.walls.right = go;
				break;
			default:
				Debug.LogError("Invalid edge passed to AddWallToGridCell for object names: " + go.name);
				break;
			}
		}
	}

	public void RemoveWallFromGridCell(int i, int j, GameObject go)
	{
		Cell cell = GetCell(i,j);
		if(cell != null)
		{
			cell.walls.Remove(go);
		}
	}

	public void RemoveWallFromGrid(GameObject go)
	{
		foreach(Cell cellToRemove in _cells)
		{
			if(cellToRemove != null)
			{
				cellToRemove.walls.Remove(go);
			}
		}
	}

	public void AddFloor(GameObject go, int type)
	{
		int centerX = (int) go.transform.position.x;
		int centerZ = (int) go.transform.position.z;
		// Scale is rounded to the nearest whole number, then multiplied by 10. A scale of 3.6
		// gives (int)4.1 = 4, so a width of 40.
		int width = ((int)(go.transform.localScale.x+.5f))*10;
		int depth = ((int)(go.transform.localScale.z+.5f))*10;

		// Integer division truncates toward zero, so a negative coordinate rounds up toward cell
		// 0, not down.
		int topLeftX = (centerX - width/2)/CELL_SIZE;
		int bottomRightX = (centerX + width/2)/CELL_SIZE;
		int topLeftZ = (centerZ - depth/2)/CELL_SIZE;
		int bottomRightZ = (centerZ + depth/2)/CELL_SIZE;
		
		// Swap the numbers if the math is off, boundaries must be reversed for u and v space to correctly compute indices
		if(bottomRightX < topLeftX)
		{
			int temp = topLeftX;
			topLeftX = bottomRightX;
			bottomRightX = temp;
		}
		if(bottomRightZ < topLeftZ)
		{
			int temp = topLeftZ;
			topLeftZ = bottomRightZ;
			bottomRightZ = temp;
		}

		// The upper bound is exclusive. A centre of 160 and a width of 128 give 96/64 = 1 and
		// 224/64 = 3, so only columns 1 and 2 are set.
		for(int i=topLeftX; i<bottomRightX; ++i)
		{
			for(int j=topLeftZ; j<bottomRightZ; ++j)
			{
				Cell cellToAdd = GetCell(i,j);
				if(cellToAdd != null)
				{
					cellToAdd.floorType = type;
				}
			}
		}
	}

	/// <summary>
	/// Unlike AddFloor, scale is used raw here, without rounding or *10. The thinner axis decides
	/// which edges are marked.
	/// </summary>
	public void AddWall(GameObject go)
	{
		int centerX = (int) go.transform.position.x;
		int centerZ = (int) go.transform.position.z;
		int width = (int)go.transform.localScale.x;
		int depth = (int)go.transform.localScale.z;
		
		int topLeftX = (centerX - width/2)/CELL_SIZE;
		int bottomRightX = (centerX + width/2)/CELL_SIZE;
		int topLeftZ = (centerZ - depth/2)/CELL_SIZE;
		int bottomRightZ = (centerZ + depth/2)/CELL_SIZE;
		
		// A wall narrower in x than in z runs along z and marks side edges. A tie falls through to
		// the up/down branch.
		if(width < depth)
		{
			int i = topLeftX;
			for(int j=topLeftZ; j<bottomRightZ; ++j)
			{
				AddWallToGridCell(i,j, Cell.Walls.RIGHT, go);
			}

			// When the wall lies inside a single column, only the RIGHT edges of that column are
			// set.
			if(i != bottomRightX)
			{
				i = bottomRightX;
				for(int j=topLeftZ; j<bottomRightZ; ++j)
				{
					AddWallToGridCell(i,j, Cell.Walls.LEFT, go);
				}
			}
		}
		else
		{
			int j = topLeftZ;
			for(int i=topLeftX; i<bottomRightX; ++i)
			{
				AddWallToGridCell(i,j, Cell.Walls.UP, go);
			}

			if(j != bottomRightZ)
			{
				j = bottomRightZ;
				for(int i=topLeftX; i<bottomRightX; ++i)
				{
					AddWallToGridCell(i,j, Cell.Walls.DOWN, go);
				}
			}
		}
	}

	public bool IsEmpty(int i, int j)
	{
		Cell cell = GetCell (i, j);
		if(cell != null)
		{
			return cell.empty; 
		}
		// A cell outside the grid counts as empty.
		return true;
	}

	// this is the main function for all types of objects you want to add to the game world
	public void AddObject(GameObject go) {
	
		// the object's center in terms of game world coordinates
		float objectCenterX = go.transform.position.x;
		float objectCenterZ = go.transform.position.z;
		
		// the object's rotation constrained to 90-degree steps
		int yRotation = Mathf.RoundToInt(go.transform.rotation.eulerAngles.y);

		// a list of all possible box colliders in the game object's hierarchy
		BoxCollider[] bounds = go.transform.GetComponentsInChildren<BoxCollider>();
		
		// iterate over the possible colliders on the object, in case there are multiple divergent
		// footprints for the game object
		foreach(BoxCollider bounding in bounds)
		{
			// error check for the case of a box collider reference being null
			if(bounding == null)
			{
				Debug.LogError("No Box Collider Found on " + go + " when trying to add it to the game grid.");
				return;
			}
			
			// starting sizes of the object (taken in 0 degree rotation)
			float objectSizeX = bounding.size.x;
			float objectSizeZ = bounding.size.z;
			
			// starting offsets of the bounding box relative to the centerpoint of the object itself
			float objectBoundOffsetX = bounding.center.x;
			float objectBoundOffsetZ = bounding.center.z;
			
			// Only exact 0, 90, 180 and 270 degrees are mapped. Any other angle keeps the
			// unrotated size and offset. Sizes are the collider's local size, so transform scale
			// is not applied.
			if(yRotation == 0) {
				objectSizeX = bounding.size.x;
				objectSizeZ = bounding.size.z;
				objectBoundOffsetX = bounding.center.x;
				objectBoundOffsetZ = bounding.center.z;
			}
			
			else if(yRotation == 90) {
				objectSizeX = bounding.size.z;
				objectSizeZ = bounding.size.x;
				objectBoundOffsetX = bounding.center.z;
				objectBoundOffsetZ = -bounding.center.x;
			}
			
			else if(yRotation == 180) {
				objectSizeX = bounding.size.x;
				objectSizeZ = bounding.size.z;
				objectBoundOffsetX = -bounding.center.x;
				objectBoundOffsetZ = -bounding.center.z;
			}
			
			else if(yRotation == 270) {
				objectSizeX = bounding.size.z;
				objectSizeZ = bounding.size.x;
				objectBoundOffsetX = -bounding.center.z;
				objectBoundOffsetZ = bounding.center.x;
			}
			
			// compute the top left coordinates of the box collider/foot print of the object in world coordinates
			float objectTLX = objectCenterX + objectBoundOffsetX - (objectSizeX / 2.0f);
			float objectTLZ = objectCenterZ + objectBoundOffsetZ - (objectSizeZ / 2.0f);
			
			// compute the bottom right coordinates of the box collider/foot print in world coordinates
			float objectBRX = objectCenterX + objectBoundOffsetX + (objectSizeX / 2.0f);
			float objectBRZ = objectCenterZ + objectBoundOffsetZ + (objectSizeZ / 2.0f);
			
			// convert the world coordinates of the bounding box to unity grid coordinates
			int startCellX = (int)(objectTLX / Grid.CELL_SIZE);
			int endCellX = (int)(objectBRX / Grid.CELL_SIZE);
			
			int startCellY = (int)(objectTLZ / Grid.CELL_SIZE);
			int endCellY = (int)(objectBRZ / Grid.CELL_SIZE);
			
			// for each grid square that's within the bounding box
			for(int dx = startCellX; dx <= endCellX; dx++)
			{
				for(int dy = startCellY; dy <= endCellY; dy++)
				{
					// Cells outside the grid are skipped by AddItemToGridCell.
					AddItemToGridCell(dx, dy, go);
				}
			}
		}
		return;
	}
	/// <summary>
	/// Returns false if any covered cell is occupied or has a wall on any edge. An object with no
	/// box colliders, or covered cells outside the grid, count as placeable.
	/// </summary>
	public bool IsPlaceable(GameObject go) {
		
		// the object's center in terms of game world coordinates
		float objectCenterX = go.transform.position.x;
		float objectCenterZ = go.transform.position.z;
		
		// the object's rotation constrained to 90-degree steps
		int yRotation = Mathf.RoundToInt(go.transform.rotation.eulerAngles.y);
		
		// a list of all possible box colliders in the game object's hierarchy
		BoxCollider[] bounds = go.transform.GetComponentsInChildren<BoxCollider>();
		
		// iterate over the possible colliders on the object, in case there are multiple divergent
		// footprints for the game object
		foreach(BoxCollider bounding in bounds)
		{
			// error check for the case of a box collider reference being null
			if(bounding == null)
			{
				Debug.LogError("No Box Collider Found on " + go + " when trying to add it to the game grid.");
				// A null entry ends the whole check as placeable.
				return true;
			}
			
			// starting sizes of the object (taken in 0 degree rotation)
			float objectSizeX = bounding.size.x;
			float objectSizeZ = bounding.size.z;
			
			// starting offsets of the bounding box relative to the centerpoint of the object itself
			float objectBoundOffsetX = bounding.center.x;
			float objectBoundOffsetZ = bounding.center.z;
			
			if(yRotation == 0) {
				objectSizeX = bounding.size.x;
				objectSizeZ = bounding.size.z;
				objectBoundOffsetX = bounding.center.x;
				objectBoundOffsetZ = bounding.center.z;
			}
			
			else if(yRotation == 90) {
				objectSizeX = bounding.size.z;
				objectSizeZ = bounding.size.x;
				objectBoundOffsetX = bounding.center.z;
				objectBoundOffsetZ = -bounding.center.x;
			}
			
			else if(yRotation == 180) {
				objectSizeX = bounding.size.x;
				objectSizeZ = bounding.size.z;
				objectBoundOffsetX = -bounding.center.x;
				objectBoundOffsetZ = -bounding.center.z;
			}
			
			else if(yRotation == 270) {
				objectSizeX = bounding.size.z;
				objectSizeZ = bounding.size.x;
				objectBoundOffsetX = -bounding.center.z;
				objectBoundOffsetZ = bounding.center.x;
			}
			
			// compute the top left coordinates of the box collider/foot print of the object in world coordinates
			float objectTLX = objectCenterX + objectBoundOffsetX - (objectSizeX / 2.0f);
			float objectTLZ = objectCenterZ + objectBoundOffsetZ - (objectSizeZ / 2.0f);
			
			// compute the bottom right coordinates of the box collider/foot print in world coordinates
			float objectBRX = objectCenterX + objectBoundOffsetX + (objectSizeX / 2.0f);
			float objectBRZ = objectCenterZ + objectBoundOffsetZ + (objectSizeZ / 2.0f);
			
			// convert the world coordinates of the bounding box to unity grid coordinates
			int startCellX = (int)(objectTLX / Grid.CELL_SIZE);
			int endCellX = (int)(objectBRX / Grid.CELL_SIZE);
			
			int startCellY = (int)(objectTLZ / Grid.CELL_SIZE);
			int endCellY = (int)(objectBRZ / Grid.CELL_SIZE);
			
			// for each grid square that's within the bounding box
			for(int dx = startCellX; dx <= endCellX; dx++)
			{
				for(int dy = startCellY; dy <= endCellY; dy++)
				{
					if((!IsEmpty(dx,dy))|| (GetCell(dx, dy) != null && (GetCell(dx,dy).walls.left != null || 
					                                                   GetCell(dx,dy).walls.right != null ||
					                                                   GetCell(dx,dy).walls.up != null ||
					                                                   GetCell(dx,dy).walls.down != null ))) //fix for glitch where items could be placed in the path block
					{
						return false;
					}
				}
			}
		}
		return true;
	}
	
	/// <param name="endCell">The end cell the character attemped to move to</param>
	/// <returns>The cell closest to the endCell along a certain path</returns>
	public Cell CheckCellPath(Cell startCell, Cell endCell)
	{
		int startI = startCell.i;
		int startJ = startCell.j;

		int i = startI;
		int j = startJ;

		int endI = endCell.i;
		int endJ = endCell.j;

		bool reached = false;

		while(!reached)
		{
			//The cell that will not go into a wall
			Cell checkCell = this.GetCell(i, j);
			
			if(checkCell == null) return null;

			// On a tie j moves first, so from (0,0) to (2,2) the steps alternate j, i, j, i.
			if(Mathf.Abs(i - endI) > Mathf.Abs(j - endJ))
			{
				//Increment i first
				if(endI > i)
				{
					//Check if there is a wall to the right of the checkCell
					if(checkCell.walls.right != null) 
					{  
						return null;
					}
					i++;
				}
				else
				{
					//Check if there is a wall to the left of the checkCell
					if(checkCell.walls.left != null) 
					{
						return null;
					}
					i--;
				}
			}
			else
			{
				//Increment j first
				if(endJ > j)
				{
					//Check if there is a wall on the bottom of the checkCell
					if(checkCell.walls.down != null) 
					{
						return null;
					}
					j++;
				}
				else
				{
					//Check if there is a wall on the top of the checkCell
					if(checkCell.walls.up != null) 
					{
						return null;
					}
					j--;
				}
			}

			if(i == endI && j == endJ)
			{
				reached = true;
			}
		}


		return endCell;
	}

	/// <summary>
	/// Logs one line per row j: X for an occupied cell, a space for an empty one, 0 for a null
	/// entry.
	/// </summary>
	public void PrintMap()
	{
		string map = string.Empty;

		for (int j = 0; j < GRID_SIZE_Y; ++j)
		{
			for(int i = 0; i < GRID_SIZE_X; ++i)
			{
				Cell cellToPrint = GetCell(i, j);
				if(cellToPrint != null)
				{
					if(!cellToPrint.empty)
					{
						map += "X";
					}
					else
					{
						map += " ";
					}
				}
				else
				{
					map += "0";
				}
			}
			map += "\n";
		}

		Debug.Log(map);
	}

	public void Clear()
	{
		// Replaces every Cell object, so occupants, walls and floor types are all dropped. Any
		// Cell references held elsewhere no longer belong to the grid.
		_cells = new Cell[GRID_SIZE_X * GRID_SIZE_Y];
		for (int j = 0; j < GRID_SIZE_Y; ++j)
		{
			for (int i = 0; i < GRID_SIZE_X; ++i)
			{
				_cells[j * GRID_SIZE_X + i] = new Cell(i,j,i * CELL_SIZE + HALF_CELL_SIZE , j * CELL_SIZE + HALF_CELL_SIZE);
			}
		}

	}
}
