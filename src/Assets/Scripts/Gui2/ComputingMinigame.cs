/*
 * Runs a timed pipe-connection minigame. Start creates the timer, loads the solution XML and sets
 * the grid size from difficulty; each PlayNowButtonPressed then builds a fresh PipeBoard from a
 * random solution of that size. A tap rotates a pipe through its own delegate, and onPipeClick,
 * added after it, re-traces the lit path from the bottom-right tile's south side and plays a sound
 * when the lit count grows. When the trace reaches the top-left tile while it is open on N,
 * WinCondition holds and the electron animation starts. EndGame, which the timer calls, resets
 * play state and destroys the board, as do the skip button and Dispose.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ComputingMinigame : MinigamePanel {

	public int difficulty = 2;
	public UIButton playNowButton;

	protected UIProgressBar progressBar;

	private Timer timer;

	private bool nowPlaying;
	private SolutionManager _solutions;
	private PipeBoard _board;

	private int width = 6;
	private int height = 6;

	public BallAnimation _electron;

	private Dictionary< string, string > prefabNames = new Dictionary< string, string> ()
	{
		{ PipeTypes.I, "pipeStraight" },
		{ PipeTypes.L, "pipeElbow"}
	};

	/// <summary>
	/// Lit count from the previous trace, compared after each tap to decide whether to play the
	/// connection sound.
	/// </summary>
	private int _activeCount;

	public void StartRound() {
		XMLNode solution = _solutions.getSolution( width, height );
		
		_board = createBoard( new Vector2( -174.0f, 65.0f ), width, height,
		                     0.0f, solution  );
		updateActive( _board );
		// Because this is set to 0 after the initial trace, the first tap plays the sound whenever
		// any pipe is lit.
		_activeCount = 0;
	}
	
	public void PlayNowButtonPressed() {
		OnPlayClick();
		StartRound(); 
		nowPlaying = true;
		progressBar.gameObject.SetActive( true );
		progressBar.Value = 1.0f;
		timer.reset();
		timer.start();
		playNowButton.controlIsEnabled = false;
	}
	
	public void NoThanksButtonPressed() {
		OnSkipClick();
		FinishGame(false);
		soundFXManager.stopSound( SoundType.CIRCUIT_ANIMATION );
		disableBoxes();
		removeBoxes();
		UIPanelManager.instance.Dismiss();
	}
	
	protected void FinishGame(bool wongame) {
	}

	/// <summary>
	/// WinCondition is read before removeBoxes, since it needs _board and removeBoxes sets _board
	/// to null.
	/// </summary>
	public override void EndGame( Timer timer ) {
		base.EndGame( timer );
		nowPlaying = false;
		
		progressBar.Value = 0.0f;
		playNowButton.controlIsEnabled = true;

		FinishGame( WinCondition );

		if ( WinCondition ) {
			_electron.Reset();
			soundFXManager.stopSound( SoundType.CIRCUIT_ANIMATION );
		}
		disableBoxes();
		removeBoxes();
	}
	
	public override void Start () {
		base.Start();
		
		progressBar = transform.Find("Timer").GetComponent<UIProgressBar> ();
		progressBar.gameObject.SetActive (false);

		GameObject timerObj = new GameObject("ComputingMinigameTimer");
		timerObj.transform.parent = gameObject.transform;
		timer = (Timer)timerObj.AddComponent(typeof(Timer));
		timer.call = new BraveBexUtils.Action<Timer> (EndGame);
		// Difficulty 2 gives 60 + 20 = 80, and each level adds 20.
		timer.delay = 60 + 20 * (difficulty - 1);

		_solutions = new SolutionManager();
		_solutions.loadSolutions( "xml/minigames/pipesolutions" );

		// The int field is compared with the eMinigameDifficulty values. A difficulty that matches
		// none of them keeps the 6x6 default.
		if( difficulty == eMinigameDifficulty.EASY ) {
			width = height = 6;
		}
		else if( difficulty == eMinigameDifficulty.MEDIUM ) {
			width = height = 7;
		}
		else if( difficulty == eMinigameDifficulty.HARD ) {
			width = height = 8;
		}
	}
	
	void Update () {
		if (nowPlaying) {
			progressBar.Value = 1.0f - timer.getTimeAsPercent();	
		}
	}


	///// BOARD AND PIPE LOGIC
	
	private PipeBoard createBoard( Vector2 upperLeft, int width, int height, 
	                 float padding, XMLNode solution ) {
		
		PipeBoard board = new PipeBoard( width, height );
		
		float xpos = upperLeft.x;
		float ypos = upperLeft.y;
		
		PipeTile pipe = null;
		
		// Row 0 is the top row. Each finished row moves ypos down by the pipe height and resets
		// xpos to upperLeft.x.
		for( int row = 0; row < height; row++ ) {
			for( int column = 0; column < width; column++ ) {
				
				
				XMLNode cellNode = null;
				string type = string.Empty;
				
				// The node whose x and y match this cell decides the prefab through its type
				// attribute. Cells not in the solution get a straight or an elbow pipe with even
				// odds.
				foreach( XMLNode node in solution.children ) {
					int cellX = -1; 
					int cellY = -1;
					
					foreach( KeyValuePair<string, string> entry in node.attributes ) {
						switch( entry.Key ) {
						case "x":
							cellX = Convert.ToInt32( entry.Value );
							break;
						case "y":
							cellY = Convert.ToInt32( entry.Value );
							break;
						case "type":
							type = entry.Value;
							break;
						}
					}
					
					if( column == cellX && row == cellY ) {
						cellNode = node;
						break;
					}
				}
				
				GameObject obj;
				
				if( cellNode != null ) {
					obj = Resources.Load("Gui/Minigames/" + prefabNames[ type ], typeof(GameObject)) as GameObject;
					obj = GameObject.Instantiate( obj, new Vector3( xpos, ypos, 1.0f ),
					                             Quaternion.identity) as GameObject;
					
					
					pipe = obj.GetComponent< PipeTile >();
					pipe.init( column, row, type );
				} else {
					if( UnityEngine.Random.value < 0.5 ) {
						obj = Resources.Load("Gui/Minigames/pipeStraight", typeof(GameObject)) as GameObject;
						obj = GameObject.Instantiate( obj, new Vector3( xpos, ypos, 1.0f ),
						                             Quaternion.identity) as GameObject;
						
						pipe = obj.GetComponent< PipeTile >();
						pipe.init( column, row, PipeTypes.I );
					}
					else {
						obj = Resources.Load("Gui/Minigames/pipeElbow", typeof(GameObject)) as GameObject;
						obj = GameObject.Instantiate( obj, new Vector3( xpos, ypos, 1.0f ),
						                             Quaternion.identity) as GameObject;
						
						pipe = obj.GetComponent< PipeTile >();
						pipe.init( column, row, PipeTypes.L );
					}
					
				}
				
				if( obj != null ) {
					obj.transform.parent = transform;
				}

				// Tiles are scaled by grid size so the board spans about the same width: 6 × 1.22
				// ≈ 7.3 tiles, 8 × 0.9 = 7.2, and a 7-wide grid keeps the prefab size.
				if( width == 6 ) {
					pipe.width *= 1.22f;
					pipe.height *= 1.22f;
				} else if( width == 7 ) {
						
				}
				else if( width == 8 ) {
					pipe.width *= .9f;
					pipe.height *= .9f;
				}
				pipe.AddInputDelegate(new EZInputDelegate(onPipeClick));
				board.board.Add( pipe );
				// The step uses the scaled width, so the scaling has to come before it.
				xpos += pipe.width + padding;
			}
			xpos = upperLeft.x;
			ypos -= pipe.height + padding;
		}
		
		// The bottom-right tile starts the path, so its random rotation is replaced with a fixed
		// one. A straight pipe at 90 degrees opens N and S, and an elbow at 0 degrees opens S and
		// W.
		PipeTile last = board.lastItem;

		if( last.type == PipeTypes.I ) {
			last.transform.eulerAngles = new Vector3( 0.0f, 0.0f, 90.0f );
		}
		else if( last.type == PipeTypes.L ) {
			last.transform.eulerAngles = Vector3.zero;
		}

		return board;
	}

	private void onPipeClick( ref POINTER_INFO ptr ) {
		if ( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ) {
			updateActive( _board );
			int curActive = _board.getActiveCount();
			if( curActive > _activeCount ) {
				soundFXManager.PlaySound( SoundType.CIRCUIT_CONNECTION );
			}
			_activeCount = curActive;
		}
	}

	/// <summary>
	/// Walks the lit path. The start tile must be open on S, and from then becomes its other open
	/// side. Each step moves to the neighbour on side from, requires that neighbour to be open on
	/// the opposite side, lights it, and leaves through its other open side. The walk stops at the
	/// grid edge or at a side that doesn't match.
	/// </summary>
	private void updateActive( PipeBoard board ) {
		board.deactivateAll();
		
		PipeTile pipe = board.lastItem;
		List< string > conSides = pipe.getConnectedSides();

		const string startSide = PipeSides.S;

		if (conSides.IndexOf(startSide) == -1) {
			return;
		}
		pipe.activate();
		
		string from = startSide;
		
		foreach( string to in conSides ) {
			if( to != from ) {
				from = to;
				break;
			}
		}

		while(true) {

			// This is checked on each pass before stepping. It fires when the current tile is the
			// top-left one and that tile is lit and open on N.
			if (_board.getPipeAt(0, 0) == pipe && WinCondition) {
				disableBoxes();
				_electron.Init(_board, this);
				soundFXManager.PlaySound(SoundType.CIRCUIT_ANIMATION, true);
			}

			PipeTile next = board.getNextPipe( pipe, from );
			
			if( next == null ) {
				break;
			}
			
			string loc = PipeSides.getOpposite( from );
			conSides = next.getConnectedSides();
			
			if( conSides.IndexOf( loc ) == -1 ) {
				break;
			}
			next.activate();
			
			foreach( string to in conSides ) {
				if( to != loc ) {
					from = to;
					break;
				}
			}
			
			pipe = next;
		}
	}

	/// <summary>
	/// Reads the tile at (0,0) of _board, so it works only while a board exists, between StartRound
	/// and removeBoxes.
	/// </summary>
	protected override bool WinCondition {
		get {
			return ( _board.getPipeAt( 0, 0 ).Active &&
			        ( _board.getPipeAt( 0, 0 ).getConnectedSides().IndexOf( PipeSides.N ) != -1 ) );
		}
	}

	/// <summary>
	/// Detaches both tap handlers from every tile, which stops rotation and tracing. removeBoxes
	/// destroys the objects afterwards.
	/// </summary>
	private void disableBoxes() {
		if (_board != null) {
			foreach (PipeTile pipe in _board.board) {
				pipe.RemoveInputDelegate( new EZInputDelegate( onPipeClick ) );
				pipe.RemoveInputDelegate( new EZInputDelegate( pipe.onClick ) );
				pipe.Dispose();
			}
		}
	}
	
	/// <summary>
	/// Destroys the tile objects, empties the board's list and drops the board, so a later call to
	/// either helper does nothing.
	/// </summary>
	private void removeBoxes() {
		if (_board != null) {
			foreach (PipeTile pipe in _board.board) {
				MonoBehaviour.Destroy(pipe.gameObject);
			}
			_board.Dispose();
			_board = null;
		}
	}

	public override void Dispose() {
		soundFXManager.stopSound( SoundType.CIRCUIT_ANIMATION );
		disableBoxes();
		removeBoxes();
		base.Dispose();
	}
}
