/*
 * Holds the pipe grid as a flat row-major list, which the caller fills row by row through the
 * board property. It answers the neighbour and position lookups used by the path trace.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PipeBoard : IDisposable
{
	private int _width;
	private int _height;

	private List< PipeTile > _board;
	
	public PipeBoard( int width, int height ) {
		_width = width;
		_height = height;
		_board = new List<PipeTile>();
	}

	public void deactivateAll() {
		foreach( PipeTile pipe in _board ) {
			pipe.deactivate();
		}
	}

	/// <summary>
	/// Moves one cell toward side from: N is y - 1 (up), S is y + 1, E is x + 1 and W is x - 1. An
	/// unknown side or an off-grid cell gives null.
	/// </summary>
	public PipeTile getNextPipe( PipeTile pipe, string from ) {
		
		if( from == PipeSides.N ) {
			return getPipeAt( pipe.x, pipe.y - 1 );
		} else if( from == PipeSides.E ) {
			return getPipeAt( pipe.x + 1, pipe.y );
		} else if( from == PipeSides.S ) {
			return getPipeAt( pipe.x, pipe.y + 1 );
		} else if( from == PipeSides.W ) {
			return getPipeAt( pipe.x - 1, pipe.y );
		}
		return null;
	}

	/// <summary>
	/// The index is row-major: on a 6-wide grid, (2,3) maps to 6 * 3 + 2 = 20. The list must
	/// already hold the full grid.
	/// </summary>
	public PipeTile getPipeAt( int x, int y ) {
		if( x > width - 1 || y > height - 1 || x < 0 || y < 0 )
			return null;

		return _board[ _width * y + x ];
	}

	public int getActiveCount() {
		int active = 0;
		foreach( PipeTile pipe in _board ) {
			if( pipe.Active ) {
				++active;
			}
		}
		return active;
	}

	public int width {
		get { return _width; }
	}

	public int height {
		get { return _height; }
	}


	public List< PipeTile > board {
		get { return _board; }
	}

	/// <summary>
	/// The tile added last, which is the bottom-right cell once the grid is full.
	/// </summary>
	public PipeTile lastItem {
		get { return _board[ _board.Count - 1 ]; }
	}

	/// <summary>
	/// Replaces the list without destroying the tiles.
	/// </summary>
	public virtual void Dispose()
	{
		_board = new List<PipeTile>();
	}
}
