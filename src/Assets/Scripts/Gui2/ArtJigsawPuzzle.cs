/*
 * Call SetDifficulty and SetNewImage before Restart, which shuffles the fragment order, builds a
 * fresh Board of toggle pieces and wires each piece to pieceClick. _fragments[i] names the
 * fragment shown at grid slot i, and slot i sits at column i % size and row i / size. A tap
 * selects a piece, deselects it, or swaps it with the selected one. The first swap that restores
 * the order marks the puzzle solved, disposes the board and calls GameWonCallback.
 */
using UnityEngine;

// A picture cut into a square grid of pieces that come shuffled; tapping two pieces swaps them.
// Each piece is a toggle button whose states are the picture fragments, image after image
// (state = image * pieces + fragment).
public class ArtJigsawPuzzle : MonoBehaviour {

	public GameObject pieceAsset;
	public Vector2 topLeft;
	public float spacing;
	public int numImages = 1;

	public BraveBexUtils.Func<bool> GameWonCallback;

	private Board _board;
	private int _size = 3;
	private int _image;
	private int[] _fragments;
	private int _selected = -1;
	private bool _solved;

	public bool solved {
		get { return _solved; }
	}

	public void SetDifficulty( int difficulty ) {
		// Difficulty 0 gives a 2x2 grid, and difficulty 1 gives 3x3.
		_size = 2 + difficulty;
	}

	public void SetNewImage() {
		_image = Random.Range( 0, numImages );
	}

	public void Restart() {
		Disable();

		int count = _size * _size;
		_fragments = new int[ count ];
		for( int i = 0; i < count; i++ ) {
			_fragments[ i ] = i;
		}
		// Reshuffles until the order differs from the solved one, so a puzzle never starts
		// finished.
		while( isInOrder() ) {
			for( int i = count - 1; i > 0; i-- ) {
				int j = Random.Range( 0, i + 1 );
				int temp = _fragments[ i ];
				_fragments[ i ] = _fragments[ j ];
				_fragments[ j ] = temp;
			}
		}

		_board = new Board( pieceAsset );
		_board.createBoard( topLeft, _size, _size, spacing );
		for( int i = 0; i < count; i++ ) {
			UIStateToggleBtn piece = _board.getPiece( i % _size, i / _size );
			piece.transform.parent = transform;
			piece.AddInputDelegate( pieceClick );
			showFragment( i );
		}
		_selected = -1;
		_solved = false;
	}

	public void Disable() {
		if( _board != null ) {
			_board.Dispose();
			_board = null;
		}
		_selected = -1;
	}

	private void pieceClick( ref POINTER_INFO ptr ) {
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP || _board == null ) {
			return;
		}
		Vector2 coords = _board.getCoords( ptr.targetObj as UIStateToggleBtn );
		int index = ( int )coords.y * _size + ( int )coords.x;
		// the tap stepped the toggle state on; show the piece's own fragment again
		showFragment( index );

		if( _selected == -1 ) {
			_selected = index;
		}
		else if( _selected == index ) {
			_selected = -1;
		}
		else {
			// Swaps the two slots' fragments; the win is checked only after a swap.
			int temp = _fragments[ _selected ];
			_fragments[ _selected ] = _fragments[ index ];
			_fragments[ index ] = temp;
			showFragment( _selected );
			showFragment( index );
			_selected = -1;

			if( isInOrder() ) {
				_solved = true;
				Disable();
				GameWonCallback();
			}
		}
	}

	private void showFragment( int index ) {
		// For example, image 1 on a 3x3 grid showing fragment 4 uses toggle state 1 * 9 + 4 = 13.
		_board.getPiece( index % _size, index / _size ).SetToggleState( _image * _fragments.Length + _fragments[ index ] );
	}

	private bool isInOrder() {
		for( int i = 0; i < _fragments.Length; i++ ) {
			if( _fragments[ i ] != i ) {
				return false;
			}
		}
		return true;
	}
}
