using BrinoVia.WebServices.ReturnObjects.Structs;

// A grown child who has left the household (college, work, or married to a friend's child).
public class TeenProfile : CharacterProfile {

	public class CharacterType {
		public const int College = 3;
		public const int Job = 4;
		public const int Spouse = 5;
	}

	public int characterType;

	// Facebook id of the friend whose child this one married (0 when not married).
	public long FriendID;

	public void InitFromWebServiceData( CharacterData data, long partnerFacebookId )
	{
		Name = data.Name;
		Sex = data.Gender;
		BodyType = data.BodyType;
		HairStyle = data.HairStyle;
		Outfit = data.Outfit;
		Accessory = data.Accessory;
		characterType = data.CharacterType;
		FriendID = partnerFacebookId;
	}
}
