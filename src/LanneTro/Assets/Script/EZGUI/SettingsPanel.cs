using UnityEngine;

/// <summary>
/// Options screen: volume sliders, logout and track skip.
/// </summary>
public class SettingsPanel : AFUIPanel 
{
	//these get turned on/off by the corresponding sliders on the options screen
	public UISlider settingsMusicVolumeSlider;
	public UISlider settingsEffectsVolumeSlider;
	protected SoundFXManager soundManager;
	
	//constructor, may need to make an init if variable initialization is needed
	public SettingsPanel() : base() { }
	
	public override void Init()
	{
		base.Init();
		
		GameObject sguy = GameObject.Find("SoundFXManager");
		if( sguy != null )
		{
			// Without the sound manager the sliders stay unhooked and track skip does nothing.
			soundManager = sguy.GetComponent<SoundFXManager>();	
		}
		
		//refresh the visibility on the logout button
		if(globalDataModel.tempAccount)
		{
			//For some damned reason, the one way we could disable the text sprite
			//and keep it all working was to pull the local game object out,
			//and manually turn it off, THEN turn it back on.
			//I have no idea why this was the only way
			GameObject temp = GameObject.Find("LogoutButton");
			temp.SetActive(false);
			temp.SetActive(true);
		}

		if( soundManager != null )
		{
			//update the UI sliders to have the correct values for the music and fx volumes
			if( settingsMusicVolumeSlider != null )
			{
				// The value is set before the delegate is added, so initialising the slider does
				// not call the change handler.
				settingsMusicVolumeSlider.Value = soundManager.GetMusicVolume();
				// The manager keeps this slider reference until Dispose clears it.
				soundManager.musicVolumeSlider = settingsMusicVolumeSlider;
				settingsMusicVolumeSlider.AddValueChangedDelegate(new EZValueChangedDelegate(soundManager.MusicVolumeChange));							
			}
			
			if( settingsEffectsVolumeSlider != null )
			{
				settingsEffectsVolumeSlider.Value = soundManager.fxVolume;
				soundManager.fxVolumeSlider = settingsEffectsVolumeSlider;
				settingsEffectsVolumeSlider.AddValueChangedDelegate(new EZValueChangedDelegate(soundManager.FXVolumeChange));				
			}
			
		}
		else
		{
			UnityEngine.Debug.Log("Could not find soundManager for SettingsPanel.  Gui Components that use it won't work.");	
		}
	}

	public override void Dispose()
	{
		if( soundManager != null )
		{
			if( settingsMusicVolumeSlider != null )
			{
				// A fresh delegate still removes the one added in Init, since delegates compare
				// equal by target and method.
				settingsMusicVolumeSlider.RemoveValueChangedDelegate(new EZValueChangedDelegate(soundManager.MusicVolumeChange));
				soundManager.musicVolumeSlider = null;
			}
			if( settingsEffectsVolumeSlider != null )
			{
				settingsEffectsVolumeSlider.RemoveValueChangedDelegate(new EZValueChangedDelegate(soundManager.FXVolumeChange));
				soundManager.fxVolumeSlider = null;
			}
		}

		// Runs after the sliders are unhooked.
		base.Dispose();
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
			// Labels must be lowercase because the name is lowercased.
			case "logoutbutton":
				Logout();
				break;
			case "playnexttrackbutton":
				PlayNextTrack();
				break;
			case "visitamfambutton":
				VisitBravebex();
				break;
			default:
				//this might not be an error, as some buttons dont need to do anything
				break;
		}
		
	}
	
	private void Logout()
	{
		Debug.Log("Logout from SettingsMenu");
		
		if (globalDataModel.tempAccount)
		{
					// Labels and handlers pair by position: NO cancels, the empty middle slot has
					// no handler, YES logs out.
					EZGUIController.AddPopup(
					"CONFIRM ACCOUNT CLOSURE",
					"\nThis will log you out and\nyour unregistered account will be lost.\nYou should log in with Facebook\nto save your game first!\n\nAre you sure you want to log out?",
					new string[] { "NO", string.Empty, "YES" },
					new EZInputDelegate[] { CancelHandler, null, globalDataModel.Logout }
					);
		} else
		{
		EZGUIController.AddPopup(
			"CONFIRM",
			"\n\n\nThis will log you out and\nrestart the game.\n\nAre you sure?",
			new string[] { "NO", string.Empty, "YES" },
			new EZInputDelegate[] { CancelHandler, null, globalDataModel.Logout }
			);
		}
		
		
	}
	
	private void PlayNextTrack()
	{
		//move onto the next track
		if(soundManager != null)
		{
			soundManager.PlayNextSong();
		}
	}
	
	private void VisitBravebex()
	{
		//Launch bravebex.com in a native web browser
		
		//Google analytics below
		GATrackingSingleton.GenericEvent(TrackingEvent.CLICK_TO_BRAVEBEX_COM);
		
		Application.OpenURL("http://www.bravebex.com");
	}
}
