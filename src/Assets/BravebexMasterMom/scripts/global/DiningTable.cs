/*
 * Toggles a table's child named "Food" (hidden at start), and SetTable turns on the first place
 * settings under it.
 */
using UnityEngine;

public class DiningTable : MonoBehaviour
{
	void Start()
	{
		ShowFood(false);
	}

	public void ShowFood(bool show)
	{
		Transform food = transform.FindChild("Food");
		if (food != null)
		{
			food.gameObject.SetActive(show);
		}
	}

	public void SetTable(int places)
	{
		Transform food = transform.FindChild("Food");
		if (food != null)
		{
			// Places beyond the number of settings are capped; e.g. 6 places with 4 settings
			// activates 4. Settings beyond the count are left as they were.
			int settings = Mathf.Min(food.childCount, places);
			int count = 0;
			foreach (Transform setting in food)
			{
				if (count >= settings)
				{
					break;
				}
				setting.gameObject.SetActive(true);
				count++;
			}
		}
	}
}
