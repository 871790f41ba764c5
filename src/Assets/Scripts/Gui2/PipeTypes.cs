/// <summary>
/// Names the two pipe shapes, straight (I) and elbow (L), used by the tiles and the solution XML.
/// </summary>
public class PipeTypes {
	public const string I = "I"; 
	public const string L = "L";
}
