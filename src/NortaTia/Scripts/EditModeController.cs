/*
 * Shows and hides the edit-mode exit and placement buttons, moves the placement buttons on screen,
 * and forwards exit, rotate and sell to HouseGame. Start must run before MovePlacment, because it
 * caches the placement component and gives it the GUI camera.
 */
using UnityEngine;

public class EditModeController : MonoBehaviour {
	
	[SerializeField]
	protected UIButton exitButton;
	
	[SerializeField]
	protected UIPanelBase placementButtons;
	
	 EZScreenPlacement placement;

	HouseGame houseGame;
	// Use this for initialization
	void Start () 
	{
		houseGame = GameObject.Find("HouseGame").GetComponent<HouseGame>();
		placement = placementButtons.GetComponent<EZScreenPlacement>();
		placement.renderCamera = GameObject.Find("House GUI/EZGui Camera").GetComponent<Camera>();
	}
	
	/// <summary>
	/// Shows or hides both groups together; ShowExit and ShowPlacment change only one.
	/// </summary>
	public void ShowEdit(bool show)
	{
		placementButtons.gameObject.SetActive(show);
		exitButton.gameObject.SetActive(show);
	}
	
	public void ShowExit(bool show)
	{
		exitButton.gameObject.SetActive(show);
	}
	
	public void ShowPlacment(bool show)
	{
		placementButtons.gameObject.SetActive(show);
	}
	
	/// <summary>
	/// Sets the screen position with z fixed at 0, then repositions at once.
	/// </summary>
	public void MovePlacment(float x, float y)
	{
		placement.screenPos = new Vector3(x,y,0);
		placement.PositionOnScreen();
	}
	
	public void Exit()
	{
		houseGame.ExitEdit();
	}
	
	public void Rotate()
	{
		houseGame.RotateItem();
	}
	
	public void Sell()
	{
		houseGame.SellItem();
	}
}
