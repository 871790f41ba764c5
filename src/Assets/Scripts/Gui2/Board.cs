using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// A grid of toggle buttons kept row by row, so a piece at (x,y) sits at index y * width + x.
/// </summary>
public class Board : IDisposable {


	protected List< UIStateToggleBtn> _board;
	protected GameObject _pieceAsset;

	protected Vector2 _topLeft;
	protected int _width;
	protected int _height;
	protected float _spacing;

	public Board( GameObject pieceAsset ) {
		_pieceAsset = pieceAsset;
	}

	/// <summary>
	/// Rows are laid out downward from topLeft. For example, with width 3 and spacing 10, a row's
	/// pieces sit at topLeft.x, +10 and +20, and each next row is 10 lower.
	/// </summary>
	public virtual void createBoard( Vector2 topLeft, int width, int height, float spacing ) {
		_topLeft = topLeft;
		_width = width;
		_height = height;
		_spacing = spacing;

		_board = new List< UIStateToggleBtn >();

		float xpos = topLeft.x;
		float ypos = topLeft.y;

		for( int y = 0; y < height; y++ ) {
			for( int x = 0; x < width; x++ ) {
				_board.Add( createPiece( xpos, ypos ) );
				xpos += spacing;
			}
			xpos = topLeft.x;
			ypos -= spacing;
		}
	}

	public virtual UIStateToggleBtn createPiece( float x, float y ) {
		GameObject obj = GameObject.Instantiate( _pieceAsset, new Vector3( x, y, 1.0f ),
		                                        Quaternion.identity ) as GameObject;
		return obj.GetComponent< UIStateToggleBtn >();
	}


	/** Returns the (x,y) coordinates of the desired piece.
	 * Useful for seeing what pieces are adjacent, etc.
	 * 
	 * @param p The peice of which to check the position 
	 * 
	 * @return Vector2 The cooridnates of the piece 
	 * */
	public Vector2 getCoords( UIStateToggleBtn piece ) {
		// A piece that is not on the board has index -1. With width above 1 that maps to (-1,0)
		// rather than failing.
		int index = _board.IndexOf( piece );
		int x = index % _width;
		int y = index / _width;
		return new Vector2( x, y );
	}


	public UIStateToggleBtn getPiece( int x, int y ) {
		if( x >= _width || y >= _height || x < 0 || y < 0 ) {
			return null;
		}
		int index = y * _width + x;
		// The list can hold fewer than width * height pieces, for example after removePieces
		// empties it.
		if( index > _board.Count - 1 ) {
			return null;
		}
		return _board[ index ];
	}


	/** Compares the (x,y) coordinates of two pieces to see if they're next to each other
	 * 
	 * @param p1 Piece, 1st
	 * @param p2 Piece, 2nd
	 * 
	 * @return bool If the pieces are next to each other
	 * */
	public bool piecesAreAdjacent( UIStateToggleBtn p1, UIStateToggleBtn p2 )
	{
		if (p1 == p2) {
			return false;
		}

		Vector2 p1coords = getCoords( p1 );
		Vector2 p2coords = getCoords( p2 );

		// Only pieces in the same row or column, one step apart, count. Diagonal pieces are never
		// adjacent.
		return ( p1coords.x == p2coords.x && Mathf.Abs( p1coords.y - p2coords.y ) == 1 ||
		        p1coords.y == p2coords.y && Mathf.Abs( p1coords.x - p2coords.x ) == 1 );
	}


	public virtual void disablePieces() {}

	public virtual void removePieces() {
		disablePieces();
		if (_board != null) {
			foreach (UIStateToggleBtn obj in _board) {
				if (obj != null) {
					MonoBehaviour.Destroy(obj.gameObject);
				}
			}
		}
		// The list is replaced rather than nulled, so lookups still work after removal. Only
		// Dispose nulls it.
		_board = new List<UIStateToggleBtn>();
	}

	public virtual void Dispose()
	{
		removePieces();
		_board = null;
		_pieceAsset = null;
	}
}
