/*
 * Holds one job position's pay rate, promotion requirement, level and name, filled from an
 * XMLNode.
 */
using System;

public class Position
{
	public int rate;
	public int promotionRequirement;
	public int level;
	public string name;

	/// <summary>
	/// Each attribute is optional, and an absent one leaves its field unchanged (0 or null on a new
	/// instance). Numeric ones must parse as integers.
	/// </summary>
	public void InitFromXML(XMLNode xml)
	{
		if (xml.attributes.ContainsKey("rate"))
		{
			rate = Convert.ToInt32(xml.attributes["rate"]);
		}
		if (xml.attributes.ContainsKey("promotionRequirement"))
		{
			promotionRequirement = Convert.ToInt32(xml.attributes["promotionRequirement"]);
		}
		if (xml.attributes.ContainsKey("level"))
		{
			level = Convert.ToInt32(xml.attributes["level"]);
		}
		if (xml.attributes.ContainsKey("name"))
		{
			name = xml.attributes["name"];
		}
	}

	public override string ToString()
	{
		return "Position:" + name + " level:" + level + " rate:" + rate + " promotion:" + promotionRequirement;
	}
}
