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

	private Dictionary< string, string > keyMap = new Dictionary< string, string> ()
	{
		{ "I", "pipeStraight" },
		{ "L", "pipeElbow"}
	};

	private int _activeCount;

	public void StartRound() {
		XMLNode solution = _solutions.getSolution( width, height );
		
		_board = createBoard( new Vector2( -174.0f, 65.0f ), width, height,
		                     0.0f, solution  );
		updateActive( _board );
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
		soundFXManager.stopSound( "circuit_Animation" );
		disableBoxes();
		removeBoxes();
		UIPanelManager.instance.Dismiss();
	}
	
	protected void FinishGame(bool wongame) {
	}

	public override void EndGame( Timer timer ) {
		base.EndGame( timer );
		nowPlaying = false;
		
		progressBar.Value = 0.0f;
		playNowButton.controlIsEnabled = true;

		FinishGame( WinCondition );

		if ( WinCondition ) {
			_electron.Reset();
			soundFXManager.stopSound( "circuit_Animation" );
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
		timer.delay = 60 + 20 * (difficulty - 1);

		_solutions = new SolutionManager();
		_solutions.loadSolutions( "xml/minigames/pipesolutions" );

		if( difficulty == 1 ) {
			width = height = 6;
		}
		else if( difficulty == 2 ) {
			width = height = 7;
		}
		else if( difficulty == 3 ) {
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
		
		for( int x = 0; x < width; x++ ) {
			for( int y = 0; y < height; y++ ) {
				
				
				XMLNode tmpNode = null;
				string type = string.Empty;
				
				foreach( XMLNode node in solution.children ) {
					int tmpx = -1; 
					int tmpy = -1;
					
					foreach( KeyValuePair<string, string> entry in node.attributes ) {
						switch( entry.Key ) {
						case "x":
							tmpx = Convert.ToInt32( entry.Value );
							break;
						case "y":
							tmpy = Convert.ToInt32( entry.Value );
							break;
						case "type":
							type = entry.Value;
							break;
						}
					}
					
					if( y == tmpx && x == tmpy ) {
						tmpNode = node;
						break;
					}
				}
				
				GameObject obj;
				
				if( tmpNode != null ) {
					obj = Resources.Load("Gui/Minigames/" + keyMap[ type ], typeof(GameObject)) as GameObject;
					obj = GameObject.Instantiate( obj, new Vector3( xpos, ypos, 1.0f ),
					                             Quaternion.identity) as GameObject;
					
					
					pipe = obj.GetComponent< PipeTile >();
					pipe.init( y, x, type );
				} else {
					float random = UnityEngine.Random.value;

					if( random < 0.5 ) {
						obj = Resources.Load("Gui/Minigames/pipeStraight", typeof(GameObject)) as GameObject;
						obj = GameObject.Instantiate( obj, new Vector3( xpos, ypos, 1.0f ),
						                             Quaternion.identity) as GameObject;
						
						pipe = obj.GetComponent< PipeTile >();
						pipe.init( y, x, "I" );
					}
					else {
						obj = Resources.Load("Gui/Minigames/pipeElbow", typeof(GameObject)) as GameObject;
						obj = GameObject.Instantiate( obj, new Vector3( xpos, ypos, 1.0f ),
						                             Quaternion.identity) as GameObject;
						
						pipe = obj.GetComponent< PipeTile >();
						pipe.init( y, x, "L" );
					}
					
				}
				
				if( obj != null ) {
					obj.transform.parent = transform;
				}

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
				xpos += pipe.width + padding;
			}
			xpos = upperLeft.x;
			ypos -= pipe.height + padding;
		}
		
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
				soundFXManager.PlaySound( "circuit_Connection" );
			}
			_activeCount = curActive;
		}
	}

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

			if (_board.getPipeAt(0, 0) == pipe && WinCondition) {
				disableBoxes();
				_electron.Init(_board, this);
				soundFXManager.PlaySound("circuit_Animation", true);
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

	protected override bool WinCondition {
		get {
			return ( _board.getPipeAt( 0, 0 ).Active &&
			        ( _board.getPipeAt( 0, 0 ).getConnectedSides().IndexOf( PipeSides.N ) != -1 ) );
		}
	}

	private void disableBoxes() {
		if (_board != null) {
			foreach (PipeTile pipe in _board.board) {
				pipe.RemoveInputDelegate( new EZInputDelegate( onPipeClick ) );
				pipe.RemoveInputDelegate( new EZInputDelegate( pipe.onClick ) );
				pipe.Dispose();
			}
		}
	}
	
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
		soundFXManager.stopSound( "circuit_Animation" );
		disableBoxes();
		removeBoxes();
		base.Dispose();
	}
}
