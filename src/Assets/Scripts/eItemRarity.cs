/*
 * Converts item rarity between int codes and names. GetNameByType returns a capitalized name, or
 * an empty string for an unknown code. GetTypeByName matches case-insensitively and returns -1
 * when nothing matches.
 */
using System;
using UnityEngine;

public class eItemRarity : MonoBehaviour {
	public const int never = 0;
	public const int always = 1;
	public const int common = 2;
	public const int uncommon = 3;
	public const int rare = 4;

	public static string GetNameByType(int type)
	{
		string name = string.Empty;
		switch(type)
		{
			case never:
				name = "Never";
				break;
			case always:
				name = "Always";
				break;
			case common:
				name = "Common";
				break;
			case uncommon:
				name = "Uncommon";
				break;
			case rare:
				name = "Rare";
				break;
			default:
				break;
		}
		return name;
	}

	/// <summary>
	/// Calls ToLower first, so a null name throws.
	/// </summary>
	public static int GetTypeByName(string type)
	{
		string smtype = type.ToLower();
		if (smtype == "never")
		{
			return never;
		}
		if (smtype == "always")
		{
			return always;
		}
		if (smtype == "common")
		{
			return common;
		}
		if (smtype == "uncommon")
		{
			return uncommon;
		}
		if (smtype == "rare")
		{
			return rare;
		}
		return -1;
	}
}
