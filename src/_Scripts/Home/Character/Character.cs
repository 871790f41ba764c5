using System;
using System.Collections.Generic;
using UnityEngine;
using BrinoVia.WebServices.ReturnObjects.Structs;

// A family member: stats, career and position, clothing, and the 3D model that represents it in the house.
public class Character : Actor {

	public const int MAX_ENERGY = 100;
	public const int MAX_POSITIVES = 10;
	public const int LOW_STAT = 30;

	protected int _characterType;
	/// <summary>
	/// -1 means no career; Career then returns null.
	/// </summary>
	protected int _careerId = -1;
	protected int _positionId = 1;
	protected int _positives;
	protected int _energy;
	protected bool _allowPost = true;
	protected Household _houseHold;

	// Shifts worked, per career id.
	private Dictionary<int, int> _numWorked = new Dictionary<int, int>();
	private NeedIconType _currentNeed;
	private GameObject _outfitObj;
	private GameObject _hairObj;

	public NeedIcon needBubble;
	public CharacterControls playerControls;
	public GameObject objPlayer;
	public GameObject storeCharacter;
	public GameObject playerCamera;
	public GameObject objectOccupied;
	public GameObject[] accessory = new GameObject[1];
	public bool hadVitaminsToday = false;
	public bool canUpdate = true;

	// Equivelant to a constructor
	public virtual void Init( AFCharacter source, CharacterProfile inProfile, Household houseHold ){
		Init( source, inProfile );
		_houseHold = houseHold;
	}

	public virtual void SetDefaults()
	{
		if ( Profile == null ){
			Profile = new CharacterProfile();
			Profile.Name = string.Empty;
		}
		_energy = MAX_ENERGY;
		_positives = MAX_POSITIVES / 2;
		hadVitaminsToday = false;
	}

	public void InitFromWebServiceData( CharacterData data )
	{
		// QueueForPost does nothing while this is false, so loading server data never queues a
		// post back.
		_allowPost = false;

		CharacterProfile profile = new CharacterProfile();
		profile.Name = data.Name;
		profile.Sex = data.Gender;
		profile.BodyType = data.BodyType;
		profile.HairStyle = data.HairStyle;
		profile.Outfit = data.Outfit;
		profile.Accessory = data.Accessory;
		Profile = profile;

		_energy = data.Energy;
		_positives = data.Positives;

		if ( data.Careers != null ){
			foreach ( CareerData career in data.Careers ){
				// A career listed twice keeps its last count; the current career's count below
				// overrides any listed one.
				_numWorked[ career.CareerType ] = career.NumWorked;
			}
		}
		if ( data.CurrentCareer != null ){
			_careerId = data.CurrentCareer.CareerType;
			_numWorked[ _careerId ] = data.CurrentCareer.NumWorked;
		}
		// The service keeps only the shifts worked; the job level follows from them.
		_positionId = Career != null ? LevelForShifts( Career, GetTotalNumWorked() ) : 1;

		_allowPost = true;
	}

	public int CharacterType {
		get { return _characterType; }
	}

	public int CareerId {
		get { return _careerId; }
		set { _careerId = value; }
	}

	public int PositionId {
		get { return _positionId; }
		set { _positionId = value; }
	}

	public Career Career {
		get { return _careerId >= 0 ? CareerManager.GetCareerById( _careerId ) : null; }
	}

	public Position Position {
		get {
			Career career = Career;
			return career != null ? career.GetPosition( _positionId ) : null;
		}
	}

	public int GetTotalNumWorked()
	{
		int numWorked;
		// A career with no entry, and the -1 "no career" id, leave numWorked at 0.
		_numWorked.TryGetValue( _careerId, out numWorked );
		return numWorked;
	}

	// Level reached after a number of shifts: each level asks for its promotionRequirement shifts before the next.
	private static int LevelForShifts( Career career, int shifts )
	{
		int level = 1;
		while ( level < career.NumLevels && shifts >= career.GetPosition( level ).promotionRequirement ){
			shifts -= career.GetPosition( level ).promotionRequirement;
			level++;
		}
		return level;
	}

	// Shifts needed to have just reached a level.
	private static int ShiftsForLevel( Career career, int level )
	{
		int shifts = 0;
		for ( int i = 1; i < level; i++ ){
			shifts += career.GetPosition( i ).promotionRequirement;
		}
		return shifts;
	}

	/// <summary>
	/// Pays a shift's salary and counts it; returns true when the shift earned a promotion.
	/// </summary>
	public bool completeWork( int pay )
	{
		_houseHold.AddToBankBalance( pay );
		TimedActionManager.instance.updateAction( TimedActionType.WAITING_TO_WORK );

		_numWorked[ _careerId ] = GetTotalNumWorked() + 1;
		int level = LevelForShifts( Career, GetTotalNumWorked() );
		bool promoted = level > _positionId;
		_positionId = level;

		QueueForPost();
		return promoted;
	}

	// Advance one job level, as if the shifts for it had been worked.
	public void promotePlayer()
	{
		Career career = Career;
		if ( _positionId < career.NumLevels ){
			_positionId++;
			_numWorked[ _careerId ] = Math.Max( GetTotalNumWorked(), ShiftsForLevel( career, _positionId ) );
			QueueForPost();
		}
	}

	public bool canWork {
		get {
			TimedAction timedAction = TimedActionManager.instance.getActionByType( TimedActionType.WAITING_TO_WORK );
			// False when no WAITING_TO_WORK action exists.
			return timedAction != null && timedAction.usesSinceLastUpdate > 0;
		}
	}

	public string waitTimeForWork {
		// Assumes the WAITING_TO_WORK action exists.
		get { return TimedActionManager.instance.getActionByType( TimedActionType.WAITING_TO_WORK ).timeStringBeforeNextUse; }
	}

	public int MinigameDifficulty {
		get {
			// Levels 1-3 easy, 4-7 medium, 8 and up hard.
			if ( _positionId <= 3 )
				return eMinigameDifficulty.EASY;
			if ( _positionId <= 7 )
				return eMinigameDifficulty.MEDIUM;
			return eMinigameDifficulty.HARD;
		}
	}

	public int NumKids {
		get { return _houseHold.NumKids; }
	}

	public bool IsMarried {
		get { return _houseHold.Spouse != null; }
	}

	// Energy in percent, helped by the household's vitamins.
	public int Energy {
		// The stored energy is not changed; 90 with 20 vitamin points shows 100.
		get { return Mathf.Clamp( _energy + _houseHold.VitaminPoints, 0, 100 ); }
	}

	// Positives are kept as points (0 to MAX_POSITIVES) and shown in percent.
	public int Positives {
		// Integer division: 7 points of 10 shows 70.
		get { return _positives * 100 / MAX_POSITIVES; }
	}

	// Happiness in percent: energy, positives and a clean house.
	public int Happiness {
		// Average of three percentages, truncated: energy 80, positives 50 and a half-clean house
		// give (80+50+50)/3 = 60.
		get { return ( Energy + Positives + _houseHold.Cleanliness * 100 / Household.MAX_CLEANLINESS_POINTS ) / 3; }
	}

	/// <summary>
	/// Raw values, without vitamin points and not scaled to percent.
	/// </summary>
	public int UnadjEnergyForDB {
		get { return _energy; }
	}

	public int UnadjPositivesForDB {
		get { return _positives; }
	}

	public void AddPositives( int positives )
	{
		_positives = Mathf.Clamp( _positives + positives, 0, MAX_POSITIVES );
		QueueForPost();
		UpdateNeedIcon();
	}

	public void AddEnergy( int energy )
	{
		_energy = Mathf.Clamp( _energy + energy, 0, MAX_ENERGY );
		QueueForPost();
		UpdateNeedIcon();
	}

	public void UpdateStats()
	{
		// Loaded values are stored unclamped, so this brings them back into range.
		_energy = Mathf.Clamp( _energy, 0, MAX_ENERGY );
		_positives = Mathf.Clamp( _positives, 0, MAX_POSITIVES );
		UpdateNeedIcon();
	}

	private void QueueForPost()
	{
		// No household yet means nothing is queued.
		if ( _allowPost && _houseHold != null ){
			_houseHold.QueueCharacterForPost( this, 3 );
		}
	}

	// Shows the most pressing need (lowest priority number) over the character's head.
	public virtual void UpdateNeedIcon()
	{
		if ( needBubble == null )
			return;

		NeedIconType need = null;
		// Checks run in a fixed order; on equal priority the earlier need is kept.
		if ( Career != null && canWork )
			need = MorePressing( need, NeedIconType.WORK );
		if ( _houseHold.GetDirtiness() > Household.MAX_CLEANLINESS_POINTS / 2 )
			need = MorePressing( need, NeedIconType.CLEAN );
		if ( _houseHold.FoodSupply == 0 )
			need = MorePressing( need, NeedIconType.EAT );
		if ( Energy < LOW_STAT )
			need = MorePressing( need, NeedIconType.SLEEP );
		if ( Positives < LOW_STAT )
			need = MorePressing( need, NeedIconType.INTERACTION );

		if ( need == null ){
			needBubble.HideBubble();
		} else if ( need != _currentNeed ){
			needBubble.SetNeedIcon( need );
		} else {
			needBubble.ShowBubble();
		}
		_currentNeed = need;
	}

	private static NeedIconType MorePressing( NeedIconType current, NeedIconType need )
	{
		// Strict < keeps the current need on a tie.
		return ( current == null || need.priority < current.priority ) ? need : current;
	}

	private void RefreshNeedIcon()
	{
		// canUpdate false pauses the repeating refresh without cancelling it.
		if ( canUpdate ){
			UpdateNeedIcon();
		}
	}

	// Prefix of the model prefabs: MaleModel, FemaleModel, BoyModel, GirlModel (and Store... for the store copy).
	private string ModelName {
		get {
			if ( _characterType == CharacterTypes.Kid )
				return Profile.Sex == (int)GlobalConstants.Characters.Male ? "Boy" : "Girl";
			return Profile.Sex == (int)GlobalConstants.Characters.Male ? "Male" : "Female";
		}
	}

	/// <summary>
	/// Spawns the character's 3D model in the house, and its copy for the store and portraits.
	/// </summary>
	public void AddToScene()
	{
		GameObject prefab = Resources.Load( ModelName + "Model", typeof(GameObject) ) as GameObject;
		GameObject root = Instantiate( prefab ) as GameObject;
		root.name = ( this is Player ? "Player" : gameObject.name ) + " Model"; // the player's model is found by that name (Pet)

		Source = root.GetComponent<AFCharacter>();
		// Clothing pieces are parented to this child, so it must exist in every model prefab.
		objPlayer = root.transform.Find( "All_Animations_Test" ).gameObject;
		needBubble = root.GetComponentInChildren<NeedIcon>();
		// Cleared so the next UpdateNeedIcon sets the icon on the new bubble instead of only
		// showing it.
		_currentNeed = null;

		playerControls = root.GetComponent<CharacterControls>();
		playerControls.character = this;
		playerControls.init( root.GetComponentInChildren<Animation>() );

		// Only the current character's camera is active; the house starts on the overview camera.
		playerCamera = playerControls.cam.gameObject;
		playerCamera.SetActive( false );

		GameObject storePrefab = Resources.Load( "Store" + ModelName + "Model", typeof(GameObject) ) as GameObject;
		storeCharacter = Instantiate( storePrefab ) as GameObject;
		storeCharacter.name = gameObject.name + " StoreModel";
		StoreCharacter dresser = storeCharacter.GetComponent<StoreCharacter>();
		dresser.character = this;
		dresser.Dress();
		// The store copy is visible only for the player.
		storeCharacter.SetActive( _characterType == (int)GlobalConstants.CharacterType.Player );

		bool isKid = _characterType == CharacterTypes.Kid;
		// Not persisted: the index already comes from the profile.
		SetOutfit( ProfileUtil.getDescriptionString( "outfit", Profile.Outfit, Profile.Sex, isKid ), false );
		SetHair( ProfileUtil.getDescriptionString( "hair", Profile.HairStyle, Profile.Sex, isKid ) );
		SetAccessory( ProfileUtil.getDescriptionString( "accessory", Profile.Accessory, Profile.Sex, isKid ) );

		canUpdate = true;
		UpdateNeedIcon();
		// Refreshes every 2 seconds after a 2-second delay, until Clean cancels it.
		InvokeRepeating( "RefreshNeedIcon", 2.0f, 2.0f );
	}

	/// <summary>
	/// Drops the references to the scene objects once they have been destroyed.
	/// </summary>
	public void Clean()
	{
		CancelInvoke( "RefreshNeedIcon" );
		objPlayer = null;
		storeCharacter = null;
		playerCamera = null;
		playerControls = null;
		needBubble = null;
		objectOccupied = null;
		accessory[0] = null;
		_outfitObj = null;
		_hairObj = null;
		_currentNeed = null;
	}

	public void SetOutfit( string key )
	{
		SetOutfit( key, true );
	}

	// persist false = a temporary outfit (pajamas, swimwear ...) that does not change the profile.
	public void SetOutfit( string key, bool persist )
	{
		_outfitObj = Wear( _outfitObj, key );
		if ( persist ){
			Profile.Outfit = IndexFromKey( key, Profile.Outfit );
		}
	}

	public void SetHair( string key )
	{
		_hairObj = Wear( _hairObj, key );
		Profile.HairStyle = IndexFromKey( key, Profile.HairStyle );
	}

	public void SetAccessory( string key )
	{
		accessory[0] = Wear( accessory[0], key );
		Profile.Accessory = IndexFromKey( key, Profile.Accessory );
	}

	// Replaces a piece of clothing on the model with the prefab Clothing/<key>.
	private GameObject Wear( GameObject current, string key )
	{
		if ( current != null ){
			// The old piece is destroyed before the new one is loaded, so a missing prefab leaves
			// the slot empty.
			Destroy( current );
		}
		GameObject prefab = Resources.Load( "Clothing/" + key, typeof(GameObject) ) as GameObject;
		GameObject piece = Instantiate( prefab ) as GameObject;
		piece.name = key;
		// Needs objPlayer, so AddToScene must have run first.
		piece.transform.parent = objPlayer.transform;
		piece.transform.localPosition = Vector3.zero;
		return piece;
	}

	// "outfit_m_03" -> 3; keys without a number (e.g. "outfit_m_PJ") keep the current index.
	private static int IndexFromKey( string key, int current )
	{
		int index;
		// A key with no '_' is parsed whole.
		if ( int.TryParse( key.Substring( key.LastIndexOf( '_' ) + 1 ), out index ) ){
			return index;
		}
		return current;
	}
}
