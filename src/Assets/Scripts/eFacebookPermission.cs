/// <summary>
/// Maps a permission status string to 1 for granted, -1 for declined, 0 otherwise.
/// </summary>
public class eFacebookPermission {

	public const int declined = -1;
	public const int unknown = 0;
	public const int granted = 1;

	public static int GetStatus(string status)
	{
		if (status == "granted")
		{
			return granted;
		}
		if (status == "declined")
		{
			return declined;
		}
		return unknown;
	
	}

}
