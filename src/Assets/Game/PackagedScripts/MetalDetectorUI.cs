using UnityEngine;

public class MetalDetectorUI : MonoBehaviour {
	public GameObject[] bars;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void gotoAndStop(int frame) {
		// Needs four bars; frame 2 shows bars 0-1, hides 2-3.
		for(int i=0; i<4; i++)
		{
			if(i > frame-1)
				bars[i].SetActive(false);
			else
				bars[i].SetActive(true);
		}
	}
}   
