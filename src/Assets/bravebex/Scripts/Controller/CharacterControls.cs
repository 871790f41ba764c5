/*
 * Drives one household character in a Unity scene. It turns mouse rays into either a walk through
 * the navigation agent or a click on a household item, then runs that item's action as an
 * animation, outfit, sound and timed progress bar. Clicks flow from MoveTo to
 * actionItemClickHandler, which fills in an ActionData's duration, callback and flags, then to
 * takeAction, which plays the animation, snaps the character to the item and starts actionTimer.
 * When the timer fires, actionCompleteHandler runs the callback (handleActionComplete,
 * doneWorking, doneCooking or doneEating) and returns the character to idle. The state these
 * methods share is _currentAction, performingAction, moving and metalDetecting, and the current
 * action's allowOtherActions flag decides whether a new action may start. Awake must run before
 * init, and LateUpdate separately eases the camera pivot's yaw toward yawRotationTarget.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleAI.Navigation;

/// <summary>
/// Besides click handling, the component owns the camera pivot's yaw, the metal-detector mode
/// toggle and the per-character action timer. Most game data (household supplies, quests, UI
/// panels) is reached through singletons and scene lookups by object name, so the named scene
/// objects must exist when those paths run.
/// </summary>
public class CharacterControls : MonoBehaviour {

	/// <summary>
	/// The minimum distance the user must straight-line to the target before any action is taken on a mouse click
	/// </summary>
	[SerializeField]
	protected float minimumDistanceToMove = 1.0f;

	//Animations
	protected const string WALK = "walk";
	/// <summary>
	/// STAND and IDLE name the same clip. init sets that clip's speed to 0, so playing either one
	/// holds a frozen idle pose rather than animating.
	/// </summary>
	protected const string STAND = "idle";
	protected const string WORK = "work";
	protected const string SIT = "sit";
	protected const string RAKE = "rake";
	protected const string DANCE = "dance";
	/// <summary>
	/// WATCH_TV reuses the sitting clip, so watchTV looks like sit; only the character state and
	/// the sound differ.
	/// </summary>
	protected const string WATCH_TV = "sit";
	protected const string SWEEP = "sweep";
	protected const string GARDEN = "gardening";
	protected const string TALK = "talk";
	protected const string SWIM = "swim";
	protected const string EXERCISE = "exercise";
	protected const string EAT = "eat";
	protected const string SLEEP = "sleep";
	protected const string IDLE = "idle";
	protected const string PLAY_IN_SAND = "play";
	protected const string PLAY_TRAMPOLINE = "jump";
	protected const string SHOWER = "shower";
	protected const string METAL_DETECTOR_WALK = "detect";
	/// <summary>
	/// The metal-detector clips may be missing from a rig, so init only touches
	/// METAL_DETECTOR_STAND after checking that the clip exists.
	/// </summary>
	protected const string METAL_DETECTOR_STAND = "detectidle";

	[SerializeField]
	protected GameObject cameraObject;
	[SerializeField]
	protected Transform cameraPivot;
	[SerializeField]
	protected Camera cam2;

	public ZoomCamera zoomCamera;
	public Camera cam;

	private Transform thisTransform;
	public Animation thisAnimation;
	/// <summary>
	/// Ground point from the last accepted click. MoveTo passes it to the navigation agent and
	/// raises the marker above it.
	/// </summary>
	private Vector3 targetLocation;
	/// <summary>
	/// True from the moment a walk is requested until arrival, failure or cancellation.
	/// OnPathRequestSucceeded only starts the walk clip while this is still set, and StopMoving
	/// does nothing when it is false.
	/// </summary>
	private bool moving = false;
	/// <summary>
	/// Yaw in degrees that LateUpdate eases the camera pivot toward. CameraRotate moves it in steps
	/// and SetYawRotationImediate sets it directly.
	/// </summary>
	public float yawRotationTarget;
	/// <summary>
	/// Running velocity for SmoothDampAngle. CameraRotate seeds it at 0.5 so that it passes
	/// LateUpdate's 0.1 threshold and easing begins; LateUpdate zeroes it once it decays to 0.1 or
	/// below.
	/// </summary>
	private float yawRotationVelocity;
	/// <summary>
	/// Optional Y-axis limit found on the camera pivot in Awake. When present, CameraRotate clamps
	/// the yaw target to it instead of wrapping it.
	/// </summary>
	private RotationConstraint yawRotationContraint;

	private NavigationAgentComponent navigation;
	public PathAgentComponent path;
	public AFCharacter charSource;

	public UIPanelManager panelManager;
	public UIProgressBar progressBar;
	public FloatingTextController floatingTextController;
	private MeshRenderer rakeMesh;
	private MeshRenderer broomMesh;

    private MeshRenderer metalDetectorMesh;
	/// <summary>
	/// Single timer that measures every timed action. takeAction sets its delay per action, and its
	/// expiry calls actionCompleteHandler.
	/// </summary>
	public Timer actionTimer;
	/// <summary>
	/// Set while a timed, progress-bar action runs. It blocks ground clicks in MoveTo and jumps in
	/// MakeJump, and Update drives the progress bar from it.
	/// </summary>
	public bool performingAction = false;
	/// <summary>
	/// Gates only the facing-direction step of Update; the progress bar and treasure checks run
	/// regardless.
	/// </summary>
	public bool isActive = false;
	public Character character;
	private GlobalDataModel globalDataModel;
	public EZGUIController ezguiController;
	public SoundFXManager soundFXManager;
	/// <summary>
	/// Key of the sound started by the last action, kept so that HandleActionStop and
	/// actionCompleteHandler can stop it.
	/// </summary>
	private string _currentSound = string.Empty;
	/// <summary>
	/// Grid that coins, lemons, ice cream and flowers are removed from before their objects are
	/// destroyed.
	/// </summary>
	private Grid m_grid;
	/// <summary>
	/// The action now holding the character, or null. A non-null value whose allowOtherActions is
	/// false makes takeAction ignore every new request, including idling, until something clears
	/// it.
	/// </summary>
	private ActionData _currentAction;
    private bool _metalDetecting = false;
    /// <summary>
    /// The clicked world object that started the treasure hunt. The metalDetecting setter hides it
    /// while the character carries the detector and shows it again afterwards.
    /// </summary>
    protected GameObject metalDetectorObj = null;



	#region Events
	/// <summary>
	/// PlaceMarker and RemoveMarker show and hide the destination marker. RotatingCamera fires on
	/// each frame the camera pivot is easing, and LateUpdate drops all of its listeners once easing
	/// stops, so listeners only hear about the current rotation.
	/// </summary>
	public event UpdatedPositionEventHandler PlaceMarker;
	public event BraveBexUtils.Action RemoveMarker;
	public event CleanupDirtPileEventHandler CleanUpDirtPile;
	public event BraveBexUtils.Action RotatingCamera;
	#endregion

    /// <summary>
    /// Toggling the mode swaps which detector is visible. When turned on, the world object is
    /// hidden, the held mesh is shown and the first accessory's skinned renderer is hidden. When
    /// turned off, the world object returns, the profile outfit is restored and the accessory is
    /// shown again.
    /// </summary>
    public bool metalDetecting
    {
        get
        {
            return _metalDetecting;
        }
        set
        {
            _metalDetecting = value;

            // The visual swap runs only after START_TREASURE_HUNT has stored metalDetectorObj.
            // Before that, setting the flag changes only which clips idle and walking choose.
            if( metalDetectorObj != null )
            {
                if( value == true )
                {
                    metalDetectorObj.SetActive( false );

                    if( metalDetectorMesh != null )
                    {
                        metalDetectorMesh.enabled = true;
                    }

                    if( character.accessory[0] != null )
                    {
                        character.accessory[0].GetComponent<SkinnedMeshRenderer>().enabled = false;
                    }
                }
                else
                {
                    metalDetectorObj.SetActive( true );
                    // Restoring the outfit from the profile undoes the explore outfit that
                    // START_TREASURE_HUNT put on.
                    character.SetOutfit( ProfileUtil.getDescriptionString( "outfit", character.Profile.Outfit, character.Profile.Sex, character.CharacterType == CharacterTypes.Kid ) );

                    if( metalDetectorMesh != null )
                    {
                        metalDetectorMesh.enabled = false;
                    }

                    if( character.accessory[0] != null )
                    {
                        character.accessory[0].GetComponent<SkinnedMeshRenderer>().enabled = true;
                    }
                }
            }
        }
    }

    public Transform CameraPivot
    {
        get
        {
            return this.cameraPivot;
        }
    }

	/// <summary>
	/// Binds the character's Animation and caches scene services and tool meshes. It searches
	/// children through thisTransform, so it must run after Awake. A null animation is reported
	/// with the character's name when that is known, and the method then carries on with it.
	/// </summary>
	public void init(Animation anAnimation)
	{
		if (anAnimation == null)
		{
			string errorOutput = "CharacterControls.init got a null Animation parameter.  More info after this line:";
			if (character != null)
				errorOutput +=
					"\n  Character's name is: " + character.Profile.Name;
            else
				errorOutput += "\n character was also null, probably not set yet.";

			Debug.LogError(errorOutput);
		}

		thisAnimation = anAnimation;

		// All clips play at half speed by default; the idle clip is then frozen at speed 0.
		foreach (AnimationState state in thisAnimation) {
			state.speed = 0.5F;
		}

		thisAnimation[STAND].speed = 0;
        // AnimationState converts to bool, so this only runs when the rig has the detector idle
        // clip.
        if ( thisAnimation[ METAL_DETECTOR_STAND ] )
        {
            thisAnimation[ METAL_DETECTOR_STAND ].speed = 0;
        }


		// The second camera is looked up by the name Camera2 if it is not assigned, and it stays
		// enabled only when it is the main camera. Update later orients the progress bar to cam2
		// when it is enabled, and otherwise to the current character's camera.
		if (cam2 == null){
			GameObject camera2Object = GameObject.Find("Camera2");
			if (camera2Object != null){
				cam2 = camera2Object.GetComponent<Camera>();
			}
		}

		if (cam2 != null){
			if (cam2 != Camera.main)
				cam2.enabled = false;
		}else{
			Debug.LogError("Camera2 Not Found");
		}



		// These lookups repeat the ones in Start, so the references are filled whichever of the
		// two runs first.
		if (globalDataModel == null) {
			globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel> ();
		}

		if ( ezguiController == null ) {
			ezguiController = GameObject.Find ( "EZGUIController" ).GetComponent<EZGUIController>();
		}

		if ( soundFXManager == null ) {
			soundFXManager = GameObject.Find ( "SoundFXManager" ).GetComponent<SoundFXManager> ();
		}

		// Unlike the guarded lookups above, the grid is fetched again on every init.
		m_grid = GameObject.Find ( "House Architecture" ).GetComponent<Grid>();

		// Tool meshes are found by fixed child paths under the rig. rake() and sweep() switch them
		// on, and completion or HandleActionStop switches them off.
		Transform rakeTransform = thisTransform.Find("All_Animations_Test/handle");
		if( rakeTransform != null ) {
			rakeMesh = rakeTransform.GetComponent<MeshRenderer>();
		}

		Transform broomTransform = thisTransform.Find("All_Animations_Test/Broom");
		if( broomTransform != null ) {
			broomMesh = broomTransform.GetComponent<MeshRenderer>();
		}

        // The detector mesh has two possible child names and the first one found is used. If
        // neither exists, the mesh stays null and the setter skips it.
        Transform metalDetectorTransform = thisTransform.Find("All_Animations_Test/metal_detector");
        if( metalDetectorTransform == null )
        {
            metalDetectorTransform = thisTransform.Find( "All_Animations_Test/metalDetector" );
        }
        if( metalDetectorTransform != null )
        {
            metalDetectorMesh = metalDetectorTransform.GetComponent<MeshRenderer>();
        }

		// Starts the camera at a yaw of 315 degrees with the target set to match, so LateUpdate
		// has nothing to ease toward.
		SetYawRotationImediate(315f);

	}

	/// <summary>
	/// Caches the transform and UI helpers, builds the action timer, binds the camera and places
	/// the character at PlayerSpawn. The progress bar and floating text must be children named
	/// ProgressBar and FloatingTextController, and the progress bar starts hidden.
	/// </summary>
	private void Awake() {
		thisTransform = transform;
		panelManager = GameObject.Find( "PanelManager" ).GetComponent<UIPanelManager>();
		progressBar = thisTransform.Find("ProgressBar").GetComponent<UIProgressBar>();
		progressBar.gameObject.SetActive(false);
		floatingTextController = thisTransform.Find("FloatingTextController").GetComponent<FloatingTextController>();

		//Setup Timer
		GameObject timerObject = new GameObject("Character-ActionCompleteTimer");
		// The timer lives on a child object of the character, and its callback is the single entry
		// point for completing a timed action.
		timerObject.transform.parent = thisTransform;
		actionTimer = timerObject.AddComponent(typeof(Timer)) as Timer;
		actionTimer.call = actionCompleteHandler;

		//Setup camera
		Component tpsCamera = cameraObject.GetComponent(typeof(ZoomCamera));
		if(tpsCamera != null)
			zoomCamera = tpsCamera as ZoomCamera;
		else {
			Debug.LogWarning(
			    "ZoomCamera component not found on " + gameObject.name
			);
		}
		// cam always comes from cameraObject, even when the ZoomCamera lookup above failed.
		cam = cameraObject.camera;

		GameObject playerSpawn = GameObject.Find("PlayerSpawn");
		if(playerSpawn){
			thisTransform.position = playerSpawn.transform.position;
		}

		if(cameraPivot){
			// If the pivot carries several RotationConstraint components, the last Y-axis one
			// found wins.
			Component[] components = cameraPivot.gameObject.GetComponents(typeof(RotationConstraint));
			if(components != null){
				foreach(Component comp in components){
					RotationConstraint rotComp = comp as RotationConstraint;
					if(rotComp != null && rotComp.Axis==RotationConstraint.ConstraintAxis.Y){
						yawRotationContraint = rotComp;
					}
				}
			}

		}

		// Navigation, path and AFCharacter components are optional. MoveTo skips walking when
		// there is no navigation, and most of the open-cell snapping steps check charSource first.
		navigation 	= thisTransform.GetComponent(typeof (NavigationAgentComponent)) as NavigationAgentComponent;
		path = thisTransform.GetComponent(typeof (PathAgentComponent)) as PathAgentComponent;
		charSource = thisTransform.GetComponent ( typeof( AFCharacter ) ) as AFCharacter;
	}

	/// <summary>
	/// Fallback lookups for the case where init has not run before the first frame.
	/// </summary>
	private void Start() {
		if (globalDataModel == null) {
			globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel> ();
		}

		if ( ezguiController == null ) {
			ezguiController = GameObject.Find ( "EZGUIController" ).GetComponent<EZGUIController>();
		}
	}

	/// <summary>
	/// Disabling the component stops Update and LateUpdate, which freezes camera easing and the
	/// progress bar.
	/// </summary>
	private void OnEndGame() {
		this.enabled = false;
	}

	/// <summary>
	/// Turns the character to face its horizontal velocity. At 0.1 units per second or less the
	/// facing is kept, so a nearly still character keeps its last direction.
	/// </summary>
	private void FaceMovementDirection(){
		Vector3 velocity = rigidbody.velocity;
		velocity.y = 0;

		if(velocity.magnitude > 0.1)
			thisTransform.forward = velocity.normalized;
	}


	/// <summary>
	/// Adds angle to the yaw target and lets LateUpdate ease toward it; an angle of exactly 360 is
	/// ignored. With a Y constraint the target is clamped to its Min and Max. Without one it wraps
	/// into 0–360: 350 plus 20 gives 370, which becomes -(360 - 370) = 10, and 10 minus 30 gives
	/// -20, which becomes 340.
	/// </summary>
	public void CameraRotate( float angle ){
		if(angle != 360f){
			yawRotationTarget += angle;
			if(yawRotationContraint != null){
				if(yawRotationTarget < yawRotationContraint.Min)
					yawRotationTarget = yawRotationContraint.Min;
				else if(yawRotationTarget > yawRotationContraint.Max)
					yawRotationTarget = yawRotationContraint.Max;
			}else{
				if(yawRotationTarget<0f)
					yawRotationTarget = 360f+yawRotationTarget;
				else if(yawRotationTarget>=360f)
					yawRotationTarget = -(360f-yawRotationTarget);
			}
			// Seeding the velocity above LateUpdate's 0.1 threshold is what starts the easing.
			yawRotationVelocity = 0.5F;
		}
	}

	/// <summary>
	/// Handles a click ray. A hit on a clickable household item runs that item's action, shows a
	/// disaster or opens driving. Any other hit, when at home and with no timed action running,
	/// walks the character there. Rays whose pointer is over the UI are ignored.
	/// </summary>
	public void MoveTo ( Ray ray ) {
		RaycastHit hit;

		if ( Physics.Raycast( ray, out hit ) && !UIManager.instance.DidAnyPointerHitUI() ) {
			// distance is measured here but only the ground-walk branch uses it.
			float distance = ( ( this.transform.position - hit.point ) ).magnitude;
			string itemName = BraveBexUtils.GetHitItemsName ( hit.transform );

			// Items are looked up in XMLData by the name BraveBexUtils derives from the hit
			// transform. Only entries with clickEnabled take this branch; every other hit falls
			// through to walking.
			if( XMLData.houseHoldItems.ContainsKey( itemName ) && XMLData.houseHoldItems[ itemName ].clickEnabled ) {
				//if we are moving, stop!
				StopMoving();

				// Only REPAIR and WATCH_TV items are checked for disasters and driving, and only
				// at home. For all other items both flags stay false.
				bool disaster = false;
				bool canDrive = false;
				if( XMLData.houseHoldItems[ itemName ].clickAction == eActionType.REPAIR || XMLData.houseHoldItems[ itemName ].clickAction == eActionType.WATCH_TV ) {

					//Check to see if they clicked on a disaster.  Disasters won't allow for any other clickable actions.
					if( globalDataModel.AtHome ) {
						// The item's disaster field holds colon-separated disaster names. Every
						// one the household currently has opens its dialog, and any match blocks
						// the item's normal action.
						string[] disasterKeys = XMLData.houseHoldItems[ itemName ].disaster.Split( ':' );
						foreach( string s in disasterKeys ) {
							DisasterType type = DisasterType.getTypeByName( s );
							if( globalDataModel.houseHold.hasDisaster( type ) ) {
								disaster = true;
								globalDataModel.disasterManager.displayDisasterDialog( type );
							}
						}

                        // Driving needs both a driveable item and the feature flag.
                        canDrive = DrivingGameLauncher.IsDriveable( XMLData.houseHoldItems[ itemName ] ) && Settings.DRIVING_FEATURE_ENABLED;
					}
				}

				// With no disaster, driveable items open the driving game. Other items run their
				// click action only when the object is unoccupied or the item allows several
				// users; otherwise the click is dropped.
				if (disaster == false) {
					if( canDrive == true )
					{
						DrivingGameLauncher.instance.HandleVehicleClickAction( XMLData.houseHoldItems[ itemName ].key, XMLData.houseHoldItems[ itemName ].uid );
					}
					else
					{
						//We are not dealing with a disaster, handle other clickable items here.         
						if( ezguiController.IsObjectOccupied( hit.transform.gameObject ) == null || XMLData.houseHoldItems[ itemName ].allowMultiple ) {
							//This object is not occupied.  Let's move our character there.
							actionItemClickHandler( new ActionData( XMLData.houseHoldItems[ itemName ].clickAction, hit.transform.gameObject ) );

						}
					}
				}

				//we are done here, we need to not do anything else
				moving = false;
			} else if (globalDataModel.AtHome && performingAction == false) {

                // Clicks within minimumDistanceToMove (1 unit by default) do nothing, so a click
                // at the character's feet does not restart walking.
                if (distance <= minimumDistanceToMove)
                {
                    return;
                }
                this.targetLocation = hit.point;

                if ( navigation != null ) {
					// A character that is not in the frozen idle clip and not already walking is
					// mid-action. Adults stop dancing, a lemonade stand closes, and the character
					// steps off the item to the nearest open cell and idles before the walk
					// starts.
					if ( thisAnimation.IsPlaying( STAND ) == false && moving == false ) {
						Debug.Log ( "not idling" );
						if ( this.charSource ) {
							Debug.Log ( "calling move" );
							if(character.CharacterType != CharacterTypes.Kid){
								soundFXManager.StopDance(character.CharacterType == (int)GlobalConstants.CharacterType.Player);
							}
							if( character.State == eCharacterState.sellingLemonade )
							{
								GameObject.Find("HouseGame").GetComponent<HouseGame>().stopLemonadeStand();
							}
							charSource.MoveToClosestOpenCell ( );
							idle ( );
						}
					}

					// moving is set before the request so that OnPathRequestSucceeded can start
					// the walk clip.
					moving = true;
					navigation.MoveToPosition ( targetLocation, 0.5f );
					// The marker is placed at a fixed height of 3, above the target's x and z.
					PlaceMarker ( new Vector3(targetLocation.x, 3, targetLocation.z) );
				}
			}

		}
	}

	/// <summary>
	/// Cancels a walk in progress: clears moving, cancels the navigation request, idles and hides
	/// the marker. When the character is not moving the call has no effect, so MoveTo can call it
	/// on every item click.
	/// </summary>
	public void StopMoving () {
		if ( moving == true ) {
			moving = false;
			if ( navigation ) {
				navigation.CancelActiveRequest ();
			}
			idle();
			RemoveMarker ();
		}
	}

	private void CharacterControl () {
		FaceMovementDirection();
	}
	//Event handler for AI system

	public void OnPathRequestSucceeded( SimpleAI.Navigation.IPathRequestQuery request ) {
		// The walk clip starts only once a path is found, and only if the walk was not cancelled
		// in the meantime. In detector mode the detector walk clip is used instead.
		if ( moving ) {
            if( metalDetecting )
            {
                thisAnimation.Play( METAL_DETECTOR_WALK );
            }
            else
            {
			    thisAnimation.Play ( WALK );
            }
		}
	}

	/// <summary>
	/// A failed path leaves the current animation as it is, unlike OnNavigationRequestFailed, which
	/// also idles.
	/// </summary>
	public void OnPathRequestFailed() {
		moving = false;
		RemoveMarker ();
		Debug.Log ( "Path Request Failed" );
	}

	// Navigation Agent Callback
	private void OnNavigationRequestSucceeded () {
		// Arrival ends the walk the same way a cancel does.
		StopMoving ();
	}

	/// <summary>
	/// This handler checks thisAnimation and RemoveMarker before using them, and logs instead when
	/// either is missing.
	/// </summary>
	private void OnNavigationRequestFailed() {
		moving = false;
		if(thisAnimation == null)
			Debug.Log("thisAnimation was null inside OnNavigationRequestFailed.   WEIRD.");
		else
			idle();
		if (RemoveMarker == null)
			Debug.Log("RemoveMarker event was null inside OnNavigationRequestFailed.   WEIRD.");
		else
			RemoveMarker();
		Debug.Log ( "Navigation Request Failed" );
	}

	/// <summary>
	/// Places the character instantly at pos, flattened to y = 0, after cancelling any walk and
	/// idling; it is refused while a timed action runs. The character turns toward the jump. A
	/// target within 0.001 units leaves position and facing unchanged, and the open-cell snap
	/// follows either way.
	/// </summary>
	public void MakeJump( Vector3 pos ) {
		//We will only allow movement when the current action has come to completion
		if ( performingAction ) {
			return;
		}

		Vector3 groundPos = pos;
		groundPos.y = 0;
		if ( moving ) {
			moving = false;
			if ( navigation ) {
				navigation.CancelActiveRequest();
			}
			RemoveMarker();
		}
		idle();
		Vector3 toTarget = groundPos-thisTransform.position;
		if(toTarget.magnitude > 0.001f){
			thisTransform.forward = toTarget.normalized;
			thisTransform.position = groundPos;
		}
		charSource.MoveToClosestOpenCell();
	}

	/// <summary>
	/// Ends a timed action normally: resets the bar and timer and snaps to an open cell. If the
	/// work clip is still playing, it credits a shift at the position's rate and announces a
	/// promotion when completeWork reports one.
	/// </summary>
	public void HandleActionDone () {
		performingAction = false;
		progressBar.gameObject.SetActive ( false );
		progressBar.Value = 0;
		actionTimer.stop ();
		actionTimer.reset ();

		//move us to our open cell if not in bed
		if ( charSource ) {
			charSource.MoveToClosestOpenCell ();
		}
		//Check to make sure if we were working that we drew enough money to receive a promotion.  If yes show a popup with our wonderful news
		if ( thisAnimation.IsPlaying ( WORK ) && character.completeWork ( character.Position.rate ) ) {
			EZGUIController.AddPopup(
			    "Promotion Received!",
			    "Congratulations!\nYou have been promoted to " +
				character.Position.name +
				"!\nYour new Salary is " + character.Position.rate +
				" Coins\nYou will be eligible for another promotion in " +
				character.Position.promotionRequirement + " more shifts!"
			);
		}

		idle ();
	}

	/// <summary>
	/// Cancels a timed action early. It does the same reset as HandleActionDone, and also closes a
	/// lemonade stand, stops the action's sound, hides tool meshes, restores the profile outfit and
	/// clears _currentAction so takeAction accepts new actions. No callback or reward runs.
	/// </summary>
	public void HandleActionStop () {
		performingAction = false;
		progressBar.gameObject.SetActive ( false );
		progressBar.Value = 0;
		actionTimer.stop ();
		actionTimer.reset ();

		//move us to our open cell if not in bed
		if ( charSource ) {
			charSource.MoveToClosestOpenCell ();
		}

		//Make sure we stop lemonade if we're selling it
		if ( character.State == eCharacterState.sellingLemonade ) {
			GameObject.Find("HouseGame").GetComponent<HouseGame>().stopLemonadeStand();
		}
		idle ();
		soundFXManager.stopSound( _currentSound );
		if(rakeMesh != null && rakeMesh.enabled)
		{
			rakeMesh.enabled = false;
		}
		if( broomMesh != null && broomMesh.enabled )
		{
			broomMesh.enabled = false;
		}
		character.SetOutfit( ProfileUtil.getDescriptionString("outfit", character.Profile.Outfit, character.Profile.Sex, character.CharacterType == CharacterTypes.Kid) );
		_currentAction = null;
	}

	/// <summary>
	/// Moves the character without cancelling a walk, idling or snapping to a cell, unlike
	/// MakeJump.
	/// </summary>
	public void TeleportTo ( Vector3 newPos ) {
		thisTransform.position = newPos;
	}


	/// <summary>
	/// On each frame while a timed action runs, the progress bar faces the active camera and shows
	/// the timer's progress. In detector mode treasure distance is checked, and facing follows
	/// velocity only while isActive is set.
	/// </summary>
	private void Update () {
		if ( performingAction ) {
			// cam2 is used if it is enabled; otherwise the current character's player camera.
			Camera currentCam = cam2.enabled ? cam2 : globalDataModel.CurrentCharacter.playerCamera.camera;
			progressBar.transform.rotation = currentCam.transform.rotation;
			progressBar.Value = actionTimer.getTimeAsPercent ();
		}
        if (metalDetecting)
        {
            // The exact y == 0 test means treasure checks run only while the character sits
            // exactly on the ground plane, where MakeJump leaves it.
            if (this.transform.position.y == 0)
            {
                MetalDetectorManager.instance.checkTreasureDistance();
			}
		}
		if(!isActive)
			return;
		CharacterControl();
	}

	/// <summary>
	/// Eases only the camera pivot's yaw, keeping pitch and roll, and notifies RotatingCamera on
	/// each easing frame. Once the velocity is 0.1 or less, it is zeroed and every RotatingCamera
	/// listener is removed.
	/// </summary>
	private void LateUpdate () {
		Vector3 yawRotation = cameraPivot.eulerAngles; // pitch and roll should not be changed, so we ignore those.
		if(Mathf.Abs(yawRotationVelocity)>0.1){
			yawRotation.y = Mathf.SmoothDampAngle(cameraPivot.eulerAngles.y, yawRotationTarget, ref yawRotationVelocity, 0.3F);
			if(RotatingCamera!=null)
				RotatingCamera();
		}else{
			yawRotationVelocity = 0f;
			RotatingCamera = null;
		}
		cameraPivot.eulerAngles = yawRotation;
	}

	/// <summary>
	/// Sets the angle and the target together, so no easing follows, and notifies RotatingCamera
	/// once.
	/// </summary>
	public void SetYawRotationImediate ( float yawrotation ) {
		Vector3 currentYawRotation = cameraPivot.eulerAngles; //pitch and roll we should not change, so we ignore those.
		currentYawRotation.y = yawrotation;
		cameraPivot.eulerAngles = currentYawRotation;
		yawRotationTarget = yawrotation;
		if(RotatingCamera!=null)
			RotatingCamera();
	}

	/// <summary>
	/// Turns a clicked item into a configured ActionData and hands it to takeAction. At home, each
	/// action type gets its duration in milliseconds, completion callback and flags. Some types are
	/// handled at once (pickups, panels, mode launches) and replaced with STAND, and age rules set
	/// errorChild or errorAdult. At a friend's home only RAKE and SWEEP do anything, and takeAction
	/// is never called.
	/// </summary>
	public void actionItemClickHandler ( ActionData actionData ) {
		bool errorChild = false;
		bool errorAdult = false;
		string popupInformation = string.Empty;
		ActionBonusType bonus = null;

		// do not exit metal dectector mode if taking treasure out of chest or moving puzzle pieces around
		if( MetalDetectorManager.instance.metalDetectorModeOn == true &&
			MetalDetectorManager.instance.currentCharacter == this.character &&
			actionData.action != eActionType.START_TREASURE_HUNT &&
			actionData.action != eActionType.DIG_FOR_TREASURE
		  )
		{
			// Any other action ends metal detector mode for this character; starting or digging a
			// treasure keeps it on.
			MetalDetectorManager.instance.metalDetectorModeOn = false;
			MetalDetectorManager.instance.currentCharacter = null;
			metalDetecting = false;
		}

		if( globalDataModel.AtHome ) {
			// actionData.action is a string, since the cases mix the local clip constants with
			// eActionType members. Similar-looking entries such as PLAY_IN_SAND and
			// eActionType.PLAY_IN_SAND are therefore distinct values, and here they carry opposite
			// age rules.
			switch ( actionData.action ) {
			// Untimed actions leave showActionBar false and allowOtherActions true, so takeAction
			// starts no timer and any later click can replace them.
			case eActionType.SAUNA_SIT:
				actionData.showActionBar = false;
				actionData.idleWhenDone = false;
				actionData.allowOtherActions = true;
				break;

			case SIT:
				actionData.showActionBar = false;
				actionData.idleWhenDone = false;
				actionData.allowOtherActions = true;
				break;

			case SLEEP:
				// 90000 ms gives a 90-second timed sleep; takeAction divides by 1000 to get the
				// timer delay in seconds.
				actionData.time = 90000;
				actionData.callBack = handleActionComplete;
				actionData.showActionBar = true;
				actionData.idleWhenDone = true;
				break;

			case SWIM:
				actionData.time = 30000;
				actionData.callBack = handleActionComplete;
				actionData.showActionBar = true;
				actionData.idleWhenDone = true;
				break;

			case WORK:
				// Work is closed to children. Adults who cannot work yet get a popup and stand
				// instead. With minigames enabled, the panel named Minigame plus the career name
				// is opened and handed this controller and the difficulty, and no timer is set.
				// Otherwise a 30-second timed shift ends in doneWorking.
				if(character is ChildCharacter){
					errorChild = true;
				}else{
					if ( character.canWork == false ) {
						popupInformation = "Sorry you are not able to work at this time. \n\nYou will be able to work again in " + character.waitTimeForWork;
						EZGUIController.AddPopup ( "No work yet!", popupInformation );
						actionData = new ActionData( STAND );
					} else if( Settings.MINIGAMES_ENABLED == true ) {
						actionData.idleWhenDone = true;
						string careerName = character.Career.name;
						UIPanelManager.instance.BringIn("Minigame"+careerName);
						MinigamePanel minigamePanel = GameObject.Find("Minigame"+careerName).transform.Find("Minigame" + careerName).GetComponent<MinigamePanel>();
						minigamePanel.control = this;
						minigamePanel.SetDifficulty( character.MinigameDifficulty );
						EZGUIController.minigameActive = true;
					} else {
						actionData.time = 30000;
						actionData.callBack = doneWorking;
						actionData.showActionBar = true;
						actionData.idleWhenDone = true; 
					}
				}
				break;

		case RAKE:
                if ( character is ChildCharacter) {
					errorChild = true;
				} else {
					actionData.time = 3000;
					actionData.callBack = handleActionComplete;
					actionData.showActionBar = true;
					actionData.idleWhenDone = true;
				}
				break;

			case SWEEP:
                if ( character is ChildCharacter) {
					errorChild = true;
				} else {
					actionData.time = 3750;
					actionData.callBack = handleActionComplete;
					actionData.showActionBar = true;
					actionData.idleWhenDone = true;
				}
				break;

			case GARDEN:
                if ( character is ChildCharacter) {
					errorChild = true;
				} else {
					StaticItem thisItem = null;

					// Gardening is rate-limited per garden. The static item for this object
					// instance is found, and its WAIT_FOR_GARDEN timed action must report a
					// nonzero usesSinceLastUpdate. If no static item is found, an error is logged
					// and the action continues unconfigured.
					thisItem = XMLData.GetStaticItemByInstance( actionData.item.GetInstanceID() );

					if (thisItem == null)
					{
						Debug.LogError("Could not get static item for garden.  Item name is: " + actionData.item.name);
						break;
					}

					TimedAction action = TimedActionManager.instance.getAction(TimedActionType.WAIT_FOR_GARDEN, thisItem.ID);
					if (action.usesSinceLastUpdate != 0) {
						actionData.time = 3000;
						actionData.callBack = handleActionComplete;
						actionData.showActionBar = true;
						actionData.idleWhenDone = true;
					} else {
						popupInformation = "Sorry you are not able to work in this garden at this time. \n\nYou will be able to garden again in " + action.timeStringBeforeNextUse;
						EZGUIController.AddPopup ( "No gardening yet!", popupInformation );
						actionData = new ActionData( STAND );
					}
				}
				break;

			case eActionType.ZEN_RAKE:
                if ( character is ChildCharacter) {
					errorChild = true;
				} else {
					// Zen raking uses one fixed timed-action id and the same usesSinceLastUpdate
					// gate as gardening.
					TimedAction zenAction = TimedActionManager.instance.getAction(TimedActionType.WAIT_FOR_ZEN_RAKE, "410082");
					if (zenAction.usesSinceLastUpdate != 0) {
						actionData.time = 3000;
						actionData.callBack = handleActionComplete;
						actionData.showActionBar = true;
						actionData.idleWhenDone = true;
					} else {
						popupInformation = "Sorry you are not able to get your zen on at this time. \n\nYou will be able to become one with the universe again in " + zenAction.timeStringBeforeNextUse;
						EZGUIController.AddPopup ( "No Zen For You!", popupInformation );
						actionData = new ActionData( STAND );
					}
				}
				break;


			case PLAY_IN_SAND:
                if ( character is ChildCharacter) {
					errorChild = true;
				} else {
					actionData.showActionBar = false;
					actionData.idleWhenDone = false;
					actionData.allowOtherActions = true;
				}
				break;


			case DANCE:
                if ( character is ChildCharacter) {
					errorChild = true;
				} else {
					actionData.showActionBar = false;
					actionData.idleWhenDone = false;
					actionData.allowOtherActions = true;
				}
				break;


			case eActionType.WATCH_TV:
				actionData.time = 9000;
				actionData.callBack = handleActionComplete;
				actionData.showActionBar = true;
				actionData.idleWhenDone = true;
				break;

			case EXERCISE:
                if ( character is ChildCharacter) {
					errorChild = true;
				} else {
					actionData.time = 30000;
					actionData.callBack = handleActionComplete;
					actionData.showActionBar = true;
					actionData.idleWhenDone = true;
				}
				break;

			case SHOWER:
				actionData.time = 6000;
				actionData.callBack = handleActionComplete;
				actionData.showActionBar = true;
				actionData.idleWhenDone = true;
				break;

			case eActionType.COOK:

				// Cooking needs at least one unit of food; without it a popup explains and the
				// character stands.
				if ( globalDataModel.houseHold.FoodSupply > 0 ) {
					actionData.time = 30000;
					actionData.callBack = doneCooking;
					actionData.showActionBar = true;
					actionData.idleWhenDone = true;
				} else {
					popupInformation = "You don't have any food to prepare.  Go grocery shopping!";
					EZGUIController.AddPopup ( "Not Enough Food", popupInformation );
					actionData = new ActionData( STAND );
				}
				break;

			case EAT:
				actionData.time = 30000;
				actionData.callBack = handleActionComplete;
				actionData.showActionBar = true;
				actionData.idleWhenDone = true;
				break;

			case eActionType.OPEN_PAPER:
				UIPanelManager.instance.BringIn( "NewspaperPanel" );
				actionData = new ActionData( STAND );
				break;

			case eActionType.OPEN_INBOX:
				if( globalDataModel.FBConnected ){
					UIPanelManager.instance.BringIn( "InboxPanel" );
				}else{
					EZGUIController.AddPopup( "Oops", "Please first connect with facebook to send and receive messages with your friends.");
				}
				actionData = new ActionData( STAND );
				break;

			case eActionType.FEED_PET:

				break;

			case eActionType.TAKE_VITAMIN:
				// Vitamins are limited to one per character per day. The bonus is applied
				// immediately and the stock drops by one, and in every branch the action itself
				// becomes STAND.
				if ( globalDataModel.houseHold.VitaminSupply > 0 && !character.hadVitaminsToday) {
					bonus = ActionBonusType.getBonusByName ( actionData.action );
					globalDataModel.houseHold.AddVitamins(-1);
					processActionBonus ( bonus, character );
					character.hadVitaminsToday = true;
				} else if(globalDataModel.houseHold.VitaminSupply <= 0) {
					popupInformation = "You don't have any vitamins.  Go shopping for more!";
					EZGUIController.AddPopup ( "Not Enough Vitamins", popupInformation );
				} else{
					popupInformation = "You have already had your vitamins for today. Vitamins are good for you but you really shouldn't overdo it. Have some more tomorrow.";
					EZGUIController.AddPopup ( "Already had Vitamins Today", popupInformation );
				}
				actionData = new ActionData( STAND );
				break;

			case eActionType.PICKUP_COIN:
				bonus = ActionBonusType.getBonusByName ( actionData.action );
				// Coin pickups pay out at once: the bonus value is shown and banked, the coin is
				// removed from the grid and destroyed, and the random-event coin count is
				// decremented.
				floatingTextController.displayFloatingText ( ( "COINS +" + bonus.value ).ToUpper () );
				globalDataModel.YourHousehold.AddToBankBalance ( bonus.value );
				OCTrackingSingleton.GenericEvent  (new string[]{TrackingEvent.OCE_COIN_EARNED}, string.Empty, string.Empty, TrackingEvent.OCP_COIN_EARNED_VALUE, bonus.value );
				soundFXManager.PlaySound ( SoundType.COINS );
				m_grid.RemoveItemFromGrid ( actionData.item as GameObject );
				UnityEngine.Object.Destroy(actionData.item);
				globalDataModel.houseHold.randomEventManager.coinCount--;
				break;

			case eActionType.HAPPY_ICON:
				bonus = ActionBonusType.getBonusByName ( actionData.action );
				// The happy icon adds exactly one positive whatever its bonus value, and this case
				// neither removes its object from the grid nor destroys it.
				floatingTextController.displayFloatingText ( ( "HAPPINESS + 1" ).ToUpper () );
				character.AddPositives(1);
				soundFXManager.PlaySound ( SoundType.COINS );
				break;
			case eActionType.PICKUP_LEMON:
				bonus = ActionBonusType.getBonusByName ( actionData.action );
				floatingTextController.displayFloatingText ( ( "LEMON +" + bonus.value ).ToUpper () );
				globalDataModel.YourHousehold.AddLemons ( bonus.value );
				m_grid.RemoveItemFromGrid ( actionData.item as GameObject );
				UnityEngine.Object.Destroy ( actionData.item );
				globalDataModel.houseHold.randomEventManager.lemonCount--;
				break;

			case eActionType.ICE_CREAM:
				bonus = ActionBonusType.getBonusByName ( actionData.action );
				floatingTextController.displayFloatingText ( ( "FOOD +" + bonus.value + "\nPOSITIVES +" + bonus.value ).ToUpper () );
				globalDataModel.YourHousehold.AddFood ( bonus.value );
				globalDataModel.YourHousehold.AddPositives ( bonus.value );
				m_grid.RemoveItemFromGrid ( actionData.item as GameObject );
				UnityEngine.Object.Destroy ( actionData.item );
				break;

			case eActionType.PICK_FLOWER:
				actionData.time = 1000;
				actionData.callBack = handleActionComplete;
				actionData.showActionBar = true;
				actionData.idleWhenDone = true;
				break;

			case eActionType.PLAY_IN_SAND:
                if ( !( character is ChildCharacter) ) {
					errorAdult = true;
				} else {
					actionData.time = 90000;
					actionData.callBack = handleActionComplete;
					actionData.showActionBar = true;
					actionData.idleWhenDone = true;
				}
				break;

			case eActionType.PLAY_TRAMPOLINE:
                if ( !( character is ChildCharacter) ) {
					errorAdult = true;
				} else {
					actionData.time = 20000;
					actionData.callBack = handleActionComplete;
					actionData.showActionBar = true;
					actionData.idleWhenDone = true;
				}
				break;

			case eActionType.SIT_IN_STAND:
                if ( !( character is ChildCharacter) ) {
					errorAdult = true;
				} else {
					// A child with no lemons gets a popup and stands. This path calls takeAction
					// itself and returns, skipping the shared ending.
					if (globalDataModel.houseHold.LemonSupply == 0)
					{
						popupInformation = "You have no lemons to make lemonade with.";
						EZGUIController.AddPopup("Out of Lemons!", popupInformation);
						actionData = new ActionData(STAND);
						takeAction(actionData);
						return;
					}
					
					actionData.showActionBar = false;
					actionData.idleWhenDone = false;
					actionData.allowOtherActions = true;
					GameObject.Find("HouseGame").GetComponent<HouseGame>().startLemonadeStand ( character as ChildCharacter);
				}
				break;

			case eActionType.SELL_LEMONADE:
				// Selling lemonade is a 10-second timed action that goes straight to takeAction,
				// bypassing the age checks at the end.
				actionData.time = 10000;
				actionData.callBack = handleActionComplete;
				actionData.showActionBar = true;
				actionData.character = character;
				takeAction(actionData);
				return;

			case eActionType.OPEN_FRIDGE:
				if ( character is ChildCharacter ) {
					errorChild = true;
				} else {
					actionData.showActionBar = false;
					actionData.idleWhenDone = false;
					actionData.allowOtherActions = true;
				}
				break;

			case eActionType.WASH_DISHES:
				actionData.time = 30000;
				actionData.callBack = handleActionComplete;
				actionData.showActionBar = true;
				actionData.idleWhenDone = true;
				break;

			case eActionType.DIG_FOR_TREASURE:
				MetalDetectorManager.instance.removeTreasure();

				// The reward is 50 × (ceil(r × 9) + 1) coins for r in [0, 1]. For r = 0.3,
				// ceil(2.7) = 3 and 3 + 1 = 4, giving 200 coins. The range runs from 50 (r exactly
				// 0) to 500.
				int coinsToAdd = 50 * ( (int)Mathf.Ceil( UnityEngine.Random.value * 9.0f) + 1 );
				globalDataModel.houseHold.AddToBankBalance( coinsToAdd );
                OCTrackingSingleton.GenericEvent( new string[] { TrackingEvent.OCE_COIN_EARNED }, string.Empty, string.Empty, TrackingEvent.OCP_COIN_EARNED_VALUE, coinsToAdd );

				popupInformation = "You have found " + coinsToAdd + " coins in a treasure chest buried in your yard!";
				EZGUIController.AddPopup("Found Treasure!", popupInformation);

				break;

			case eActionType.START_TREASURE_HUNT:
				if ( character is ChildCharacter ) {
					errorChild = true;
				} else if( globalDataModel.houseHold.canWeTreasureHunt() ) {
					if( performingAction == false ) {
						// The hunt item toggles detector mode, but only when no timed action is
						// running. Turning it on records this character as the hunter, shows the
						// held detector, hides the first accessory and switches to the explore
						// outfit for the profile's sex.
						MetalDetectorManager.instance.metalDetectorModeOn = !MetalDetectorManager.instance.metalDetectorModeOn;
						metalDetecting = MetalDetectorManager.instance.metalDetectorModeOn;

						if( MetalDetectorManager.instance.metalDetectorModeOn == true ) {
							MetalDetectorManager.instance.currentCharacter = this.character;

							if(metalDetectorMesh != null)
							{
								metalDetectorMesh.enabled = true;
							}
							if(this.character.accessory[0] != null)
							{
								(this.character.accessory[0] as GameObject).GetComponent<SkinnedMeshRenderer>().enabled = false;
							}
							if(this.character.Profile.Sex == (int)GlobalConstants.Characters.Male)
							{
								this.character.SetOutfit("outfit_m_explore", false);
							}
							else
								this.character.SetOutfit("outfit_f_explore", false);
						} else {
							MetalDetectorManager.instance.currentCharacter = null;
						}
					}
				} else{
					popupInformation = "Sorry, but pirates have yet to bury more gold in your yard.  Come back in "+globalDataModel.houseHold.waitTimeForTreasure()+"and try again.";
					EZGUIController.AddPopup ( "No New Gold!", popupInformation );
					actionData = new ActionData( STAND );
				}
				break;
			case eActionType.PLANT_HARVEST:
				
				PlantAndHarvestController.instance.HandleGardenPlotAction( actionData.item as GameObject );
				break;
			case eActionType.ENTER_ATTIC:
				AtticGameLauncher.instance.enterModeFromHouse();
				return;
			case eActionType.ENTER_APPRAISAL:
				AppraisalGameLauncher.instance.enterModeFromHouse();
				return;
			case eActionType.ENTER_HOG:
				UnityEngine.MonoBehaviour.print( "ENTERING HOG FROM ITEM: " + actionData.item.name );
				// Hidden-object mode is chosen by the clicked item's exact name, and any other
				// name falls back to the shed.
				if( actionData.item.name == "AFItem_Outdoor_Garage" ){
					HiddenObjectGameLauncher.instance.enterModeFromHouse( "garage" );
				}else if( actionData.item.name == "AFItem_Cellar_Door" ){
					HiddenObjectGameLauncher.instance.enterModeFromHouse( "cellar" );
				}else if( actionData.item.name == "AFItem_Closet_Door" ){
					HiddenObjectGameLauncher.instance.enterModeFromHouse( "closet" );
				}else{
					HiddenObjectGameLauncher.instance.enterModeFromHouse( "shed" );
				}
				return;
			//Extra's go here, these dont' really belong in the list
			case eActionType.ANIMATE_OBJECT:
				// Animated objects simply idle the character.
				actionData.action = IDLE;
				break;
			}
		} else {
			//When we are visiting a friends' home
			switch ( actionData.action ) {
			// At a friend's house, raking or sweeping adds one cleanliness to your household,
			// saves it, messages the visited friend and destroys the cleaned object. visitedFriend
			// is the player being visited and you is the local user.
			case RAKE:
			case SWEEP:
				BraveBexFacebookUser visitedFriend = globalDataModel.GetFacebookFriendByFacebookID( globalDataModel.Player.FacebookID );
				BraveBexFacebookUser you = globalDataModel.GetFacebookFriendByFacebookID ( globalDataModel.You.FacebookID );
				//Code this for the facebook friend that we just cleaned
				string titlePrefix = null;
				string title = null;
				string message = null;
				string popup = null;
				bool firstMessage = false;

				if ( actionData.action == SWEEP) {
					titlePrefix = "SWEEP::";
					title = you.first_name + " swept your house.";
					message = "While you were away, your friend " + you.first_name + " " + you.last_name + " did some housecleaning for you.  Your cleanliness and their moral wellbeing have gone up."; 
					popup = "You just swept your friends house.";
					// The popup shows only on the first cleaning of this friend across both
					// actions. A sweep counts as first only if no rake was recorded, and repeating
					// the same action clears the flag. For example, a first sweep shows it, and a
					// later rake finds the SWEEP key already present and does not.
					firstMessage = !visitedFriend.visitActionCount.ContainsKey ( RAKE );
				} else if( actionData.action == RAKE) {
					titlePrefix = "RAKE::";
					title = you.first_name + " raked your lawn.";
					message = "While you were away, your friend " + you.first_name + " " + you.last_name + " did some yard work for you.  Your cleanliness and their moral wellbeing have gone up.";
					popup = "You just raked your friends lawn.";
					firstMessage = !visitedFriend.visitActionCount.ContainsKey ( SWEEP );
				}

				visitedFriend.lastVisitAction = actionData;

				

				// Per-friend tally of each cleaning action, starting at 1.
				if( visitedFriend.visitActionCount.ContainsKey ( actionData.action ) == false ) {
					visitedFriend.visitActionCount[ actionData.action ] = 1;
				} else {
                    visitedFriend.visitActionCount[actionData.action]++;
					firstMessage = false;
				}

				if ( title != null ) {
					globalDataModel.YourHousehold.AddCleanliness ( 1 );
					globalDataModel.PostUserHousehold ( null, globalDataModel.YourHousehold );
					globalDataModel.SendFriendMessage ( globalDataModel.Player.FacebookID, titlePrefix + title, message );
					UnityEngine.Object.Destroy ( actionData.item );

					if ( firstMessage ) {
						EZGUIController.AddPopup ( "Tell Your Friend", popup);
					}
				}
				break;
			}
			// Nothing is animated or timed away from home.
			return;
		}

		//Simple check to make sure that the character is allowed to perform the action.
		if ( errorChild ) {
			// A refused action still goes through takeAction as STAND, so the character visibly
			// resets.
			popupInformation = "Children cannot perform this action.";
			EZGUIController.AddPopup ( "Unable to Perform Action", popupInformation );
			actionData = new ActionData(STAND);
			takeAction ( actionData );
		} else if ( errorAdult ) {
			popupInformation = "Adults cannot perform this action.";
			EZGUIController.AddPopup ( "Unable to Perform Action", popupInformation );
			actionData = new ActionData( STAND );
			takeAction ( actionData );
		} else {
			// The acting character is attached here so that callbacks such as handleActionComplete
			// credit bonuses to the right character.
			actionData.character = character;
			takeAction ( actionData );
		}
	}

	/// <summary>
	/// Default completion callback for timed actions. It resolves the clicked object's household
	/// item definition and applies the action's side effects: tool meshes off, dirt piles cleaned,
	/// flowers removed, garden upgraded, outfits restored, dishes swapped. It then applies the
	/// action's bonus through processActionBonus, unless there is none.
	/// </summary>
	public void handleActionComplete ( ActionData actionData ) {
		ActionBonusType bonus = ActionBonusType.getBonusByType ( actionData.action );
		bool forceNotDisplay = false;
		HouseholdItemDefinition item = null;

		// The item name starts as the object's own name. For GameObjects it is replaced by the
		// name derived the same way MoveTo derives it, so both XMLData lookups agree.
		string itemName = actionData.item.name;
		GameObject go = actionData.item as GameObject;
		if( go != null )
		{
			itemName = BraveBexUtils.GetHitItemsName ( go.transform );
		}

		if ( XMLData.houseHoldItems.ContainsKey ( itemName ) ) {
			item = XMLData.houseHoldItems[ itemName ];
		}

		switch ( actionData.action ) {
		case SWEEP:
			broomMesh.enabled = false;
			if( globalDataModel.AtHome ) {
				// Quest action 3 fires for cleaning, flower picking and gardening, only at home.
				// item may be null when the name is not in XMLData.
				QuestManager.instance.HandleQuestRelatedAction ( 3, item );
			}
			CleanUpDirtPile(actionData.item as GameObject);
			break;

		case RAKE:
			rakeMesh.enabled = false;
			if( globalDataModel.AtHome ) {
				QuestManager.instance.HandleQuestRelatedAction ( 3, item );
			}
			
			CleanUpDirtPile(actionData.item as GameObject);
			break;

		case eActionType.PICK_FLOWER:
			m_grid.RemoveItemFromGrid ( actionData.item as GameObject );
			UnityEngine.Object.Destroy ( actionData.item );
			globalDataModel.houseHold.randomEventManager.flowerCount--;
			if( globalDataModel.AtHome ) {
				QuestManager.instance.HandleQuestRelatedAction ( 3, item );
			}
			break;

		case GARDEN:
			if( globalDataModel.AtHome ) {
				QuestManager.instance.HandleQuestRelatedAction ( 3, item );
			}
			// The garden is upgraded by its static item id, looked up again from the object
			// instance.
			ItemStateManager.instance.UpgradeGarden ( XMLData.GetStaticItemByInstance(actionData.item.GetInstanceID()).ID, actionData.item as GameObject );
			break;

		case eActionType.ZEN_RAKE:
			rakeMesh.enabled = false;
			// Completion records a use on the zen rake's timed action, keyed by the item's uid, so
			// the item definition must have been found.
			TimedAction action = TimedActionManager.instance.getAction ( TimedActionType.WAIT_FOR_ZEN_RAKE, item.uid.ToString () );
			if ( action != null ) {
				action.update ();
			}
			break;
			
		case eActionType.WATCH_TV:
			break;

		case EAT:
			globalDataModel.houseHold.AddFood ( -1 );
			// Eating shows its own combined text, so forceNotDisplay suppresses the generic bonus
			// text later.
			floatingTextController.displayFloatingText ( ( bonus.statistic + " +" + bonus.value + "\n FOOD -1" ).ToUpper () );
			forceNotDisplay = true;

			//Find our kitchen sink
			GameObject sinkObject;
			MeshRenderer mesh;
			sinkObject = GameObject.Find ( "AFItem_Kitchen_Sink" );
			if ( sinkObject ) {
				mesh = sinkObject.GetComponent<MeshRenderer> ();
				// Cleanliness drops only when the sink renderer goes from hidden to shown, so
				// several meals before washing cost it only once.
				if ( mesh.enabled == false ) {
					mesh.enabled = true;
					globalDataModel.houseHold.AddCleanliness ( -1, false );
				}
			}
			break;

		case eActionType.WASH_DISHES:
			MeshRenderer dirtyMesh = ( actionData.item as GameObject ).GetComponent<MeshRenderer> ();
			// The clicked item's renderer is hidden and the scene's clean-dishes object is shown.
			MeshRenderer cleanMesh = GameObject.Find ( "AFItem_dishes_clean" ).GetComponent<MeshRenderer> ();
			if ( dirtyMesh ) {
				dirtyMesh.enabled = false;
				cleanMesh.enabled = true;
			}
			break;

		case eActionType.COOK:
			break;

		case eActionType.SELL_LEMONADE:
			GameObject.Find("HouseGame").GetComponent<HouseGame>().sellLemonade ( bonus.value );
			// Lemonade sales are handed entirely to HouseGame and return before the bonus step.
			return;
			
		case SLEEP:
			// Sleep, swim and exercise put on special outfits, and completing them restores the
			// profile outfit.
			character.SetOutfit(ProfileUtil.getDescriptionString("outfit", character.Profile.Outfit, character.Profile.Sex, character.CharacterType == CharacterTypes.Kid));
			break;
			
		case SWIM:
			character.SetOutfit(ProfileUtil.getDescriptionString("outfit", character.Profile.Outfit, character.Profile.Sex, character.CharacterType == CharacterTypes.Kid));
			break;

		case EXERCISE:
			character.SetOutfit(ProfileUtil.getDescriptionString("outfit", character.Profile.Outfit, character.Profile.Sex, character.CharacterType == CharacterTypes.Kid));
			break;

		default:
			break;
		}

		// Actions with no bonus type end here.
		if ( bonus == null )
			return;

		processActionBonus ( bonus, actionData.character, forceNotDisplay );
	}

	public void doneWorking ( ActionData actionData ) {
		doneWorking ( actionData, false );
	}

	/// <summary>
	/// Passes one shift's pay to character.completeWork and announces a promotion when it returns
	/// true. With the bonus flag, the rate is multiplied by 1.5 and truncated, so a rate of 25
	/// becomes (int)37.5 = 37. In minigame mode this method also clears occupation and the current
	/// action and idles, since no timer completion follows; in timer mode actionCompleteHandler
	/// does that.
	/// </summary>
	public void doneWorking ( ActionData actionData, bool receivedBonus ) {
		soundFXManager.PlaySound( SoundType.MONEY );
		//check if we can get a promotion
		if ( character.completeWork ( (int)(character.Position.rate * ( receivedBonus ? 1.5 : 1 )) ) ) {
			EZGUIController.AddPopup(
			    "Promotion Received!",
			    "Congratulations!\nYou have been promoted to " +
				character.Position.name +
				"!\nYour new Salary is " + character.Position.rate +
				" Coins\nYou will be eligible for another promotion in " +
				character.Position.promotionRequirement + " more shifts!"
			);
			// Quest action 0 is reported only on promotion.
			QuestManager.instance.HandleQuestRelatedAction ( 0, character );
		}

		// Order matters: _currentAction is cleared before completeAndIdle, so takeAction's guard
		// lets the STAND through.
		if ( Settings.MINIGAMES_ENABLED == true ) {
			character.objectOccupied = null;
			_currentAction = null;

			completeAndIdle();
			performingAction = false;
		}
	}

	public void processActionBonus ( ActionBonusType bonus, Character currentPlayer ) {
		processActionBonus ( bonus, currentPlayer, false );
	}

	/// <summary>
	/// Applies one bonus by its statistic name. Positives and energy go to the character;
	/// cleanliness, coins and food-and-positives go to the household; flowers fill the vase.
	/// Unknown statistics are logged and not displayed. Happiness is always reported to quests
	/// afterwards, even when nothing was applied.
	/// </summary>
	public void processActionBonus ( ActionBonusType bonus, Character currentPlayer, bool forceNotDisplay ) {
		string statistic = bonus.statistic;
		int value = bonus.value;
		Household household = globalDataModel.houseHold;
		bool validBonus = true;

		switch ( statistic ) {
			case "positives":
				currentPlayer.AddPositives ( value );
				break;

			case "cleanliness":
				household.AddCleanliness ( value );
				break;

			case "energy":
				currentPlayer.AddEnergy ( value );
				break;

			case "coin":
				household.AddToBankBalance ( value );
				OCTrackingSingleton.GenericEvent  (new string[]{TrackingEvent.OCE_COIN_EARNED}, string.Empty, string.Empty, TrackingEvent.OCP_COIN_EARNED_VALUE, value );
				break;

		    case "food and positives":
				household.AddFood ( value );
				household.AddPositives ( value );
				break;

			case "flower":
				// The vase holds 5 flowers. Once it is full, further flower bonuses are invalid
				// and show nothing.
				if( household.FlowersGathered < 5 )
				{
					household.FlowersGathered +=value;

					// Only reaching exactly 5 completes the vase: 4 + 1 = 5 fills it. The
					// FILL_VASE bonus then replaces statistic and value, so the floating text
					// shows the vase reward instead of the flower.
					if( household.FlowersGathered == 5 )
					{
						EZGUIController.AddPopup("Congratulations", "You've filled your flower vase!");
						bonus = ActionBonusType.FILL_VASE;

						statistic = bonus.statistic;
						value = bonus.value;

						household.AddPositives ( value );
						soundFXManager.PlaySound ( SoundType.OOH );
						TimedActionManager.instance.updateAction(TimedActionType.WAIT_FOR_FLOWERS);
					}

				}
				else
				{
					validBonus = false;
				}
			    break;

			default:
				Debug.Log ( "Could not find statistic: " + statistic );
				validBonus = false;
				break;
		}
		QuestManager.instance.HandleQuestRelatedAction ( eQuestActionType.happiness, (float)currentPlayer.Happiness );

		if ( validBonus && forceNotDisplay == false ) {
			string appendString = " ";
			// Non-negative values get a plus sign: energy 5 shows ENERGY +5, and cleanliness -1
			// shows CLEANLINESS -1.
			if ( value >= 0 ) {
				appendString += "+";
			}

			floatingTextController.displayFloatingText ( ( statistic + appendString + value ).ToUpper () );
		}
	}

	/// <summary>
	/// Snaps the character onto the item's attach point for its age and sex, copying position and
	/// rotation, and marks the item occupied. When the item lacks that child it returns false and
	/// changes nothing. sAttachAlt selects variants such as _EAT.
	/// </summary>
	public bool jumpToItem(GameObject item, string sAttachAlt = "") {
		Transform offset = item.transform.Find( GetAttachPoint(sAttachAlt));
		if ( offset != null ) {
			thisTransform.position = offset.position;
			thisTransform.rotation = offset.rotation;

			character.objectOccupied = item;
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Starts an action: plays its animation and snaps to the item, then starts the timer and
	/// progress bar when showActionBar is set. Finally, for actions that allow others, it runs
	/// stopAction(false). Requests are dropped while _currentAction exists and forbids other
	/// actions.
	/// </summary>
	public void takeAction ( ActionData actionData ) {
		GameObject item = ( actionData.item as GameObject );
		//If we are currently performing an action that doesn't allow for other actions, just stop it!
		if ( _currentAction != null && _currentAction.allowOtherActions == false ) {
			return;
		}
		//If we are selling lemonade and switch states, close our stand!
		if ( character.State == eCharacterState.sellingLemonade && actionData.action != eActionType.SELL_LEMONADE ) {
			// Any action other than selling closes an open lemonade stand.
			GameObject.Find("HouseGame").GetComponent<HouseGame>().stopLemonadeStand();
		}

		// The need bubble stays up only when idling.
		if ( actionData.action != IDLE ) {
			character.needBubble.HideBubble();
		}

		if( character.CharacterType != CharacterTypes.Kid ){
			// Starting any action stops dance music for characters that are not kids.
			soundFXManager.StopDance(character.CharacterType == (int)GlobalConstants.CharacterType.Player);
		}

		GameObject couch = null;


		switch ( actionData.action ) {
		case SIT:
			sit  ();
			jumpToItem( item );
			metalDetecting = false;
			break;

		case eActionType.FEED_PET:
			metalDetecting = false;
			feedPet ();
			break;

		case WORK:
			metalDetecting = false;
			work ();
			jumpToItem( item );
			_currentAction = actionData;
			break;

		case RAKE:
			metalDetecting = false;
			rake ();
			jumpToItem( item );
			break;

		case SWEEP:
			metalDetecting = false;
			sweep ();
			jumpToItem( item );
			break;

		case GARDEN:
			metalDetecting = false;
			garden ();
			jumpToItem( item );
			break;

		case eActionType.ZEN_RAKE:
			metalDetecting = false;
			rake ();
			jumpToItem( item );
			break;

		case eActionType.WATCH_TV:
			// TV watching seats the character on a linked couch, but marks the TV itself occupied,
			// overriding what jumpToItem set. Without a couch only the timer setup below takes
			// effect.
			couch = EquipedHouseholdItemManager.instance.FindLinkedItem("AFItem_Couch");
			if( couch != null )
			{
				metalDetecting = false;
				watchTV ();
				jumpToItem( couch );
				character.objectOccupied = item;
			}
			break;

		case eActionType.OPEN_FRIDGE:
			metalDetecting = false;
			jumpToItem( item );
			openFridge ();
			break;

		case eActionType.COOK:
			cook ();
			break;

		case EAT:
			// A dining chair leads to eating only when the chair has food. The action is then
			// rewritten into a 30-second EAT that forbids other actions, uses the _EAT attach
			// point and ends in doneEating. Otherwise it is rewritten into an untimed SIT.
			DiningChair chair = item.GetComponent<DiningChair>();
			if( chair != null && chair.HasFood() == true )
			{
				eat ();
				actionData.action = EAT;
				actionData.showActionBar = true;
				actionData.idleWhenDone = true;
				actionData.allowOtherActions = false;
				actionData.callBack = doneEating;
				// item now holds the DiningChair component, which doneEating casts back.
				actionData.item = chair;
				actionData.showActionBar = true;
				actionData.time = 30000;
				jumpToItem( item, "_EAT" );
			}
			else
			{
				sit();
				actionData.action = SIT;
				actionData.showActionBar = false;
				actionData.idleWhenDone = false;
				actionData.allowOtherActions = true;
				jumpToItem( item );
			}
			break;

		case EXERCISE:
			metalDetecting = false;
			exercise ();
			jumpToItem( item );
            QuestManager.instance.HandleQuestRelatedAction( 11 );
			break;

		case PLAY_IN_SAND:
			metalDetecting = false;
			jumpToItem( item );
			baseJumpTo();

			// The fireworks shooter also spawns a staggered burst of effects.
			if( item.name == "AFItem_Outdoor_Fireworks_Shooter")
			{
				StartCoroutine( attachFireworksEffect( item ) );
			}
			break;

		case DANCE:
			metalDetecting = false;
			dance ();
			jumpToItem( item );
            QuestManager.instance.HandleQuestRelatedAction( 11 );
			break;

		case TALK:
			talk ();
			break;

		case SLEEP:
			// Sleeping requires a matching attach point on the bed. Without one, a popup shows and
			// the method returns before any timer starts.
			if( jumpToItem(item) == true ) {
				metalDetecting = false;
				sleep ();
			} else {
				EZGUIController.AddPopup( "SORRY", "\n\nThis character can not sleep in this bed." );
				return;
			}
			break;

		case SWIM:
			metalDetecting = false;
			swim ();
			jumpToItem( item );

			//hard coded bubble Jacuzzi check and sound
			if( item.name.IndexOf("Jacuzzi") > -1 ){
				// Jacuzzi items, recognised by name, loop a bubble sound; other swim items count
				// toward quest action 11 instead.
				soundFXManager.PlaySound( SoundType.JACUZZI, true );
				_currentSound = SoundType.JACUZZI;
			}else{
                QuestManager.instance.HandleQuestRelatedAction( 11 );
			}

			break;

		case eActionType.SAUNA_SIT:
			metalDetecting = false;
			sauna ();
			jumpToItem( item );
			break;

		case SHOWER:
			jumpToItem( item );
			metalDetecting = false;
			shower ();
			break;

		case eActionType.PICKUP_COIN:
			jumpToItem( item );
			metalDetecting = false;
			baseJumpTo ();
			break;

		case eActionType.HAPPY_ICON:
			jumpToItem( item );
			metalDetecting = false;
			baseJumpTo ();
			break;

		case eActionType.PICKUP_LEMON:
			jumpToItem( item );
			metalDetecting = false;
			baseJumpTo ();
			break;

		case eActionType.ICE_CREAM:
			metalDetecting = false;
			jumpToItem( item );
			baseJumpTo ();
			break;

		case eActionType.PICK_FLOWER:
			metalDetecting = false;
			garden ();
			jumpToItem( item );
			break;

		case eActionType.PLAY_IN_SAND:
			playInSand ();
			jumpToItem( item );
			break;

		case eActionType.PLAY_TRAMPOLINE:
			playTrampoline ();
			jumpToItem( item );
			break;
		case eActionType.SELL_LEMONADE:
			break;

		case eActionType.SIT_IN_STAND:
			sit ();
			character.State = eCharacterState.sellingLemonade;
			jumpToItem( item );
			break;

		case eActionType.WASH_DISHES:
			metalDetecting = false;
			washDishes ();
			jumpToItem( item );
			thisAnimation.Play( STAND );
			break;

		case eActionType.DIG_FOR_TREASURE:
			jumpToItem( item );
			baseJumpTo();
			metalDetecting = false;
			break;

		case eActionType.START_TREASURE_HUNT:
			character.State = eCharacterState.idle;
			thisAnimation.Play( metalDetecting ? METAL_DETECTOR_STAND : STAND );
			jumpToItem( item );
            // The clicked hunt item is remembered so later mode changes can show or hide it, and
            // it is hidden now if the mode was just turned on.
            metalDetectorObj = item;
            metalDetectorObj.SetActive( !metalDetecting );
            break;

		case IDLE:
			//move us to our open cell if not in bed
			if ( charSource ) {
				charSource.MoveToClosestOpenCell ();
			}
			//If was just eating, we need to allow other actions regardless of allowOtherActions flag to continue with the animation
			actionData.allowOtherActions = true;
			idle ();
			break;

		default:
			break;
		}
		// For timed actions, the time in milliseconds becomes the timer delay in seconds (30000
		// gives 30). The action becomes _currentAction so actionCompleteHandler can run its
		// callback.
		if ( actionData.showActionBar ) {
			progressBar.gameObject.SetActive ( true );
			performingAction = true;
			actionTimer.delay = actionData.time / 1000f;
			actionTimer.start ();
			_currentAction = actionData;
		}

		// stopAction(false) replaces a current action that allows others with a STOP action that
		// does not. While that STOP stands, later takeAction calls return early until
		// actionCompleteHandler, HandleActionStop or doneWorking clears it.
		if ( actionData.allowOtherActions == true ) {
			stopAction ( false );
		}
	}

	/// <summary>
	/// Runs when the timer expires. It calls the action's callback, then, for idleWhenDone actions,
	/// clears the action before completeAndIdle so takeAction accepts the STAND. With no current
	/// action it idles and snaps to an open cell. In every case it then clears the action, stops
	/// the action's sound and resets the bar and timer.
	/// </summary>
	private void actionCompleteHandler ( Timer timer ) {
		if ( _currentAction != null ) {
			if ( _currentAction.callBack != null ) {
				_currentAction.callBack ( _currentAction );
			}

			if ( _currentAction.idleWhenDone == true ) {
				_currentAction = null;
				completeAndIdle();
			}
		} else {
			idle ();
			if ( charSource ) {
				charSource.MoveToClosestOpenCell ();
			}
		}

		_currentAction = null;
		performingAction = false;
		soundFXManager.stopSound ( _currentSound );
		progressBar.gameObject.SetActive ( false );
		progressBar.Value = 0;
		actionTimer.stop ();
		actionTimer.reset ();
	}

	//Animation methods
	public void idle() {
		// Idling clears the character's state and occupation. The detector idle clip is used in
		// detector mode; outside it, a stored hunt item is shown again.
		character.State = eCharacterState.idle;
		character.objectOccupied = null;
        if( metalDetecting )
        {
            thisAnimation.Play( METAL_DETECTOR_STAND );
        }
        else
        {
            thisAnimation.Play( STAND );
        }

        if( metalDetecting == false && metalDetectorObj != null )
        {
            metalDetectorObj.SetActive( true );
        }
	}

	protected void sit(){
		character.State = eCharacterState.sitting;
		thisAnimation.Play ( SIT );
	}

    /// <summary>
    /// With minigames on, no typing sound starts, so _currentSound keeps its previous value.
    /// </summary>
    protected void work() {
		character.State = eCharacterState.working;
		if ( Settings.MINIGAMES_ENABLED == false ) {
			soundFXManager.PlaySound ( SoundType.TYPING, true );
			_currentSound = SoundType.TYPING;
		}
		thisAnimation.Play ( WORK );
	}

	/// <summary>
	/// Each animation helper sets the character state and plays a clip. Those that start a sound
	/// record it in _currentSound so it can be stopped when the action ends, and rake and sweep
	/// also show their tool mesh.
	/// </summary>
	protected void rake() {
		soundFXManager.PlaySound ( SoundType.RAKING );
		_currentSound = SoundType.RAKING;
		character.State = eCharacterState.raking;
		thisAnimation.Play ( RAKE );
		rakeMesh.enabled = true;
	}

	protected void sweep() {
		soundFXManager.PlaySound ( SoundType.SWEEPING, true );
		_currentSound = SoundType.SWEEPING;
		character.State = eCharacterState.sweeping;
		thisAnimation.Play ( SWEEP );
		broomMesh.enabled = true;
	}

	protected void garden() {
		soundFXManager.PlaySound ( SoundType.GARDENING );
		_currentSound = SoundType.GARDENING;
		character.State = eCharacterState.gardening;
		thisAnimation.Play ( GARDEN );
	}

	protected void watchTV(){
		soundFXManager.PlaySound ( SoundType.TV );
		_currentSound = SoundType.TV;
		character.State = eCharacterState.watching_tv;
		thisAnimation.Play ( WATCH_TV );
	}

	protected void eat(){
		soundFXManager.PlaySound ( SoundType.EAT, true );
		_currentSound = SoundType.EAT;
		character.State = eCharacterState.eating;
		thisAnimation.Play( EAT );
	}

	protected void openFridge(){
		character.State = eCharacterState.atFridge;
		UIPanelManager.instance.BringIn( "OpenFridgePanel" );
		thisAnimation.Play( IDLE );
	}

	protected void cook(){
		character.State = eCharacterState.cooking;
		thisAnimation.Play( IDLE );
	}

	/// <summary>
	/// Cooks and schedules to make food to eta.
	/// </summary>
	/// <param name="stove">Stove.</param>
	public void CookOnStove( GameObject stove ) {
		// Used outside the click path: snaps to the stove and starts a 30-second COOK that forbids
		// other actions and ends in doneCooking.
		jumpToItem ( stove );
		character.State = eCharacterState.cooking;
		thisAnimation.Play( IDLE );

		ActionData actionData = new ActionData(eActionType.COOK);
		actionData.allowOtherActions = false;
		actionData.callBack = doneCooking;
		actionData.idleWhenDone = true;
		actionData.item = stove;
		actionData.showActionBar = true;
		actionData.time = 30000;
		takeAction ( actionData );
	}

	/// <summary>
	/// Lays out meals on the first DiningTable found, one per family member and limited by food
	/// supply, so 2 food for 4 members sets 2 places. Without a table a popup asks for one. No food
	/// is consumed here; doneEating takes one unit per meal.
	/// </summary>
	public void doneCooking( ActionData actionData ) {
		DiningTable dt = FindObjectOfType( typeof( DiningTable ) ) as DiningTable;

		if ( dt == null ) {
			//We don't have anything to eat this at.  :( Dang
			string popupInformation = "You don't have any place to eat.  Purchase a dining table.";
			EZGUIController.AddPopup( "Where?", popupInformation );
		} else {
			int foodCount = Mathf.Min( globalDataModel.houseHold.FoodSupply, globalDataModel.houseHold.NumFamilyMemebers );
			dt.SetTable( foodCount );
		}
		

		idle ();
	}

	public void doneEating( ActionData actionData ) {
		// item holds the chair component that takeAction's EAT branch stored.
		DiningChair chair = actionData.item as DiningChair;
		if( chair != null )
		{
			chair.EatFood();
		}

		globalDataModel.houseHold.AddFood( -1 );
		QuestManager.instance.HandleQuestRelatedAction( eQuestActionType.eatMeal );

		//Check our sink
		GameObject sinkObject;
		MeshRenderer mesh;

		sinkObject = GameObject.Find( "AFItem_Kitchen_Sink" );
		GameObject cleanPlate = GameObject.Find( "AFItem_dishes_clean" );
		if( sinkObject ) {
			mesh = sinkObject.GetComponent<MeshRenderer>();
			if( mesh.enabled == false ) {
				cleanPlate.GetComponent<MeshRenderer>().enabled = false;
				mesh.enabled = true;
				globalDataModel.houseHold.AddCleanliness( -1, false );
			}
		}

		idle();
	}

	/// <summary>
	/// Workout outfits are fixed keys chosen by sex, and handleActionComplete restores the profile
	/// outfit afterwards.
	/// </summary>
	protected void exercise(){
		soundFXManager.PlaySound ( SoundType.TREADMILL, true );
		_currentSound = SoundType.TREADMILL;
		character.State = eCharacterState.exercising;
		thisAnimation.Play( EXERCISE );

		//Change to workout outfit
		string outfitKey;
		if( character.Profile.Sex == (int)GlobalConstants.Characters.Male ) {
			outfitKey = "outfit_m_05";
		} else {
			outfitKey = "outfit_f_03";
		}
		character.SetOutfit ( outfitKey, false );
	}

	/// <summary>
	/// Spawns 2 to 4 effects (integer Random.Range excludes its upper bound) under the item's
	/// FireworksAttach child. Each is placed at a random local offset of up to 50 units per axis,
	/// with a wait of 0.4 to 2 seconds between them. Nothing happens without the attach child or
	/// the resource.
	/// </summary>
	protected IEnumerator attachFireworksEffect( GameObject item ){
		Transform attachXfrm = item.transform.FindChild("FireworksAttach");
		if( attachXfrm != null )
		{
			string fireworksResrc = "KatieFireworks";
			GameObject katieFireworksPrefab = Resources.Load(fireworksResrc, typeof(GameObject)) as GameObject;
			if( katieFireworksPrefab != null )
			{
				int randCount = UnityEngine.Random.Range ( 2, 5 );
				for(int i = 0; i < randCount; ++i )
				{
					GameObject katieFireworksGO = GameObject.Instantiate(katieFireworksPrefab) as GameObject;
					if( katieFireworksGO != null )
					{
						katieFireworksGO.transform.parent = attachXfrm;
						Vector3 randPos = new Vector3();
						randPos.x = UnityEngine.Random.Range (-50.0f, 50.0f);
						randPos.y = UnityEngine.Random.Range (-50.0f, 50.0f);
						randPos.z = UnityEngine.Random.Range (-50.0f, 50.0f);
						katieFireworksGO.transform.localPosition = randPos;
						float randDelay = UnityEngine.Random.Range (0.4f, 2.0f);
						yield return new WaitForSeconds( randDelay );
					}
				}
			}
			katieFireworksPrefab = null;
		}
	}

	protected void dance(){
		soundFXManager.Dance(character.CharacterType == (int)GlobalConstants.CharacterType.Player);
		character.State = eCharacterState.dancing;
		thisAnimation.Play( DANCE );
	}

	protected void talk(){
		character.State = eCharacterState.talking;
		thisAnimation.Play( TALK );
	}

	/// <summary>
	/// The pajama key is built from parts: a kid boy gets k_outfit_m_PJ, and an adult woman gets
	/// outfit_f_PJ.
	/// </summary>
	protected void sleep(){
		character.State = eCharacterState.sleeping;
		thisAnimation.Play ( SLEEP );

		//Change to pajama outfit
		string outfitKey = "";

		if ( character.CharacterType == CharacterTypes.Kid ) {
			outfitKey += "k_";
		}
		outfitKey += "outfit_";
		if( character.Profile.Sex == (int)GlobalConstants.Characters.Male )
			outfitKey += "m";
		else
			outfitKey += "f";
		outfitKey += "_PJ";
		character.SetOutfit ( outfitKey, false );
	}

	/// <summary>
	/// The swimwear key uses the _07 suffix for kids and _swim for adults, so a kid girl gets
	/// k_outfit_f_07 and an adult man gets outfit_m_swim.
	/// </summary>
	protected void swim(){
		character.State = eCharacterState.swimming;
        thisAnimation.Play(SWIM);

		//Change to swimwear outfits
		string outfitKey = "";
		if ( character.CharacterType == CharacterTypes.Kid ) {
			outfitKey += "k_";
		}
		outfitKey += "outfit_";
		if( character.Profile.Sex == (int)GlobalConstants.Characters.Male )
			outfitKey += "m";
		else
			outfitKey += "f";
		if ( character.CharacterType == CharacterTypes.Kid ) {
			outfitKey += "_07";
		} else {
			outfitKey += "_swim";	}

		character.SetOutfit ( outfitKey, false );

		//Hack to make male tshirt follow skin color
		StartCoroutine(ApplySkinColorToShirt ());
	}

	/// <summary>
	/// Waits one frame, then, for adult males only, tints every material of the first child
	/// renderer whose name contains TShirt with the profile's skin color. BodyType is 1-based:
	/// BodyType 1 reads SkinColors.Colors[0].
	/// </summary>
	private IEnumerator ApplySkinColorToShirt()
	{
		yield return 0;
		if (this.character.Profile.Sex == (int)GlobalConstants.Characters.Male && this.character.CharacterType != CharacterTypes.Kid)
		{
			SkinnedMeshRenderer foundTShirtRenderer = null;
			Transform[] transforms = this.character.objPlayer.GetComponentsInChildren<Transform>();
			foreach(Transform t in transforms )
			{
				if(t.name.Contains("TShirt") )
				{
					foundTShirtRenderer = t.renderer as SkinnedMeshRenderer;
					break;
				}
			}
			if( foundTShirtRenderer != null )
			{
				for(int i = 0; i < foundTShirtRenderer.materials.Length; ++i )
				{
					Material material = foundTShirtRenderer.materials[i];
					material.color = SkinColors.Colors[this.character.Profile.BodyType - 1];
					foundTShirtRenderer.materials[i] = material;
				}
			}
		}
	}

	/// <summary>
	/// The sauna reuses the swim clip.
	/// </summary>
	protected void sauna(){
		character.State = eCharacterState.saunaSit;
		thisAnimation.Play( SWIM );
	}

	protected void shower() {
		soundFXManager.PlaySound ( SoundType.SHOWER );
		_currentSound = SoundType.SHOWER;
		character.State = eCharacterState.showering;
		thisAnimation.Play( SHOWER );
	}

	/// <summary>
	/// Feeding needs pet food. The character is placed 30 units along +x and 30 along -z from the
	/// bowl and faced toward it, and adults play the gardening clip. One second later EndFeedPets
	/// feeds the pets and uses one pet food. Without food a popup shows and the character idles.
	/// </summary>
	protected void feedPet() {
		character.State = eCharacterState.idle;
		//Check to make sure we have enough food
		if ( globalDataModel.houseHold.PetFoodSupply > 0 )
		{
			//just move them to front of the bowl.
			//get bowl position
			Vector3 bowlPos = PetController.instance.PetBowl.transform.position;
			//+x+z
			Vector3 youPos = new Vector3(bowlPos.x + 30, bowlPos.y, bowlPos.z - 30);
			//set our position and rotation
			thisTransform.position = youPos;
			thisTransform.forward = bowlPos - youPos;
			if(character.CharacterType != CharacterTypes.Kid){
				thisAnimation.Play( GARDEN );
			}

			Invoke ( "EndFeedPets", 1 );
		}
		else
		{
			string popupInformation = "You don't have enough pet food to fill your pet's food bowl";
			EZGUIController.AddPopup ( "Not Enough Pet Food", popupInformation );
			idle ();
		}
	}

	protected void EndFeedPets() {
		PetController.instance.FeedPets ();
		//Taking from this on the character so that our message and cost works properly
		globalDataModel.houseHold.AddPetFood( -1 );

		// Idles only if the gardening clip is still playing, so an action started during the
		// one-second wait is not interrupted. Children, who play no clip here, stay as they were.
		if ( thisAnimation.IsPlaying( GARDEN ) ) {
			idle ();
		}
	}

	protected void playInSand() {
		character.State = eCharacterState.playing;
		thisAnimation.Play( PLAY_IN_SAND );
	}

	protected void playTrampoline() {
		character.State = eCharacterState.playing;
		thisAnimation.Play( PLAY_TRAMPOLINE );
	}

	protected void washDishes() {
		character.State = eCharacterState.washingDishes;
		thisAnimation.Play( IDLE );
	}

	/// <summary>
	/// Instant pickups and play spots set a plain idle state and clip, then end any action that
	/// allows others, idling again.
	/// </summary>
	protected void baseJumpTo () {
		character.State = eCharacterState.idle;
		thisAnimation.Play( IDLE );
		stopAction ();
	}

	public void stopAction () {
		stopAction ( true );
	}

	public void stopAction ( bool shouldIdle ) {
		stopAction ( shouldIdle, false );
	}

	/// <summary>
	/// Returns to standing through takeAction, so lemonade closing, the bubble and the sound
	/// handling all apply. Callers must clear _currentAction first if it forbids other actions.
	/// </summary>
	protected void completeAndIdle () {
		takeAction ( new ActionData ( STAND ) );
	}

	/// <summary>
	/// Stops only a current action that allows others: it is swapped for a STOP action that forbids
	/// others, and the character optionally idles and steps to the nearest open cell. A null
	/// action, or one that already forbids others, is left untouched.
	/// </summary>
	public void stopAction ( bool shouldIdle, bool shouldGoToOpen ) {
		if ( _currentAction != null && _currentAction.allowOtherActions ) {
			_currentAction = new ActionData ( eActionType.STOP, null, 0 );
			_currentAction.allowOtherActions = false;

			if ( shouldIdle ) {
				idle ();
			}

			if( shouldGoToOpen )
			{
				charSource.MoveToClosestOpenCell ();
			}
		}
	}

	/// <summary>
	/// Builds the attach point name: AttachPoint_ plus BOY or GIRL for kids and MALE or FEMALE for
	/// adults, then the optional suffix. An adult woman eating gets AttachPoint_FEMALE_EAT.
	/// </summary>
	private string GetAttachPoint( string sAppend = "" ) {
		string attachPoint = "AttachPoint_";
		if(character.CharacterType == CharacterTypes.Kid){
			if( character.Profile.Sex == (int)GlobalConstants.Characters.Male )
				attachPoint += "BOY";
			else
				attachPoint += "GIRL";
		}else{
			if( character.Profile.Sex == (int)GlobalConstants.Characters.Male )
				attachPoint += "MALE";
			else
				attachPoint += "FEMALE";
		}

		attachPoint += sAppend;

		return attachPoint;
	}
}
