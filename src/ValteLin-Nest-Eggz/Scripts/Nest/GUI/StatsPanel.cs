/*
 * Shows stats for the current character, with a head picture for each household member. On
 * bring-in it aims a camera at the current character's head and copies 128x128 pixels from a
 * render texture into a new texture and material. That picture goes on a greyed HUD sprite. A
 * coroutine then works over later frames: it activates each other character's model in turn,
 * captures its head and assigns the materials to up to six change buttons. Tapping button "0" to
 * "5" shows that character's stats, and the leave-nest button opens LeaveNestPanel for a kid who
 * is ready. The textures and materials made here are destroyed on dismiss.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatsPanel : AFUIPanel
{
	#region Serialized Variables
	[SerializeField]
	protected Material characterMaterial;
	
	[SerializeField]
	protected RenderTexture characterRender;
	
	[SerializeField]
	private SimpleSprite characterImage;
	
	[SerializeField]
	private SpriteText bankText;
	
	[SerializeField]
	private SpriteText careerText;
	
	[SerializeField]
	private SpriteText kidsText;
	
	[SerializeField]
	private SpriteText marriedText;
	
	[SerializeField]
	private SpriteText nameText;
	
	[SerializeField]
	private SpriteText positionText;
	
	[SerializeField]
	private SpriteText salaryText;
	
	[SerializeField]
	private SpriteText energyPercent;
	
	[SerializeField]
	private SpriteText happinessPercent;
	
	[SerializeField]
	private SpriteText PositivesPercent;
	
	[SerializeField]
	private UISlider energySlider;
	
	[SerializeField]
	private UISlider happinessSlider;
	
	[SerializeField]
	private UISlider PositivesSlider;
	
	[SerializeField]
	private UIButton leaveNestButton;
	
	/// <summary>
	/// The tapped button name "0" to "5" is used as the index into getAllCharacters and into the
	/// captured materials.
	/// </summary>
	[SerializeField]
	private UIButton[] CharacterChangeButtons = new UIButton[6];
	
	[SerializeField]
	private SimpleSprite[] CharacterChangeImages = new SimpleSprite[6];
	#endregion
	
	#region Private Vars
	/// <summary>
	/// Captured head textures and their materials, indexed like getAllCharacters; they are made on
	/// each bring-in and destroyed in CleanUp.
	/// </summary>
	private Texture2D[] CharacterChangeTextures = new Texture2D[6];
	private Material[] CharacterChangeMaterials = new Material[6];
	
	/// <summary>
	/// HUD top bar character sprite, whose material is swapped to the captured head while the panel
	/// captures.
	/// </summary>
	private GameObject hudCharacter;
	
	private HouseGame _houseGame;
	private Character _selectedCharacter;
	#endregion
	
	#region Overrides
	public override void Init()
	{
		base.Init();
		GameObject lookForHouse = GameObject.Find("HouseGame");
		if (lookForHouse != null)
		{
			_houseGame = lookForHouse.GetComponent<HouseGame>();
		}
		hudCharacter = GameObject.Find("House GUI/EZGui Camera/Screen Placement/HUD/TopBarPanel/TopBarBack/Character");
		// Stays hidden until RefreshStats shows a kid who is ready to leave.
		leaveNestButton.Hide(true);
	}
	
	public override void OnBringIn()
	{
		base.OnBringIn();
		SetUpStats();
	}
	
	/// <summary>
	/// Leaves only the current character's store model active and resets the HUD sprite, then
	/// destroys the captured textures and materials.
	/// </summary>
	public override void OnDismiss()
	{
		// The pictures may not be done: set things back to normal before their materials go.
		foreach (Character c in _houseGame.getAllCharacters())
			c.storeCharacter.SetActive(c == globalDataModel.CurrentCharacter);
		hudCharacter.GetComponent<SimpleSprite>().Color = Color.white;
		hudCharacter.renderer.material = characterMaterial;
		// CleanUp runs after the HUD reset, so the sprite no longer uses a material that is about
		// to be destroyed.
		CleanUp();
		base.OnDismiss();
	}
	
	protected override void ButtonPressed(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		UIButton theButt = ptr.targetObj as UIButton;
		
		if (theButt == null || !theButt.enabled)
			return;
		
		switch (theButt.name.ToLower())
		{
		case "0":
			HandleCharacterButtonPressed(0);
			break;
		case "1":
			HandleCharacterButtonPressed(1);
			break;
		case "2":
			HandleCharacterButtonPressed(2);
			break;
		case "3":
			HandleCharacterButtonPressed(3);
			break;
		case "4":
			HandleCharacterButtonPressed(4);
			break;
		case "5":
			HandleCharacterButtonPressed(5);
			break;
		case "leavenestbutton":
			LeaveNestButtonPressed();
			break;
		default:
			break;
		}
	}
	#endregion
	
	/// <summary>
	/// DestroyImmediate frees the runtime textures and materials at once, and the slots are nulled
	/// so the next bring-in starts empty.
	/// </summary>
	private void CleanUp()
	{
		for (int i=0; i<CharacterChangeTextures.Length; ++i)
		{
			if (CharacterChangeTextures[i] != null)
			{
				Object.DestroyImmediate(CharacterChangeTextures[i]);
				CharacterChangeTextures[i] = null;
			}
		}
		
		for (int i=0; i<CharacterChangeMaterials.Length; ++i)
		{
			if (CharacterChangeMaterials[i] != null)
			{
				Object.DestroyImmediate(CharacterChangeMaterials[i]);
				CharacterChangeMaterials[i] = null;
			}
		}
	}
	
	private void LeaveNestButtonPressed()
	{
		// Only a kid opens LeaveNestPanel, matching RefreshStats, which shows the button only for
		// a kid ready to leave.
		if (_selectedCharacter.CharacterType == CharacterTypes.Kid)
		{
			UIPanelManager.instance.BringIn("LeaveNestPanel");
			// The panel just brought in is fetched as the current panel and given the selected
			// child.
			LeaveNestPanel lnp = UIPanelManager.instance.CurrentPanel as LeaveNestPanel; 
			Debug.Log( "(_selectedCharacter == null)? " + (_selectedCharacter == null) + "  Type: " + _selectedCharacter.GetType() + 
			          "    ((_selectedCharacter as ChildCharacter) == null)? " + ((_selectedCharacter as ChildCharacter) == null));
			
			if (lnp != null)
			{
				lnp.Init(_selectedCharacter as ChildCharacter);
			}
		}
		else
		{
			Debug.LogError("LeaveNestButtonPressed got called while the selected character in the stats panel is not a child.");
		}
	}
	
	private void SetUpStats()
	{
		_selectedCharacter = globalDataModel.CurrentCharacter;
		
		int buttonIndex = 0;
		List<Character> allChars = _houseGame.getAllCharacters();
		// buttonIndex stays 0 if the current character is not in the list, so its picture then
		// lands in slot 0.
		for (int i=0; i<allChars.Count; ++i)
		{
			if (allChars[i] == _selectedCharacter)
			{
				buttonIndex = i;
				break;
			}
		}
		
		EZGUIController.PointCameraAtHead(_selectedCharacter);
		
		// ReadPixels copies from RenderTexture.active, so the render texture is made active first;
		// the lower-left 128x128 pixels are read.
		RenderTexture.active = characterRender;
		CharacterChangeTextures[buttonIndex] = new Texture2D(128, 128, TextureFormat.ARGB32, false);
		CharacterChangeTextures[buttonIndex].ReadPixels(new Rect(0.0f, 0.0f, 128, 128), 0, 0);
		CharacterChangeTextures[buttonIndex].Apply();
		CharacterChangeMaterials[buttonIndex] = new Material(Shader.Find("Mobile/Transparent/Flat"));
		CharacterChangeMaterials[buttonIndex].SetTexture("_MainTex", CharacterChangeTextures[buttonIndex]);
		
		RefreshStats(_selectedCharacter, CharacterChangeMaterials[buttonIndex]);
		
		// The grey tint with the captured head stays on the HUD sprite until the coroutine
		// restores white and the saved material.
		hudCharacter.GetComponent<SimpleSprite>().Color = new Color(0.5f, .5f, .5f, 1.0f);
		hudCharacter.renderer.material = CharacterChangeMaterials[buttonIndex];
		
		// The other heads need extra frames to render, so they are captured in a coroutine.
		StartCoroutine(SetUpChangeCharacterButtons());
	}
	
	/// <summary>
	/// If the index exceeds the character count, the exception is caught and only logged. A
	/// material slot that is still null leaves the current picture in place, because RefreshStats
	/// skips a null material.
	/// </summary>
	private void HandleCharacterButtonPressed(int index)
	{
		string s = string.Empty;
		_selectedCharacter = null;
		Material mat = null;
		try
		{
			_selectedCharacter = _houseGame.getAllCharacters()[index];
			mat = CharacterChangeMaterials[index];
		}
		catch (System.Exception e)
		{
			if (e != null)
				s = e.Message;
		}
		
		if (_selectedCharacter != null)
		{
			RefreshStats(_selectedCharacter, mat);
		}
		else
		{
			Debug.Log("Failed to get a non null Character: " + (_selectedCharacter == null) + " and/or Material: " + (mat == null) + " in StatsDelegate.  If an exception was thrown getting them here it is: " + s);
		}
	}
	
	private System.Collections.IEnumerator SetUpChangeCharacterButtons()
	{
		// Waits one frame before hiding buttons and capturing.
		yield return(0);
		
		// Go through and show a button a character, hide the rest.
		List<Character> chars = _houseGame.getAllCharacters();
		for (int i=0; i<6; ++i)
		{
			// Buttons beyond the character count are hidden; with three characters, buttons 3 to 5
			// hide.
			CharacterChangeButtons[i].Hide(i >= chars.Count);
		}
		
		// Move the camera and get the pictures.
		GameObject currentObj = _selectedCharacter.storeCharacter;
		// For each other character: hide the model shown before, show this one and aim the camera.
		// Then wait a frame so the render texture updates, and copy 128x128 pixels into a new
		// texture and material in slot i.
		for (int i=0; i<chars.Count; ++i)
		{
			if(chars[i] != _selectedCharacter)
			{
				if (currentObj != null)
					currentObj.SetActive(false);
				
				currentObj = chars[i].storeCharacter;
				currentObj.SetActive(true);
				
				EZGUIController.PointCameraAtHead(chars[i]);
				yield return(0);
				RenderTexture.active = characterRender;
				
				Rect headImageRect = new Rect(0, 0, 128, 128);
				
				CharacterChangeTextures[i] = new Texture2D((int)headImageRect.width, (int)headImageRect.height, TextureFormat.ARGB32, false);
				CharacterChangeTextures[i].ReadPixels(headImageRect, 0, 0);
				CharacterChangeTextures[i].Apply();
				CharacterChangeMaterials[i] = new Material(Shader.Find("Mobile/Transparent/Flat"));
				CharacterChangeMaterials[i].SetTexture("_MainTex", CharacterChangeTextures[i]);
			}
			// The current character's slot reuses the material made in SetUpStats, since the loop
			// skips capturing it.
			CharacterChangeImages[i].SetMaterial(CharacterChangeMaterials[i]);
			CharacterChangeImages[i].SetLowerLeftPixel(Vector2.zero);
			CharacterChangeImages[i].SetPixelDimensions(128, 128);
		}
		
		// Set things back to normal.
		currentObj.SetActive(false);
		currentObj = _selectedCharacter.storeCharacter;
		currentObj.SetActive(true);
		
		hudCharacter.GetComponent<SimpleSprite>().Color = Color.white;
		hudCharacter.renderer.material = characterMaterial;
		
		EZGUIController.PointCameraAtHead(_selectedCharacter);
		
		// A null material keeps the picture already set; this call only refreshes the texts after
		// capturing.
		RefreshStats(_selectedCharacter, null);
	}
	
	private void RefreshStats(Character statsChar, Material charMat)
	{
		if (charMat != null)
		{
			characterImage.SetMaterial(charMat);
		}
		
		characterImage.SetLowerLeftPixel(Vector2.zero);
		characterImage.SetPixelDimensions(128, 128);
		
		// Career, position and salary are read only when Position is set; otherwise all three show
		// N/A.
		if (statsChar.Position != null)
		{
			careerText.Text 	= statsChar.Career.name;
			positionText.Text 	= statsChar.Position.name;
			salaryText.Text 	= statsChar.Position.rate + " coins";
		}
		else
		{
			careerText.Text 	= "N/A";
			positionText.Text 	= "N/A";
			salaryText.Text 	= "N/A";
		}
		
		// Kids show fixed bank, kids and married values, and their readyToLeave flag decides the
		// leave-nest button; adults show the household balance.
		if (statsChar.CharacterType == CharacterTypes.Kid)
		{
			bankText.Text = "0 coins";
			kidsText.Text = "0";
			marriedText.Text = "no";
			
			if ((statsChar as ChildCharacter).readyToLeave)
			{
				leaveNestButton.Hide(false);
			}
			else
			{
				leaveNestButton.Hide(true);
			}
		}
		else
		{
			bankText.Text = globalDataModel.houseHold.BankBalance + " coins";
			kidsText.Text = statsChar.NumKids + "";
			if (statsChar.IsMarried)
			{
				marriedText.Text = "yes";
			}
			else
			{
				marriedText.Text = "no";
			}
			leaveNestButton.Hide(true);
		}
		
		nameText.Text = statsChar.Profile.Name;
		
		energyPercent.Text		= statsChar.Energy 		+ "%";
		happinessPercent.Text	= statsChar.Happiness 	+ "%";
		PositivesPercent.Text	= statsChar.Positives 	+ "%";
		
		// Stats are percent values scaled to the slider's 0 to 1 range; Energy 75 shows "75%" and
		// a slider value of 0.75.
		energySlider.Value		= statsChar.Energy 		/ 100.0f;
		happinessSlider.Value	= statsChar.Happiness 	/ 100.0f;
		PositivesSlider.Value	= statsChar.Positives 	/ 100.0f;
	}
}
