/*
 * Shows the four insurance types as buttons and buys the one tapped. On bring-in, each type's
 * button, found by a child named after the type, is labelled with its price and disabled if
 * already held. A tap maps the button's name back to a type and checks the funds. It then asks the
 * data model to purchase, and the callback spends the payment, records the type, updates its timed
 * payment and quests, and relabels the button.
 */
using UnityEngine;

// Brought in by the services panel: a button for each insurance, which buys it; a held insurance is shown as such.
public class InsurancePanel : AFUIPanel
{
	public static readonly InsuranceType[] TYPES = { InsuranceType.HOME_INSURANCE, InsuranceType.CAR_INSURANCE, InsuranceType.MOTORCYCLE_INSURANCE, InsuranceType.LIFE_INSURANCE };

	public override void OnBringIn()
	{
		base.OnBringIn();
		foreach( InsuranceType type in TYPES )
		{
			ShowInsurance( type );
		}
	}

	private void ShowInsurance( InsuranceType type )
	{
		// Each type needs a child object named exactly type.name.
		UIButton button = transform.Find( type.name ).GetComponent<UIButton>();
		bool held = globalDataModel.houseHold.hasInsuranceType( type );
		// A type paying 50 every 7 days reads "...: 50 coins every 7 days", with " (held)"
		// appended when the household holds it.
		button.Text = type.displayName + ": " + type.payment + " coins every " + type.paymentInterval + " days" + ( held ? " (held)" : "" );
		button.controlIsEnabled = !held;
	}

	protected override void ButtonPressed( ref POINTER_INFO ptr )
	{
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP )
		{
			return;
		}

		UIButton tempButton = ptr.targetObj as UIButton;
		// Taps on buttons whose names match no type give null and are ignored.
		InsuranceType type = tempButton == null ? null : InsuranceType.getTypeByName( tempButton.name );
		if( type == null )
		{
			return;
		}

		// Funds are only checked here; the money is spent in the callback, after the request
		// succeeds.
		if( !globalDataModel.houseHold.CanAffordToSpend( type.payment ) )
		{
			EZGUIController.AddPopup( "Purchase Denied", "You do not have enough money to purchase this item right now." );
			return;
		}
		globalDataModel.PurchaseInsurance( InsurancePurchased, type );
	}

	// the first payment is made now; the next fall due through the timed action
	private void InsurancePurchased( int errorVal, InsuranceType type )
	{
		// A nonzero error leaves the money and the held types unchanged.
		if( errorVal != 0 )
		{
			EZGUIController.AddPopup( "Purchase Failed", "Your purchase of " + type.displayName + " did not go through." );
			return;
		}

		globalDataModel.houseHold.SpendMoney( type.payment );
		globalDataModel.houseHold.addInsuranceType( type );
		// The timed action is looked up by this type's uid as a string.
		TimedActionManager.instance.getAction( TimedActionType.PAY_INSURANCE, type.uid.ToString() ).update();
		QuestManager.instance.HandleQuestRelatedAction( eQuestActionType.purchaseInsurance, type );
		ShowInsurance( type );
	}
}
