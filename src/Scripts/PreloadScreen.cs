/*
 * Loading overlay. At Start it sizes the background GUITexture to fill the screen, or to fit
 * inside it at its own aspect ratio and centred. When a level other than 0 or 3 loads, it hides
 * the loading text, the spinner and its own GameObject.
 */
using UnityEngine;

public class PreloadScreen : MonoBehaviour
{
	[SerializeField] private GUITexture backgound;
	[SerializeField] private GameObject loadingText;
	[SerializeField] private SpinnySprite loadingGraphic;	
    public bool stretchBackground;

	private void Awake()
	{
		
	}
	
	private void Start()
	{
		if (backgound == null ||
            loadingText == null || 
            loadingGraphic == null)
		{
			// Missing references are only logged; execution carries on and the next line reads
			// backgound.texture.
			Debug.Log("Component References Not Set Up In Preload Screen");
		}	
        
        Rect pos = new Rect(0, 0, backgound.texture.width, backgound.texture.height);
        
        if(stretchBackground == true)
        {
            pos.width = Screen.width;
            pos.height = Screen.height;
        }
        else
        {
            // Example: a 2048x1024 texture on a 1024x768 screen has ratio 2. Width is capped to
            // 1024 and height becomes 512, which fits, so x = 0 and y = 384 - 256 = 128.
            float ratio = (float)backgound.texture.width / (float)backgound.texture.height;
            
            if(backgound.texture.width > Screen.width)
            {
                pos.width = Screen.width;
                pos.height = pos.width / (ratio);
            }
            
            // This runs even when the width was not capped, so tall textures are also shrunk to
            // the screen height.
            if(pos.height > Screen.height)
            {
                pos.height = Screen.height;
                pos.width = pos.height * ratio;
            }
            
            // Screen.width / 2 is integer division, so an odd screen size loses half a pixel of
            // centring.
            pos.x = Screen.width  / 2 - pos.width  / 2;
            pos.y = Screen.height / 2 - pos.height / 2;
        }
        
        backgound.pixelInset = pos;
	}
	
	private void OnLevelWasLoaded(int level)
    {
		// Level indices 0 and 3 keep the screen up; any other index hides it.
		if (level != 0 && level != 3)
		{
			loadingText.SetActive(false);
			loadingGraphic.gameObject.SetActive(false);
        	gameObject.SetActive(false);
		}
    }
}
