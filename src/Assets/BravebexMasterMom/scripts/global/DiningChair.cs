/*
 * Shows whether a chair's food dish is active, and hides it when eaten.
 */
using UnityEngine;

public class DiningChair : MonoBehaviour
{
	public GameObject foodDish;

	public bool HasFood()
	{
		if (foodDish != null)
		{
			return foodDish.activeSelf;
		}
		return false;
	}

	public void EatFood()
	{
		foodDish.SetActive(false);
	}
}
