/*
 * Removes any FootprintComponent from the object when it starts.
 */
using UnityEngine;

public class Newspaper : MonoBehaviour
{
	void Start()
	{
		if (GetComponent<FootprintComponent>())
		{
			Destroy(GetComponent<FootprintComponent>());
		}
	}
}
