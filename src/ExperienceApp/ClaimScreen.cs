using UnityEngine;

// Brought in by DisasterManager when the household holds the current disaster's insurance: the claim settles it.
public class ClaimScreen : AFUIPanel
{
	[SerializeField]
	protected SpriteText _claimText;

	public override void OnBringIn()
	{
		base.OnBringIn();
		DisasterType disaster = DisasterManager.instance.currentDisaster;
		_claimText.Text = disaster.title + "\nYour " + disaster.insuranceType.displayName + " covers the repair of this item.";
	}

	protected override void ButtonPressed( ref POINTER_INFO ptr )
	{
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP )
		{
			return;
		}

		UIButton tempButton = ptr.targetObj as UIButton;
		if( tempButton != null && tempButton.name == "ClaimButton" )
		{
			DisasterManager.instance.fixDisaster( DisasterManager.instance.currentDisaster );
			UIPanelManager.instance.Dismiss();
		}
	}
}
