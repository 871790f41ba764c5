using UnityEngine;

// Keeps its GameObject alive across scene loads.
public class DontDestroyOnLoad : MonoBehaviour
{
	void Awake()
	{
		Object.DontDestroyOnLoad( gameObject );
	}
}
