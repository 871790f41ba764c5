/*
 * Shows the driving game's destination choice and a row of fuel sprites. When the panel comes in,
 * it reads the vehicle's available fuel from ItemStateManager, shows that many sprites and stores
 * the count. A tap on a destination button then either starts the drive through the shared
 * DrivingGameController or, with no fuel, swaps to the need-gas panel. Other taps fall back to
 * DrivingBasePanel's play-again and quit handling.
 */
using System;
using UnityEngine;

using DestType = DrivingDestinationType;

public class ChooseDrivingDestinationPanel : DrivingBasePanel 
{
	[SerializeField] 
	private SpriteRoot[] _gasSprites;
	
	private PackedSprite _storeSprite;
	private int _amountOfGas;

	
	public override void Init()
	{		
		base.Init();
	}
	
	public override void OnBringIn()
	{
		base.OnBringIn();		
		
		SetFuelLevel(ItemStateManager.instance.GetAvailableFuelForVehicleUID(this.drivingGameController.VehicleUID));
	}
	
	public override void OnDismiss()
	{
		base.OnDismiss();		
	}

	/// <summary>
	/// Accepts 0 up to the sprite count inclusive; outside that range it logs and leaves both the
	/// sprites and _amountOfGas unchanged. With 5 sprites and amount 3, all five hide, then indexes
	/// 0 to 2 show again.
	/// </summary>
	private void SetFuelLevel(int amount)
	{	
		if(amount < 0 || amount > this._gasSprites.Length)
		{
			Debug.LogError("Can't set fuel level " + amount + " because there aren't enough fuel chits, or its less than 0");
			return;
		}
		
		foreach (var sprite in _gasSprites)
		{
			sprite.Hide(true);
		}
		
		for (int i = 0; i < amount; i++)
		{
			_gasSprites[i].Hide(false);
		}
		
		_amountOfGas = amount;

	}
	
	protected override void ButtonPressed(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		
		UIButton btn = ptr.targetObj as UIButton;
		if (btn == null
		    || !btn.enabled)
		{
			return;
		}
	
		bool buttonHit = false;

		// Lowercasing and removing "button" lets a name such as "ToyStoreButton" match "toystore".
		string buttonName = btn.name.ToLower().Replace("button", string.Empty);
		
		switch (buttonName)
		{
			case "supermarket":
				OnChooseDestinationButton(DestType.SUPER_MARKET);
                buttonHit = true;
                break;
            case "toystore":
                OnChooseDestinationButton(DestType.TOY_STORE);
                buttonHit = true;
				break;
            case "hardwarestore":
                OnChooseDestinationButton(DestType.HARDWARE_STORE);
                buttonHit = true;
				break;
            case "gym":
                OnChooseDestinationButton(DestType.GYM);
                buttonHit = true;
                break;
            default:
                break;
        }
		
		if(!buttonHit)
		{
			base.ButtonPressed(ref ptr);
		}
	}

	private void OnChooseDestinationButton(DestType destinationType)
	{
		if(this._amountOfGas > 0)
		{	
			GATrackingSingleton.GenericEvent(TrackingEvent.DRIVING_GAME_DESTINATION_CHOSEN);
			UIPanelManager.instance.Dismiss();
			drivingGameController.OnDestinationChosen(destinationType);
		}
		else
		{
			UIPanelManager.instance.Dismiss();
			UIPanelManager.instance.BringIn("DrivingNeedGasPanel");
		}
	}

}
