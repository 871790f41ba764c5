/*
 * Keeps the in-house HUD and popups in step with the game data, and hosts debug and menu actions
 * that UI buttons call. Awake stores the scene's popup panel in a static field so static methods
 * anywhere can queue popups. Start caches panels, texts and scene singletons, then refreshes the
 * money, name and happiness display every two seconds. Popups are shown one at a time from a
 * static queue: AddPopup appends, the head stays on screen until RemovePopup drops it, and then
 * NextPopup shows the next one. Camera and character switching go through HouseGame and the
 * current character's controls.
 */
using UnityEngine;
using System.Collections.Generic;
using BrinoVia.WebServices;
using BrinoVia.WebServices.Enums;
using System;
using IFacebook;


public class EZGUIController : MonoBehaviour
{
	DisasterType currentClaim;	
	private int _currentDeductable;

	/// <summary>
	/// Static so the static AddPopup/NextPopup can reach it; Awake fills it from whichever
	/// EZGUIController object FindPopupPanel locates.
	/// </summary>
	public static 	PopupPanel        genericPopupPanel;
	public      	UIPanel           disasterPopupPanel;
	public 			UIPanel 		  topBarPanel;
	public UIPanel 					  topRightPanel;
	public 			UIPanelManager 	  panelManager;
	public static 	DebugPanelController debugPanelController;
	
	
	protected 		SpriteText        moneyText;
	protected 		SpriteText        characterNameText;
	protected 		UISlider		  hudHappinessSlider;

	public 			GlobalDataModel   globalDataModel;
	public      	SoundFXManager    soundFXManager;
	public 			HouseGame         houseGame;
	public 			SimpleSprite      hudCharacter;
	public  		RenderTexture 	  characterRender;
	public			Camera cam2;


	/// <summary>
	/// Done in Awake rather than Start so popups queued from other objects' Start calls already
	/// have a panel to show on.
	/// </summary>
	void Awake()
	{
		genericPopupPanel = FindPopupPanel();
	}

	// Use this for initialization
	void Start()
	{

		// Child lookups use fixed hierarchy paths; renaming any object under the top bar makes
		// Find return null and GetComponent throw here.
		if(topBarPanel)
		{
			characterNameText 		= topBarPanel.transform.Find("TopBarBack/CharacterNameText").GetComponent<SpriteText>();
			hudHappinessSlider 		= topBarPanel.transform.Find("TopBarBack/HappinessSlider").GetComponent<UISlider>();
			houseGame				= GameObject.Find("HouseGame").GetComponent<HouseGame>();
		}

		if(topRightPanel)
		{
			moneyText 				= topRightPanel.transform.Find("MoneyText").GetComponent<SpriteText>();
		}

		if(genericPopupPanel)
		{
			genericPopupPanel.Dismiss();
		}
		
		if(disasterPopupPanel)
		{
			((UIPanelBase)disasterPopupPanel).Dismiss();
		}

		// The null check catches only a missing component on the found object.
		globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
		if (globalDataModel == null)
		{
			Debug.LogError("GlobalDataModel not found.");
		}

		GameObject soundFXObject = GameObject.Find("SoundFXManager");
		if(soundFXObject != null)
		{
			soundFXManager = soundFXObject.GetComponent<SoundFXManager>();
		}

		_fbConnector = GameObject.Find("Data Model/BraveBexFacebookConnector").GetComponent<BraveBexFacebookConnector>();
		if (_fbConnector == null)
		{
			Debug.LogError("BraveBexFacebookConnector not found for EZGuiController.");
		}

		// Kept in a static field and initialised with the data model, so globalDataModel must be
		// resolved before this line.
		debugPanelController = new DebugPanelController();
		debugPanelController.Init(globalDataModel);

		// First refresh runs at once (delay 0), then every 2 seconds.
		InvokeRepeating("UpdateDisplayData", 0, 2.0f);
	}

	/// <summary>
	/// Each call advances one step through five states: off, on, on+all, verbose, verbose+all, then
	/// back to off. For example, from on+all (verbose false, all true) it sets verbose true and all
	/// false. The component is looked up once by name and cached; if it cannot be found the call
	/// does nothing.
	/// </summary>
	public void ToggleDebugDisplay()
	{
		if(_detectLeaks == null)
		{
			GameObject detectLeaksObj = GameObject.Find("OopsStartDebug");
			if(detectLeaksObj != null)
			{
				_detectLeaks = detectLeaksObj.GetComponent<DetectLeaks>();
			}
		}
		
		if(_detectLeaks == null)
			return;
		
		if(_detectLeaks.enabled)
		{
			if(_detectLeaks.verbose)
			{
				if(_detectLeaks.all)
				{
					_detectLeaks.enabled = false;
				}
				else
				{
					_detectLeaks.all = true;
				}
			}
			else
			{
				if(_detectLeaks.all)
				{
					_detectLeaks.verbose = true;
					_detectLeaks.all = false;
				}
				else
				{
					_detectLeaks.all = true;
				}
			}
		}
		else
		{
			_detectLeaks.enabled = true;
			_detectLeaks.verbose = false;
			_detectLeaks.all = false;
		}
	}

	/// <summary>
	/// Only works once the household's random event manager exists; before that it logs a warning
	/// and does nothing.
	/// </summary>
	public void TriggerIceCreamTruck()
	{
		if(globalDataModel.houseHold.randomEventManager != null)
		{
			globalDataModel.houseHold.randomEventManager.showTruckFromConsole();
		}
		else
		{
			Debug.LogWarning("Oops... couldn't set up the ice cream debug message cuz randomEventManager d/n exist yet");
		}
	}

	/// <summary>
	/// Dismisses the current panel first, then asks the data model to prepare a visit to a fixed
	/// friend id, with LoadFriend as the callback once the data is ready.
	/// </summary>
	public void LoadFriend()
	{
		UIPanelManager.instance.Dismiss();

		globalDataModel.prepareDataToVisitFriend(723028308L, new BasicDataServiceCallback(globalDataModel.LoadFriend));
	}

	/// <summary>
	/// Toggles the item limit in Settings, then tells the HUD to redraw its count if the HUD is
	/// found at its fixed path.
	/// </summary>
	public void LowItemLimit()
	{
		Settings.DebugToggleMaxItemCount();

		HUDController hud =GameObject.Find("House GUI/EZGui Camera/Screen Placement/HUD").GetComponent<HUDController>();
		if (hud!= null)
		{
			hud.DebugUpdateItemLimitCount();
		}
	}


	public void ToggleDrivable()
	{
		UIPanelManager.instance.Dismiss();
		Settings.DRIVING_FEATURE_ENABLED = !Settings.DRIVING_FEATURE_ENABLED;
	}
	
	public void DebugStartDriving()
	{
		UIPanelManager.instance.Dismiss();
		DrivingGameLauncher.instance.HandleVehicleClickAction("Vehicle_Car", 430002);
	}

	/// <summary>
	/// The return-home preparation is a coroutine, so it has to be started through this
	/// MonoBehaviour.
	/// </summary>
	public void GoHome()
	{
		UIPanelManager.instance.Dismiss();
		StartCoroutine( globalDataModel.prepareDataToReturnHome() );
	}
	

	/// <summary>
	/// Treats only the success code as success; any other value is logged both raw and as its
	/// looked-up name.
	/// </summary>
	static public void PostCharacterResult(int errorVal)
	{
		if(errorVal == (int)eBraveBexError.eBraveBexErrorSuccess)
		{
			Debug.Log ("Post successful: character created");
		}
		else
		{
			Debug.Log ("t#result.Erroval is: " + errorVal);
			Debug.Log ("postResult Error creating character... Error was: " + eBraveBexErrorLookup.eBraveBexErrorToString((eBraveBexError)errorVal));
		}
	}


	/// <summary>
	/// Each display is guarded on its own, so a missing text or slider skips only that field.
	/// </summary>
	private void UpdateDisplayData()
	{
		if (globalDataModel != null && globalDataModel.houseHold != null)
		{
			//money
			if(moneyText)
			{
				// "n0" gives grouped digits with no decimals, e.g. 12345 becomes "12,345" under a
				// comma-grouping culture.
				moneyText.Text = globalDataModel.houseHold.BankBalance.ToString("n0") ;
			}
			
			if (globalDataModel.CurrentCharacter != null)
			{
				//name
				if (characterNameText != null && globalDataModel.CurrentCharacter.Profile != null)
				{
					characterNameText.Text = globalDataModel.CurrentCharacter.Profile.Name;
				}
				
				//happiness
				if(hudHappinessSlider)
				{
					// Scales happiness by 100 onto the slider, e.g. 75 becomes 0.75.
					hudHappinessSlider.Value = (globalDataModel.CurrentCharacter.Happiness) /100.0f;
				}
			}
		}
	}


	private void ComingSoon()
	{
		AddPopup("COMING SOON", "This feature will be available\nin a future update.");
	}
	

	/// <summary>
	/// Dismisses the UIPanel on the parent of the pressed control.
	/// </summary>
	private void CloseDelegate(IUIObject obj)
	{
		((UIPanelBase)obj.transform.parent.GetComponent<UIPanel>()).Dismiss();
	}

	
	/// <summary>
	/// Found lazily on first use and then reused by every later call.
	/// </summary>
	private static Camera headCam = null;
	/// <summary>
	/// Changes only the local y of the head camera; x and z keep their current values.
	/// </summary>
	public static void PointCameraAtHead(Character i_char)
	{
		if (i_char == null)
		{
			Debug.Log ("PointCameraAtHead got some null parameters.  Not doing anything.");
			return;
		}
		
		// Get the head camera if we don't have it yet.
		if (headCam == null)
		{
			GameObject headCamParent= GameObject.Find("HeadCamera");
			if (headCamParent != null)
			{
				headCam = headCamParent.GetComponent< Camera>();
			}
			else
			{
				Debug.Log ("Could not find the head camera");
			}
			
			if (headCam == null)
			{
				Debug.Log ("Still could not find the head camera.  Not continuing.");
				return;
			}
		}
		
		Vector3 headLocalPos = headCam.transform.localPosition; 
		// The Kid test comes first, so a kid's Profile is never read.
		if (i_char.CharacterType == CharacterTypes.Kid)
		{
			headLocalPos.y = 10;
		}
		else if (i_char.Profile.Sex == (int)GlobalConstants.Characters.Female)
		{
			headLocalPos.y = 41;
		}
		else
		{
			headLocalPos.y = 44;
		}
		
		headCam.transform.localPosition = headLocalPos;
	}
	
	/// <summary>
	/// The old store character is captured before the switch so it can be hidden afterwards; the
	/// new one is then shown and dressed. The HUD is refreshed at once instead of waiting for the
	/// next 2-second tick.
	/// </summary>
	private void ChangeCharacterRight()
	{
		GameObject storeChar = globalDataModel.CurrentCharacter.storeCharacter;
		houseGame.switchCharacterRight();
		PointCameraAtHead(globalDataModel.CurrentCharacter);
		storeChar.SetActive(false);
		storeChar = globalDataModel.CurrentCharacter.storeCharacter;
		storeChar.SetActive(true);
		storeChar.GetComponent<StoreCharacter>().Dress();
		UpdateDisplayData();
	}

	/// <summary>
	/// Mirror of ChangeCharacterRight that switches in the other direction.
	/// </summary>
	private void ChangeCharacterLeft()
	{
		GameObject storeChar = globalDataModel.CurrentCharacter.storeCharacter;
		houseGame.switchCharacterLeft();
		PointCameraAtHead(globalDataModel.CurrentCharacter);
		storeChar.SetActive(false);
		storeChar = globalDataModel.CurrentCharacter.storeCharacter;
		storeChar.SetActive(true);
		storeChar.GetComponent<StoreCharacter>().Dress();
		UpdateDisplayData();
	}

	private void GoBack()
	{
		Debug.Log("Calling GoBack, deprecated because all the functionality was moved to StoreScreen panel.  You shouldn't be calling this, but if you are I just saved you an exception");
	}


	/// <summary>
	/// Rotates the free camera cam2 when it is enabled, otherwise the current character's camera
	/// controls; in both cases AdjustWalls is attached to the rotation event.
	/// </summary>
	void RotateLeft()
	{
		if(cam2.enabled)
		{
			CameraControl c = cam2.GetComponent<CameraControl>();
			c.CameraRotate(-90.0f);
			c.RotatingCamera += houseGame.AdjustWalls;
		}
		else
		{
			if(globalDataModel.CurrentCharacter != null && globalDataModel.CurrentCharacter.playerControls != null)
			{
				globalDataModel.CurrentCharacter.playerControls.CameraRotate (-90.0f);
				globalDataModel.CurrentCharacter.playerControls.RotatingCamera += houseGame.AdjustWalls;
			}
		}
	}

	void RotateRight()
	{
		if(cam2.enabled)
		{
			CameraControl c = cam2.GetComponent<CameraControl>();
			c.CameraRotate (90.0f);
			c.RotatingCamera += houseGame.AdjustWalls;
		}
		else
		{
			if(globalDataModel.CurrentCharacter != null && globalDataModel.CurrentCharacter.playerControls != null)
			{
				globalDataModel.CurrentCharacter.playerControls.CameraRotate (90.0f);
				globalDataModel.CurrentCharacter.playerControls.RotatingCamera += houseGame.AdjustWalls;
			}
		}
	}
	
	/// <summary>
	/// When leaving cam2, its zoom and yaw target are copied to the character's controls before
	/// cam2 is disabled, so the view carries over. Walls are adjusted for the new camera whether or
	/// not cam2 was on.
	/// </summary>
	private void SwitchToCharacterCamera()
	{
		if(globalDataModel.CurrentCharacter != null && globalDataModel.CurrentCharacter.playerControls != null)
		{
			globalDataModel.CurrentCharacter.playerCamera.SetActive(true);
			if(cam2.enabled)
			{	
				globalDataModel.CurrentCharacter.playerControls.zoomCamera.SetZoomForMainCamera(houseGame.cam2Zoom.zoom);
				CameraControl c = cam2.GetComponent<CameraControl>();
				globalDataModel.CurrentCharacter.playerControls.SetYawRotationImediate(c.yawRotationTarget);

				cam2.enabled = false;
			}
			
			houseGame.AdjustWalls();
		}
	}
	


	public void FacebookLogout()
	{


		// User data is posted before the logout call.
		globalDataModel.PostUserData(null);


		if (_fbConnector != null)
		{
			_fbConnector.Logout();
		}
		else
		{
			Debug.Log("Failed to logout of facebook because EZGuiController has a null ref for BraveBexFacebookConnector");
		}

	}


	static public void BringInCodeRedemption(string cancelTo)
	{
		BringInCodeRedemption(cancelTo, null, null);
	}
	
	/// <summary>
	/// Every overload ends here; the arguments are ignored and only the notice popup is shown.
	/// </summary>
	static public void BringInCodeRedemption(string cancelTo, string type, string last)
	{
		AddPopup("Sorry", "We are unable to process \n code redemption requests on iOS.\n\n\nPlease try the Flash version of the game \n on your PC at playgame.example.");
	}

	/// <summary>
	/// When cancelled with a stored return panel, that panel is brought back and, if a type and
	/// last value were also stored, a StoreScreen showing is re-initialised with them. The stored
	/// values are then cleared so a later cancel does not reuse them. Otherwise the current panel
	/// is dismissed.
	/// </summary>
	static public void DismissCodeRedemption(bool cancelled)
	{
		if (cancelled && _cancelCodeRedeemTo != null && _cancelCodeRedeemTo != String.Empty)
		{
			UIPanelManager.instance.BringIn(_cancelCodeRedeemTo);

			if (_cancelCodeRedeemToType != null && _cancelCodeRedeemToLast != null)
			{
				StoreScreen pan = UIPanelManager.instance.CurrentPanel as StoreScreen;
				if (pan != null)
				{
					pan.Init(_cancelCodeRedeemToType, _cancelCodeRedeemToLast);
				}
			}

			_cancelCodeRedeemTo = String.Empty;
			_cancelCodeRedeemToType = null;
			_cancelCodeRedeemToLast = null;
		}
		else
		{
			UIPanelManager.instance.Dismiss();
		}
	}
	
	/// <summary>
	/// Returns the first character whose occupied object equals go, or null when none does.
	/// </summary>
	public Character IsObjectOccupied(GameObject go)
	{
		List<Character> chars = houseGame.getAllCharacters();
		
		foreach (Character aChar in chars)
		{
			if(aChar.objectOccupied == go)
			{
				return aChar;
			}
		}

		return null;
	}
	


	
	
	
	/// <summary>
	/// Returns null when no object named "EZGUIController" or no component on it is found.
	/// </summary>
	public static 	PopupPanel FindPopupPanel()
	{
		GameObject ezGUIControllerObj = GameObject.Find("EZGUIController");
		if (ezGUIControllerObj != null)
		{
			EZGUIController ezGUIController = ezGUIControllerObj.GetComponent<EZGUIController>();
			if (ezGUIController != null)
			{
				return ezGUIController.PopupPanel;
			}
		}
		
		return null;
	}

	/// <summary>
	/// The shorter overloads fill in a single "OK" button and null handlers, then call the full
	/// overload.
	/// </summary>
	public static void AddPopup(string title, string message)
	{
		AddPopup(title, message, new string[] { "OK" }, null, null);
	}

	public static void AddPopup(string title, string message, BraveBexUtils.Action closeHandler)
	{
		AddPopup(title, message, new string[] { "OK" }, closeHandler, null);
	}

	public static void AddPopup(string title, string message, string[] buttonLabels)
	{
		AddPopup(title, message, buttonLabels, null, null);
	}

	public static void AddPopup(string title, string message, string[] buttonLabels, BraveBexUtils.Action closeHandler)
	{
		AddPopup(title, message, buttonLabels, closeHandler, null);
	}

	public static void AddPopup(string title, string message, string[] buttonLabels, EZInputDelegate[] buttonHandlers)
	{
		AddPopup(title, message, buttonLabels, null, buttonHandlers);
	}

	public static void AddPopup(string title, string message, string[] buttonLabels, BraveBexUtils.Action closeHandler, EZInputDelegate[] buttonHandlers)
	{
		Debug.Log("adding popup: " + title);
		PopupData pData = new PopupData(title, message, buttonLabels, closeHandler, buttonHandlers);
		// Only the first queued popup is shown immediately; later ones wait until RemovePopup
		// removes the one ahead of them.
		popupQueue.Add(pData);

		//If this is the only one in the queue, bring it in
		if (popupQueue.Count == 1)
		{
			NextPopup();
		}
	}

	/// <summary>
	/// Shows the queue head without removing it; it stays queued until RemovePopup. Nothing is
	/// shown while minigameActive is true, and the queue is left as is.
	/// </summary>
	public static void NextPopup()
	{
		if (popupQueue.Count > 0 && !minigameActive)
		{
			Debug.Log("next popup: " + popupQueue[0].title);
			genericPopupPanel.Init(popupQueue[0].title, popupQueue[0].message, popupQueue[0].buttonLabels, popupQueue[0].closeHandler, popupQueue[0].buttonHandlers, true);
			((UIPanelBase)genericPopupPanel).BringIn();
			
		}
	}

	/// <summary>
	/// Drops the head (the popup on screen) and shows the next one, if any. Does nothing on an
	/// empty queue.
	/// </summary>
	public static void RemovePopup()
	{
		if (popupQueue.Count > 0)
		{
			Debug.Log("remove popup: " + popupQueue[0].title);
			popupQueue.RemoveAt(0);
			NextPopup();
		}
	}


	
	/// <summary>
	/// Index 0 is the popup currently on screen or next to show.
	/// </summary>
	private static List<PopupData> popupQueue = new List<PopupData>();
	public static bool minigameActive = false;
	private static string _cancelCodeRedeemTo = string.Empty;
	private static string _cancelCodeRedeemToType = null;
	private static string _cancelCodeRedeemToLast = null;

	public static GiftItem[] NonSeedGiftSelection = null;
	public static GiftItem[] SeedGiftSelection = null;
	
	/// <summary>
	/// Read by FindPopupPanel, set in the inspector.
	/// </summary>
	[SerializeField]
	private PopupPanel _popupPanel;
	public PopupPanel PopupPanel { get { return _popupPanel; } }
	private DetectLeaks _detectLeaks;
	private BraveBexFacebookConnector _fbConnector;

}
