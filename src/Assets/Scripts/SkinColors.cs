/*
 * Fixed palette of four opaque RGBA skin colors, indexed 0 to 3.
 */
using UnityEngine;

public class SkinColors  {
	
	public static Color32[] Colors = new Color32[]{   new Color32(232, 184, 143, 255),
		new Color32(236, 199, 122, 255),
		new Color32(195, 135, 76, 255),
		new Color32(90, 59, 29, 255)
	};
}
