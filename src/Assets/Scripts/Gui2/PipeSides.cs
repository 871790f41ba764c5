/*
 * Names the four sides of a pipe cell and maps each side to its opposite.
 */
using UnityEngine;

public class PipeSides {
	
	public const string N = "N"; 
	public const string E = "E"; 
	public const string S = "S"; 
	public const string W = "W";
	
	/// <summary>
	/// Any other input logs an error and returns string.Empty.
	/// </summary>
	public static string getOpposite( string side ) {
		if ( side == N ) {
			return S;
		}
		else if ( side == E ) {
			return W;
		}
		else if ( side == S ) {
			return N;
		}
		else if ( side == W ) {
			return E;
		}
		else {
			Debug.LogError( "Error: invalid input: " + side );
			return string.Empty;
		}
	}
}
