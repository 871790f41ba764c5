/*
 * Lists the outfit style names as constants and collects all five in ALL.
 */
using System;

public class Styles {
	public const string CASUAL = "casual";
	public const string EVENING = "evening";
	public const string MODEST = "modest";
	public const string PUNK = "punk";
	public const string SUMMER = "summer";

	/// <summary>
	/// Keeps the same order as the constants above.
	/// </summary>
	public static String[] ALL = new String[] {
			CASUAL,
			EVENING,
			MODEST,
			PUNK,
			SUMMER
		};
}
