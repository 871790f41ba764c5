using SimpleAI;
using BrinoVia.WebServices.ReturnObjects;
using UnityEngine;

public class Pet : Actor {
	protected const string WALK = "walk";
	protected const string SIT = "sit";
	protected const string EAT = "eat";
	protected const string SLEEP = "sleep";

	/////////////////////////////////////////////// PRIVATE VARIABLES ///////////////////////////////////////////////
	protected Household _houseHold;

	// Sound Manager.
	public SoundFXManager soundFXManager;

	// Pet type, 0 for dog, 1 for cat.
	private int _pettype;

	// The GameObject that contains the pet script. The pet script is here instead
	// so that it can access the Monobehavior-specific functions InvokeRepeating,
	// CancelInvoke, etc.
	public GameObject objPet;

	public static bool petsFed = false;

	// Position of pet's food bowl.
	protected Vector3 foodBowlPosition;

	// Transform
	/// <summary>
	///This is used to cache the transform so it is faster than writing transform every time.
	/// </summary>
	private Transform thisTransform;

	/// <summary>
	/// Animation
	/// </summary>
	private Animation thisAnimation;

	/// <summary>
	/// Store target's position to move smoothly
	/// </summary>
	private Vector3 targetLocation;

	/// <summary>
	/// Check if pet is moving
	/// </summary>
	private bool moving;

	/// <summary>
	/// Check if pet is going to the pet food bowl
	/// </summary>
	private bool goingToFood;

	/// <summary>
	/// Navigation Agent to control movement
	/// </summary>
	private NavigationAgentComponent navigation;

	/// <summary>
	/// Navigation Agent to control movement
	/// </summary>
	public SteeringAgentComponent steeringagent;

	/// <summary>
	/// Navigation Agent to control movement
	/// </summary>
	public PathAgentComponent path;

	/// <summary>
	/// References the player to do fine pathfinding.
	/// </summary>
	private AFCharacter charSource;

	/// <summary>
	/// Timer to manage behaviors e.g. sleeping, waking.
	/// </summary>
	private Timer actionTimer;

	/// <summary>
	/// Is the pet executing an action like sleeping, etc?
	/// </summary>
	public bool performingAction;

	/// <summary>
	/// What is the pet currently doing.
	/// </summary>
	private ActionData _currentAction;

	/// <summary>
	/// Need bubble to display to user when the pet is hungry.
	/// </summary>
	protected NeedIcon needBubble;

	/////////////////////////////////////////////// PUBLIC VARIABLES ///////////////////////////////////////////////
	/// <summary>
	/// Distance to move.
	/// </summary>
	protected float minimumDistanceToMove = 1.0f;

	/// <summary>
	/// How far the character can go when traveling.
	/// </summary>
	protected float maxRange = 600.0f;
	protected float minRange = 200.0f;

	/// <summary>
	/// How likely it is that this pet will go to sleep.
	/// </summary>
	protected float sleepProb = 0.30f;

	/// <summary>
	/// The time the pet last ate.
	/// </summary>
	protected float timeLastAte = Time.time;
	
	/// <summary>
	/// How long the pet will wait until becoming hungry in seconds.
	/// </summary>
	public static float timeUntilHungry = 60.0f; // One minute (in seconds).

	// ----------------------------------------------- Methods ------------------------------------------------ //
	public static Pet CreatePet(GlobalDataModel globalDataModel, int pettype) {
		GameObject prefab = null;
		Vector3 spawnPosition = new Vector3();
		// Dog Prefab
		if (pettype == ePetType.dog) {
			prefab = Resources.Load ("DogModel", typeof (GameObject)) as GameObject;
			prefab.name = "Dog";
			spawnPosition = new Vector3 (2100.0f, 0.0f, 2200.0f);
		}
		// Cat Prefab
		else {
			prefab = Resources.Load ("CatModel", typeof (GameObject)) as GameObject;
			prefab.name = "Cat";
			spawnPosition = new Vector3 (2250.0f, 0.0f, 2200.0f);
		}

		// Field order matters: Init first, then the bubble, then timeLastAte set to now so the new
		// pet starts not hungry and UpdateNeedIcon hides the bubble.
		if (prefab) {
			Quaternion rotationOfPrefab = prefab.transform.rotation;
			prefab = Instantiate (prefab, spawnPosition, rotationOfPrefab) as GameObject;
			Pet newPet = prefab.GetComponent (typeof(Pet)) as Pet;
			if( pettype == ePetType.dog ){
				PetController.instance.Dog = newPet;
			}
			else {
				PetController.instance.Cat = newPet;
			}
			newPet.Init (prefab, pettype, globalDataModel.houseHold);
			newPet.needBubble = prefab.GetComponentInChildren<NeedIcon>();
			newPet.needBubble.SetNeedIcon( NeedIconType.PET_FOOD );
			newPet.timeLastAte = Time.time;
			newPet.UpdateNeedIcon();
			newPet.enabled = true;
			return newPet;
		}

		return null;
	}

	public virtual void Init( GameObject obj, int pettype, Household houseHold ){
		objPet = obj;
		_pettype = pettype;
		Init( null, null );
		// The household is assigned only after the base Init(null, null) has run.
		_houseHold = houseHold;
	}

	public override void Dispose() {
		base.Dispose();
	}

	/// <summary>
	/// Sets up the pet's animations when it is added to the scene.
	/// </summary>
	public void AddToScene()
	{
		init( base.animation );
	}

	/// <summary>
	/// Cache animation state values and set initial pet state.
	/// </summary>
	/// <param name="anAnimation">
	/// A <see cref="Animation"/>
	/// </param>
	public void init(Animation anAnimation)
	{
		thisAnimation = anAnimation;
		
		// The dog's walk plays at 0.6 speed; every other clip, and all cat clips, play at 0.5.
		foreach (AnimationState state in thisAnimation)
		{

			if (state.name == WALK && _pettype == ePetType.dog){
				state.speed = .6f;
			}
			else {
				state.speed = .5f;
			}
		}
	}
	
	// Shows the need bubble when the pet is hungry and sends it to the bowl if food was put out.
	private void UpdateNeedIcon(){
	    // Hungry once more than timeUntilHungry seconds have passed since timeLastAte. With 60 s,
	    // a pet that ate at 100 s is hungry after 160 s.
	    if( timeUntilHungry < (Time.time - timeLastAte) ){
			needBubble.ShowBubble();
			// This runs every 2 s, so while the pet is hungry and food is out, each tick calls
			// GoToFoodDish again and restarts the trip to the bowl.
			if( petsFed ) {
				GoToFoodDish();
			}
	    }
	    else {
			needBubble.HideBubble();
		}
	}

	/// <summary>
	/// Initialize objects and make the pet move.
	/// </summary>
	private void Awake()
	{
		//Cache transform
		thisTransform = transform;

		// The timer lives on a child object, so it is destroyed together with the pet.
		GameObject timerGO = new GameObject("PetActionTimer");
		actionTimer = timerGO.AddComponent(typeof(Timer)) as Timer;
		timerGO.transform.parent = thisTransform;

		GameObject source = GameObject.Find("Player Model");
		// If "Player Model" is missing, charSource stays null, and MakeRandomMove and GoToFoodDish
		// then do nothing.
		if (source)
		{
			charSource = source.GetComponent(typeof(AFCharacter)) as AFCharacter;
		}

		if(soundFXManager == null){
			soundFXManager = GameObject.Find( "SoundFXManager" ).GetComponent<SoundFXManager>();
		}

	}

	private void Start(){
		foodBowlPosition = PetController.instance.SetPetBowl();

		// Place the pet at the reference pos/under the house.
		Vector3 startpos = PetController.instance.GetPetStartReference();
		if( _pettype == ePetType.dog ){
			// The dog starts 30 units behind the reference point on z, and the cat starts on it.
			thisTransform.position = new Vector3( startpos.x, 0.0f, startpos.z-30.0f ); // Starts behind the house.
		}
		else {
			thisTransform.position = new Vector3( startpos.x, 0.0f, startpos.z ); // Starts in front of the house.
		}
		navigation = objPet.GetComponent(typeof(NavigationAgentComponent)) as NavigationAgentComponent;
		steeringagent = objPet.GetComponent(typeof(SteeringAgentComponent)) as SteeringAgentComponent;
		path = objPet.GetComponent(typeof(PathAgentComponent)) as PathAgentComponent;

		// InvokeRepeating finds the method by its string name, so renaming UpdateNeedIcon silently
		// stops the hunger checks. The first move starts only after the navigation components
		// above are fetched.
		InvokeRepeating( "UpdateNeedIcon", 2.0f, 2.0f );
		MakeRandomMove();
	}

    private void OnEndGame()
    {
        this.enabled = false;
    }

	private void FaceMovementDirection()
	{
		Vector3 forward = new Vector3(rigidbody.velocity.x,0f,rigidbody.velocity.z);

		// Turns only above 0.1 horizontal speed, so a near-zero velocity never sets the facing.
		if(forward.magnitude > .1)
			thisTransform.forward = forward.normalized;
	}

	public void MakeRandomMove()
	{
		if(charSource != null){
			moving = false;

			// The distance is uniform between minRange and maxRange at a random angle. With the
			// defaults, a Random.value of 0.5 gives 200 + 0.5 * 400 = 400 units.
			float range = maxRange - minRange;
			float distance = Random.value * range + minRange;
			float angle = Random.value * Mathf.PI * 2;
			float dirX = distance * Mathf.Cos(angle);
			float dirZ = distance * Mathf.Sin(angle);
			Vector3 randompos = new Vector3(dirX + thisTransform.position.x, thisTransform.position.y, dirZ + thisTransform.position.z);

			Vector3 targetPos = charSource.FindClosestOpenPosition(randompos);
			
			// The open position may differ in height, so the target keeps the pet's current y.
			if(targetPos.y != thisTransform.position.y){
				targetPos.y = thisTransform.position.y;
			}
			MoveTo(targetPos);
		}
	}

	/// <summary>
	/// Sends the pet to its food bowl.
	/// </summary>
	public void GoToFoodDish()
	{
		if(charSource != null){
			moving = false;

			// The active request is cancelled and the timer stopped so that a pending wake cannot
			// start a random move during the trip to the bowl.
			if(navigation){
				navigation.CancelActiveRequest();
			}
			actionTimer.stop();

			goingToFood = true;

			MoveTo(PetController.instance.PetBowl.transform.position);
		}
	}

	/// <summary>
	/// Set the pet's target location and start the pet moving on it's way.
	/// </summary>
	/// <param name="newpos">
	/// A <see cref="Vector3"/>
	/// </param>
	public void MoveTo(Vector3 newpos)
	{
		targetLocation = newpos;
		
		if(navigation != null)
		{
			moving = true;
			thisAnimation.Play(WALK);
			// If the navigation request is refused, the pet sleeps and wakes into a new random
			// move. Without a navigation component, nothing moves at all.
			if( !navigation.MoveToPosition(targetLocation, 5) ){
				moving = false;
				sleep();
			}
		}
	}

	private void CharacterControl(){
		//Always keep it on the ground and not on the roof.
		thisTransform.Translate(0, -thisTransform.position.y, 0);
		FaceMovementDirection ();
	}

	//Moving but do not play until we are not blocked.
	public void OnPathRequestSucceeded( SimpleAI.Navigation.IPathRequestQuery request ){
		if(moving){
			thisAnimation.Play(WALK);
		}
	}

	///If we fail, we sleep.
	public void OnPathRequestFailed()
	{
		moving = false;
		goingToFood = false;
		thisAnimation.Play(SLEEP);
		MakeRandomMove();
	}
	
	private void OnNavigationRequestSucceeded()
	{
		// Only arrivals from a move started by MoveTo are handled. Priority is: a food trip eats
		// if food is still out, otherwise wanders. Next, a hungry pet with food out heads to the
		// dish. Otherwise it sleeps with sleepProb (30%) or sits.
		if(moving){
			moving = false;
			thisAnimation.Play (SIT);

			if(navigation){
				navigation.CancelActiveRequest();
			}

			if(goingToFood){
				goingToFood = false;
				if( petsFed ) {
					eat();
				}
				else {
					MakeRandomMove();
				}
			}
			else if( petsFed && (timeUntilHungry < (Time.time - timeLastAte))){
				GoToFoodDish();
			}
			else {
				if ( UnityEngine.Random.value < sleepProb ){
					sleep();
				}
				else {
					sit ();
				}
			}
		}
	}
	
	private void OnNavigationRequestFailed()
	{
		moving = false;
		thisAnimation.Play (SLEEP);
		MakeRandomMove();
	}

	/// <summary>
	/// Move.
	/// </summary>
	private void Update()
	{
		CharacterControl();
	}

	/// <summary>
	/// Sets the pet into the sleeping state.
	/// </summary>
	protected void sleep(){
		// The timer is stopped and reset before the callback is swapped, so no earlier pending
		// callback fires. Sleep ends after a delay of 20, sit after 9, and eating after 5.
		actionTimer.stop();
		actionTimer.reset();
		actionTimer.call = wake;
		actionTimer.delay = 20;
		thisAnimation.Play(SLEEP);
		actionTimer.start();
	}
	
	/// <summary>
	/// Ends the current rest and sets the pet moving again.
	/// </summary>
	/// <param name="timer">
	/// A <see cref="Timer"/>
	/// </param>
	protected void wake(Timer timer)
	{
		MakeRandomMove();
	}

	protected void sit(){
		actionTimer.stop();
		actionTimer.reset();
		actionTimer.call = wake;
		actionTimer.delay = 9;
		thisAnimation.Play(SIT);
		actionTimer.start();
	}

	protected void eat () {
		soundFXManager.PlaySound( SoundType.EAT, true );
		actionTimer.stop();
		actionTimer.reset();
		actionTimer.call = FinishEating;
		actionTimer.delay = 5;
		EatAtBowl();
		thisAnimation.Play (EAT);
		// timeLastAte is set here and again in FinishEating, so hunger counts from when eating
		// ends.
		timeLastAte = Time.time;
		UpdateNeedIcon();
		// petsFed is static and shared by the dog and the cat, so once one pet starts eating, the
		// other reaching the bowl wanders off instead.
		petsFed = false; // eaten already so set this back to false.
		actionTimer.start();
	}

	protected void FinishEating(Timer timer) {
		soundFXManager.stopSound( SoundType.EAT );
		// Reset the last time the pet ate.
		timeLastAte = Time.time;
		UpdateNeedIcon();
		PetController.instance.EmptyPetBowl();
		petsFed = false;
		// Wander off again.
		MakeRandomMove();
	}

	/**** Helper Functions ****/
	private string GetAttachPoint(){
		// The bowl must have a child with this exact name; if it has none, EatAtBowl leaves the
		// pet where it is.
		if( _pettype == ePetType.dog ){
			return "AttachPoint_DOG";
		}
		return "AttachPoint_CAT";
	}

	// Finds the attachpoint for the pet on the bowl.
	private void EatAtBowl(){
		Transform target = PetController.instance.PetBowl.transform.Find( GetAttachPoint() );

		if ( target != null ) {
			thisTransform.position = new Vector3 ( target.position.x, target.position.y, target.position.z );
			thisTransform.rotation = target.rotation;
		}
	}

}
