/*
 * Init walks the connected pipes into a list of tile positions and starts the run. Update then
 * moves the ball one segment per SECONDS_PER_TILE and calls EndGame(null) on the game after the
 * last point.
 */
using UnityEngine;
using System.Collections.Generic;

// Runs the electron along the lit pipe path, from the bottom right tile to the top left one, then ends the round.
public class BallAnimation : MonoBehaviour {

	private const float SECONDS_PER_TILE = 0.25f;

	private List< Vector3 > _path = new List< Vector3 >();
	private ComputingMinigame _game;
	private int _target;
	private float _progress;
	private bool _running;

	public void Init( PipeBoard board, ComputingMinigame game ) {
		_game = game;
		_path.Clear();

		PipeTile pipe = board.lastItem;
		string entry = PipeSides.S;
		while( pipe != null ) {
			_path.Add( pipe.transform.position );
			if( pipe == board.getPipeAt( 0, 0 ) ) {
				break;
			}
			string exit = entry;
			// The exit is the first connected side other than the entry. The walk stops at tile
			// (0,0) or when getNextPipe returns null.
			foreach( string side in pipe.getConnectedSides() ) {
				if( side != entry ) {
					exit = side;
					break;
				}
			}
			pipe = board.getNextPipe( pipe, exit );
			entry = PipeSides.getOpposite( exit );
		}

		transform.position = _path[ 0 ];
		_target = 1;
		_progress = 0.0f;
		_running = true;
		gameObject.SetActive( true );
	}

	public void Reset() {
		_running = false;
		_game = null;
		gameObject.SetActive( false );
	}

	void Update() {
		if( !_running ) {
			return;
		}

		if( _target >= _path.Count ) {
			_running = false;
			_game.EndGame( null );
			return;
		}

		// At 0.25 s per tile, a five-tile path takes one second.
		_progress += Time.deltaTime / SECONDS_PER_TILE;
		transform.position = Vector3.Lerp( _path[ _target - 1 ], _path[ _target ], Mathf.Min( _progress, 1.0f ) );
		if( _progress >= 1.0f ) {
			_progress = 0.0f;
			_target++;
		}
	}
}
