/*
 * Encodes garden plot growth stages as ints and converts them to and from strings of the form
 * "garden:<stage>".
 */
using System;

public class ePlantStage
{
	public const int invalid = -1;
	public const int emptyPlot = 0;
	public const int sprout = 1;
	public const int growing = 2;
	public const int full = 3;
	public const int witheredStart = 4;
	public const int witheredComplete = 5;
	public const int undetermined = 6;

	/// <summary>
	/// Aliases share values, so DIRT equals emptyPlot, and FINISHED and BLOOM both equal full.
	/// </summary>
	public const int DIRT = emptyPlot;
	public const int SEED = sprout;
	public const int FINISHED = full;
	public const int BLOOM = full;
	public const int WILTED = witheredStart;
	public const int WILTED_DONE = witheredComplete;
	
	public static string getNameByType(int type, string plant = "")
	{
		string result = "garden:";
		switch (type)
		{
		case emptyPlot:
				result += "garden";
				break;
		case sprout:
				result += "sprout";
				break;
		case growing:
				result += "growing";
				if (plant != string.Empty)
				{
					result += plant;
				}
				break;
		case full:
				// For full, the plant name must resolve through PlantSeedType.getPlantByName;
				// flower names are lowercased, e.g. "Rose" gives "garden:rose".
				if (PlantSeedType.getPlantByName(plant).category == PlantSeedType.CATEGORY_FLOWER)
					plant = plant.ToLower();
					
            result += plant;
				break;
		case witheredStart:
				result += "withered1";
				break;
		case witheredComplete:
				result += "withered2";
				break;
			default:
				result = string.Empty;
				break;
		}
		return result;
	
	}

	/// <summary>
	/// Order matters: the exact empty and withered names are checked before the catch-all "garden:"
	/// test, so any other garden: string, such as a plant name, reads as full.
	/// </summary>
	public static int getTypeByName(string type)
	{
		string sType = type.ToLower();
		if (sType == "garden:garden") return emptyPlot;
		if (sType.Contains("sprout")) return sprout;
		if (sType.Contains("growing")) return growing;
		if (sType == "garden:withered1") return witheredStart;
		if (sType == "garden:withered2") return witheredComplete;
		if (sType.Contains("garden:")) return full;
		return invalid;
	}
}
