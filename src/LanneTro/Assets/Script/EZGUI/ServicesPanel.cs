using UnityEngine;

/// <summary>
/// Hub panel that opens each service panel by the name of the button pressed.
/// </summary>
public class ServicesPanel : AFUIPanel 
{
	[SerializeField]
	protected UIButton _datingButton;	//dating service button
	
	//constructor, may need to make an init if variable initialization is needed
	public ServicesPanel() : base() { }
	
	
	public override void OnBringIn()
	{
		base.OnBringIn(); //NOTE: The base panel class automatically shuts down any other panel that's active
		// Only hides the button; nothing here shows it again.
		if ( globalDataModel.houseHold.Spouse != null )
		{
			_datingButton.Hide(true);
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
			// Labels must be lowercase because the name is lowercased. The strings passed to
			// BringIn must match the panel names UIPanelManager knows.
			case "realestatebutton":
				UIPanelManager.instance.BringIn("RealEstatePanel");
				break;
			case "insurancebutton":
				UIPanelManager.instance.BringIn("InsurancePanel");
				break;
			case "careerbutton":
				UIPanelManager.instance.BringIn("CareerPanel");
				break;
			case "datingbutton":
				UIPanelManager.instance.BringIn("DatingPanel");
				break;
			case "storkbutton":
				UIPanelManager.instance.BringIn("StorkPanel");
				break;
			default:
				//this might not be an error, as some buttons dont need to do anything
				break;
		}
		
	}
	
	private void ComingSoon()
	{
		EZGUIController.AddPopup("COMING SOON", "This feature will be available\nin a future update.");
	}
}
