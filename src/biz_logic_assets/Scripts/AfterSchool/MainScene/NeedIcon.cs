/*
 * Shows or hides a speech-bubble mesh whose texture is picked from a need's name. SetNeedIcon maps
 * the name to a path under Resources/Textures/WordBubble-, loads that texture, and shows the
 * bubble only when the load succeeds. Unknown names and missing textures leave the bubble hidden.
 */
using UnityEngine;

public class NeedIcon : MonoBehaviour {
	public MeshRenderer bubbleRenderer;

	Texture needIconTexture;

	void Start(){
		// This hides the bubble only if SetNeedIcon has not already loaded a texture, so a call
		// made before Start is not undone.
		if (bubbleRenderer != null && needIconTexture == null) {
			bubbleRenderer.enabled = false;
		}
	}

	public void HideBubble()
	{
		bubbleRenderer.enabled = false;
	}

	public void ShowBubble()
	{
		bubbleRenderer.enabled = true;
	}

	public void SetNeedIcon(NeedIconType need)
	{
		string texturename = "Textures/WordBubble-";
		bubbleRenderer.enabled = true;
		switch (need.name) {
			case "clean":
				texturename = texturename + "Clean";
				break;
			case "eat":
				texturename = texturename + "Eat";
				break;
			case "fitness":
				texturename = texturename + "Fitness";
				break;
			case "repair":
				texturename = texturename + "RepairHouse";
				break;
			case "repairAuto":
				texturename = texturename + "RepairAuto";
				break;
			case "interaction":
				texturename = texturename + "Interact";
				break;
			case "recreation":
				texturename = texturename + "Recreation";
				break;
			case "shower":
				texturename = texturename + "Shower";
				break;
			case "sleep":
				texturename = texturename + "Sleep";
				break;
			case "spendMoney":
				texturename = texturename + "SpendMoney";
				break;
			case "work":
				texturename = texturename + "Work";
				break;
			case "petFood":
				texturename = texturename + "PetFood";
				break;
			default:
				bubbleRenderer.enabled = false;
				return;
		}
		
		// For example, "repair" loads "Textures/WordBubble-RepairHouse" and "interaction" loads
		// "Textures/WordBubble-Interact".
		needIconTexture = Resources.Load(texturename, typeof(Texture)) as Texture;

		if (needIconTexture) {
			bubbleRenderer.material.mainTexture = needIconTexture;
			bubbleRenderer.enabled = true;
		} else {
			bubbleRenderer.enabled = false;
		}
	}  
}
