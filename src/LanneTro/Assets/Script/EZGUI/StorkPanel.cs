using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Spinner wheel that can grant a child, up to four per household.
/// </summary>
public class StorkPanel : AFUIPanel 
{
	[SerializeField]
	protected PackedSprite _glow1;	//spinner glow
	[SerializeField]
	protected PackedSprite _glow2;	//spinner glow
	[SerializeField]
	protected PackedSprite _glow3;	//spinner glow
	[SerializeField]
	protected UIButton _spinButton;	//spin button
	[SerializeField]
	protected GameObject _spinner;
	private bool _spinning = false;
	[SerializeField]
	protected UIButton _freeKidButton;	//debugging button for quick child

	protected SoundFXManager _soundManager;

	protected HouseGame houseGame;



	//constructor, may need to make an init if variable initialization is needed
	public StorkPanel() : base() { }
	
	
	public override void Init()
	{
		base.Init();
		_soundManager = SoundFXManager.FindSoundFXManager();
		if(_soundManager == null)
		{
			UnityEngine.Debug.Log("Could not find soundManager for StorkPanel.  Gui Components that use it won't work.");
		}

		// Each new child's ChildLeaving event is wired to this HouseGame.
		houseGame = GameObject.Find("HouseGame").GetComponent<HouseGame>();

		if(_freeKidButton != null)
		{
			_freeKidButton.Hide(true);
		}
	}

	//event handler for button presses from anything under this panel in Unity
	//--must make this function anyway because of inheritance, but you don't
	//have to use it for anything if you don't need/want to
	protected override void ButtonPressed( ref POINTER_INFO ptr )
	{
		//we dont care if we are not ending a press on a button
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
        	return;
		}
		
		//see if the object pressed had a UIButton script, if it does not, dont do anything.
		UIButton tempButton = ptr.targetObj as UIButton;
		if( tempButton == null || !tempButton.enabled)
		{
			//we found a null button(the UIButton script)
        	return;
		}
		
		//we have to do string comparison every time,
		//so just make everything lowercase to protect us from capitalization errors
		switch( tempButton.name.ToLower() )
		{
			case "debugfreekid":
				FreeKid();
				break;
			case "spinbutton":
				Spin();
				break;
			default:
				//this might not be an error, as some buttons dont need to do anything
				break;
		}
		
	}
	public override void OnBringIn()
	{
		base.OnBringIn(); //NOTE: The base panel class automatically shuts down any other panel that's active

		SetUpSpinner();
	}
	
	private void SetUpSpinner()
	{
		_spinning = false;
		// Each bring-in starts the wheel at rest with glows off and spin enabled. This is also the
		// only place the spin button is re-enabled.
		_spinner.transform.eulerAngles = Vector3.zero;
		_spinner.rigidbody.angularVelocity = Vector3.zero;
		_glow1.Hide(true);
		_glow2.Hide(true);
		_glow3.Hide(true);
		_spinButton.controlIsEnabled = true;
	}
	
	IEnumerator HandleSpin()
	{
		// Skips a frame so the spin impulse takes effect before the zero-velocity check; otherwise
		// the loop could stop at once.
		yield return 0;
		while(true)
		{
			if( _spinner.rigidbody.angularVelocity.magnitude == 0)
			{
				_spinning = false;
				// Final z angle picks the glow: (60,180) gives glow3 and (180,300) gives glow1.
				// Everything else, from 300 through 0 to 60 and the exact boundaries, gives glow2
				// and the child.
				if(_spinner.transform.rotation.eulerAngles.z > 60 && _spinner.transform.rotation.eulerAngles.z < 180)
				{
					_glow3.Hide(false);
				}
				else if(_spinner.transform.rotation.eulerAngles.z > 180 && _spinner.transform.rotation.eulerAngles.z < 300)
				{
					_glow1.Hide(false);	
				}
				else
				{
					_glow2.Hide(false);
					// The limit is checked again when the wheel stops.
					if(globalDataModel.houseHold.NumKids < 4)
					{
						if(_soundManager != null)
							_soundManager.PlaySound(SoundType.UI_ALERT_02);
						
						EZGUIController.AddPopup("Congratulations!", "You have a new child.\nCongratulations!");
						Character newBaby = CreateRandomChild();
						globalDataModel.houseHold.Kids.Add(newBaby);
						globalDataModel.CreateCharacter(newBaby, PostCharacterResult);
						newBaby.AddToScene();
						
						//Adding the OnLeaveHome delegate to ChildCharacter
						(newBaby as ChildCharacter).ChildLeaving += houseGame.HandleRemoveChild;
						
						//move the baby to it's bedroom
						newBaby.objPlayer.transform.parent.position = XMLData.GetAllObjectsWithIdString("ChildStartReference" + globalDataModel.houseHold.NumKids)[0].Coordinates;
						
						QuestManager.instance.HandleQuestRelatedAction(eQuestActionType.child);
						
						//Google analytics below
						GATrackingSingleton.GenericEvent(TrackingEvent.CHILD_ADOPTED);
						
						//Omniture tracking
						OCTrackingSingleton.GenericEvent(new string[] { TrackingEvent.OCE_GAME_ACTION }, 
                                     TrackingEvent.OCGA_ADOPTION,
                                     string.Empty, string.Empty, float.NaN);
						
						
					}
				}
				break;
			}
			yield return 0;
		}
	}
	
	private void Spin()
	{
		if(!_spinning)
		{
			if(globalDataModel.houseHold.NumKids < 4)
			{
				if ( globalDataModel.Player.requestChild() )
				{
					// Raised because the physics engine caps angular velocity low by default,
					// which would clip the 50–100 impulse.
					_spinner.rigidbody.maxAngularVelocity = 1000;
					_spinner.rigidbody.AddRelativeTorque(0, 0, Random.Range(50f, 100f), ForceMode.Impulse);
					// Blocks repeat spins until HandleSpin sees the wheel stop.
					_spinning = true;
					_spinButton.controlIsEnabled = false;
					StartCoroutine( HandleSpin()); 
				}
				else
				{
					EZGUIController.AddPopup("Sorry", "You will be able to request another child in " + globalDataModel.Player.childRequestWait + " please come back then.");
				}
				
			} else {
				EZGUIController.AddPopup("Too Many Kids!", "You already have four children.\nYou can't have any more at the moment.");
			}
		}
	}
	
	/// <summary>
	/// Grants a child the way a winning spin does, but skips the wheel and requestChild.
	/// </summary>
	private void FreeKid()
	{
		if(globalDataModel.houseHold.NumKids < 4)
		{
			if(_soundManager != null)
				_soundManager.PlaySound(SoundType.UI_ALERT_02);
			
			EZGUIController.AddPopup("Congratulations!", "You have a new child.\nCongratulations!");
			Character newBaby = CreateRandomChild();
			globalDataModel.houseHold.Kids.Add(newBaby);
			globalDataModel.CreateCharacter(newBaby, PostCharacterResult); 
			newBaby.AddToScene();
			
			//Adding the OnLeaveHome delegate to ChildCharacter
			(newBaby as ChildCharacter).ChildLeaving += houseGame.HandleRemoveChild;

			//move the baby to it's bedroom
			newBaby.objPlayer.transform.parent.position = XMLData.GetAllObjectsWithIdString("ChildStartReference" + globalDataModel.houseHold.NumKids)[0].Coordinates;
			
			QuestManager.instance.HandleQuestRelatedAction(eQuestActionType.child);
			
			//Google analytics below
			GATrackingSingleton.GenericEvent(TrackingEvent.CHILD_ADOPTED);
			
			//Omniture tracking
			OCTrackingSingleton.GenericEvent(new string[] { TrackingEvent.OCE_GAME_ACTION }, 
                                     TrackingEvent.OCGA_ADOPTION,
                                     string.Empty, string.Empty, float.NaN);
		}	
	}
	
	private Character CreateRandomChild()
	{
		GameObject newGO = new GameObject("Child");
		
		//make the character a child of the data model so we can find it later when we need it.
		newGO.transform.parent = globalDataModel.transform;
		
		//Initialize the child data
		ChildCharacter c = (ChildCharacter)newGO.AddComponent(typeof(ChildCharacter));
		c.Init(null, null, globalDataModel.houseHold);
		//set default profile:
		c.SetInitialValues(3, 30);
		
		
		// Random.value scaled to 0..2, ceiled, minus 1: 0.3 gives profile 0, 0.7 gives profile 1.
		CharacterProfile cProf = ProfileUtil.getRandomChildProfile((int)((Mathf.Ceil(Random.value*2.0f))-1));
		c.Profile = cProf;
		
		//Set name of gameObject for easy identification in the scene
		newGO.name = "Child: " + cProf.Name;
		return c;
	}
	
	/// <summary>
	/// Does something with the result of the server request.  If we really cared, we'd handle different errors, etc.
	/// </summary>
	/// <param name='errorVal'>
	/// Result.
	/// </param>
	private void PostCharacterResult(int errorVal)
	{
		// 0 means success; any other value is an eBraveBexError code, which is only logged.
		if (errorVal == 0)
		{
			UnityEngine.Debug.Log("Post successful: character created");
		} 
		else
		{
			UnityEngine.Debug.Log("t#result.Erroval is: " + errorVal);
			UnityEngine.Debug.Log("postResult Error creating character... Error was: " + BrinoVia.WebServices.Enums.eBraveBexErrorLookup.eBraveBexErrorToString((BrinoVia.WebServices.Enums.eBraveBexError)errorVal));
		}
	}
	
}
