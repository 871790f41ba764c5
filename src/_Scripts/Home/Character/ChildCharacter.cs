using System;

/// <summary>
/// A child character; it shows no need icon and reports its own removal to the Household.
/// </summary>
public class ChildCharacter : Character {
	public bool readyToLeave = true;

	// Event used to tell the Household that the child has left
	public event Action<ChildCharacter> ChildLeaving;

	// Equivelant to a constructor
	public override void Init( AFCharacter source, CharacterProfile inProfile, Household houseHold ){
		// Type and career id are set after base.Init so these kid values replace whatever the base
		// assigned.
		base.Init( source, inProfile, houseHold );
		_characterType = CharacterTypes.Kid;
		_careerId = -1;
	}

	// Called independently of Init to not break XML load process.
	public void SetInitialValues( int positives, int energy )
	{
		_positives = positives;
		_energy = energy;
	}
	
	// Children show no need icon, so the bubble is always hidden.
	public override void UpdateNeedIcon()
	{
		if ( needBubble != null ){
			needBubble.HideBubble();
		}
	}
	
	/// <summary>
	///	Method used for removal of child character from scene.
	/// Triggers event to inform Household.
	/// </summary>
	public void RemoveChildCharacter(){
		// The Household is expected to subscribe to ChildLeaving and do the actual removal from
		// the scene.
		ChildLeaving( this );
	}
}
