// How a family member looks: name, sex (0 male, 1 female) and the 1-based indices of body, hair, outfit and accessory.
public class CharacterProfile {
	private string _name;
	private int _sex;
	private int _bodyType = 1;
	private int _hairStyle = 1;
	private int _outfit = 1;
	private int _accessory = 1;

	public string Name {
		get { return _name; }
		set { _name = value; }
	}

	public int Sex {
		get { return _sex; }
		set { _sex = value; }
	}

	public int BodyType {
		get { return _bodyType; }
		set { _bodyType = value; }
	}

	public int HairStyle {
		get { return _hairStyle; }
		set { _hairStyle = value; }
	}

	public int Outfit {
		get { return _outfit; }
		set { _outfit = value; }
	}

	public int Accessory {
		get { return _accessory; }
		set { _accessory = value; }
	}
}
