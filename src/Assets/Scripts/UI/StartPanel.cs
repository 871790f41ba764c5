/*
 * First screen. It hides the start button, shows a connecting message and asks the data model for
 * version and service status. A required update or an unavailable service shows a popup with an
 * empty list of button labels; otherwise LoginPanel is brought in.
 */
using System;

using UnityEngine;

public class StartPanel : AFUIPanel
{
  [SerializeField]
  protected SpriteText connectingToServerText;
  [SerializeField]
  protected UIButton startButton;

  [SerializeField]
  private SimpleSprite bkgscreen;
  
  public bool stretchBackground;

  #region MonoBehavior
    override public void Start()
    {
      base.Start();
  
      startButton.Hide(true);
      connectingToServerText.Hide(false);
  
      // Without a data model, no check runs and the connecting text stays.
      if( globalDataModel != null )
      globalDataModel.CheckVersionStatus( VersionStatusHandler );      

      if( stretchBackground && bkgscreen)
      {
        bkgscreen.PixelSize = new Vector2(Screen.width, Screen.height);
      }
      
      GATrackingSingleton.PageViewEvent("StartPage");
    }
  #endregion

    protected void VersionStatusHandler( bool serviceAvailable, bool updateRequired, string instructions )
    {
      Debug.Log("Version/Service Check Results: \n serviceAvailable: " + serviceAvailable + "\n updateRequired: " + updateRequired + "\n instructions: " + instructions);
      OCTrackingSingleton.PageView(TrackingEvent.OCPV_GAME_LOADED);
      if( updateRequired )
      {
        // With an empty list of button labels, the player stays on this popup.
        EZGUIController.AddPopup("Sorry", "\n\n\nAn update is required.\n\n" + instructions, new string[0]);
      }
      else if( !serviceAvailable )
      {
        EZGUIController.AddPopup("Sorry", "\n\n\n\nLogin service is unavailable at this time.", new string[0]);
      }
      else
      {
        connectingToServerText.Hide(true);
        UIPanelManager.instance.BringIn("LoginPanel", UIPanelManager.MENU_DIRECTION.NONE);
      }
    }

    /// <summary>
    /// Leads to the same LoginPanel that a passed version check brings in.
    /// </summary>
    public void StartButtonPressed()
    {
      Debug.Log("start pressed");
      UIPanelManager.instance.BringIn("LoginPanel", UIPanelManager.MENU_DIRECTION.NONE);
    }
}
