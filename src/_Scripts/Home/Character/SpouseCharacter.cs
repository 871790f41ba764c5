using BrinoVia.WebServices.ReturnObjects;

public class SpouseCharacter : Character {

	// Equivelant to a constructor
	public override void Init( AFCharacter source, CharacterProfile inProfile, Household houseHold ){
		base.Init( source, inProfile, houseHold );
		// Set after base.Init so the spouse type replaces the base value; the enum is stored as an
		// int.
		_characterType = (int)GlobalConstants.CharacterType.Spouse;
	}

	// Called independently of Init to not break XML load process.
	public void SetInitialValues( int positives, int energy )
	{
		_positives = positives;
		_energy = energy;
	}
}
