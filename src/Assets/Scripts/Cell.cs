using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps i, j and x, y exactly as given; nothing here relates the two pairs.
/// </summary>
[Serializable]
public class Cell
	: IDisposable
{
	int _i, _j, _x, _y;
	List<GameObject> _occupying;
	Walls _walls;

	public int floorType = FloorType.UNKNOWN;

	public Cell( int i, int j, int x, int y )
	{
		_i = i; _j = j;
		_x = x; _y = y;

		_occupying = new List<GameObject>();
		_walls = new Walls();
		
		floorType = FloorType.UNKNOWN;
	}

	public Walls walls { get { return _walls; } }
	public List<GameObject> occupying { get { return _occupying; } }

	/// <summary>
	/// After Dispose, walls, occupying, empty and corner must not be used; they read the nulled
	/// fields.
	/// </summary>
	public void Dispose()
	{
		_walls.Dispose();
		_walls = null;

		_occupying.Clear();	// doesn't empty the gameobjects, just removes the RefCount from the list.
		_occupying = null;
	}

	public int i { get { return _i; } }
	public int j { get { return _j; } }
    public int x { get { return _x; } }
    public int y { get { return _y; } }

	/// <summary>
	/// An cell is empty if there are no objects blocking movement through it.  Includes
	/// non-walkable areas.
	/// </summary>
	public bool empty { get { return (_occupying.Count == 0 && !corner); } }

	/// <summary>
	/// Is the cell a corner?  That is, does it have at least one up or down west nor east?
	/// or one north nor south plus one east nor west.
	/// </summary>
	public bool corner { get { return ((_walls.up != null || _walls.down != null) && (_walls.left != null || _walls.right != null)); } }

	/// <summary>
	/// Nested Walls class to abstract the walls.
	/// </summary>
	[Serializable]
	public class Walls : IDisposable
	{
		public const int UP = 1;
		public const int DOWN = 2;
		public const int LEFT = 3;
		public const int RIGHT = 4;

		public GameObject up, down, left, right;

		public Walls()
		{
			up = down = left = right = null;
		}

		public void Dispose()
		{
			up = down = left = right = null;
		}

		public bool Contains( GameObject go )
		{
			if( up == go ) { return true; }
			if( down == go) { return true; }
			if( left == go ) { return true; }
			if( right == go ) { return true; }

			return false;
		}

		/// <summary>
		/// Clears only the first matching side, so a GameObject on two sides needs two calls.
		/// Passing null returns true when any side is unset.
		/// </summary>
		public bool Remove( GameObject go )
		{
			if( up == go ) { up = null; return true; }
			if( down == go ) { down = null; return true; }
			if( left == go) { left = null; return true; }
			if( right == go ) { right = null; return true; }

			return false;
		}

		public bool HasAny()
		{
			return (up != null || down != null || left != null || right != null);
		}
	}

	/// <summary>
	/// Nested class that lets us define the different floor types that we can
	/// assign to a cell, as well as the names of the details in the XML.
	/// </summary>
	public class FloorType
	{
		public const int UNKNOWN = 0;
		public const int INDOOR = 1;
		public const int OUTDOOR = 2;

		/// <summary>
		/// Counts INDOOR and OUTDOOR; UNKNOWN is not included.
		/// </summary>
		public const int numTypes = 2;

		static Dictionary<string, int> _nameTypes = new Dictionary<string, int>()
        {
            { "indoor", INDOOR },
			{ "outdoor", OUTDOOR }
        };

		/// <summary>
		/// Pass in the internal name of the detail and get the integer that references it.
		/// Unknown types will return 0.
		/// </summary>
		/// <param name="name">
		/// Name of the detail as defined in the XML.
		/// </param>
		public static int GetTypeByName( string name )
		{
			int type = UNKNOWN;

			// Case-sensitive: "Indoor" gives UNKNOWN.
			switch( name )
			{
				case "indoor": type = INDOOR; break;
				case "outdoor": type = OUTDOOR; break;
			}

			return type;
		}

		/// <summary>
		/// Pass in an integer definition of a detail and get back the name of
		/// that detail so the UI can give it back to the player.  Unknown will
		/// return a blank.
		/// </summary>
		/// <param name="type">
		/// An integer that represents the type of detail you want the name of.
		/// </param>
		public static string GetName( int type )
		{
			if( type == INDOOR ) return "indoor";
			if (type == OUTDOOR) return "outdoor";

			// Every other value, UNKNOWN included, gives "unknown".
			return "unknown";
		}
	}
}
