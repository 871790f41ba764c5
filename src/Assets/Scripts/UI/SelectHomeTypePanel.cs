/*
 * Lets the player pick a house style, the step that follows career choice. A tap on one of four
 * house buttons takes the matching entry of HouseType.allTypes and asks for confirmation. YES
 * stores its id on the household and posts the user data. While the post is pending, controls are
 * disabled. On success the panel is dismissed, default house data is set up and game loading
 * starts; on failure controls come back and the error is logged.
 */
using System;

public class SelectHomeTypePanel : AFUIPanel
{
    private HouseType _houseType;

  #region IUiPanel
    protected override void ButtonPressed( ref POINTER_INFO ptr )
    {
      if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) return;

      UIButton btn = ptr.targetObj as UIButton;
      // controlIsEnabled is false while a post is pending, so house taps are ignored then.
      if (btn == null || !btn.enabled || !controlIsEnabled)    return;

      switch( btn.name.ToLower() ) // switches are case sensitive
      {
      case "capebutton":
        // The enum value serves as the index into allTypes.
        _houseType = HouseType.allTypes[(int)HouseType.eHouseType.CAPE];
        break;
      case "ranchbutton":
        _houseType = HouseType.allTypes[(int)HouseType.eHouseType.RANCH];
        break;
      case "modernbutton":
        _houseType = HouseType.allTypes[(int)HouseType.eHouseType.MODERN];
        break;
      case "victorianbutton":
        _houseType = HouseType.allTypes[(int)HouseType.eHouseType.VICTORIAN];
        break;
      default:
        return;
      }

      EZGUIController.AddPopup("CONFIRM", _houseType.name + ": \n\n" + _houseType.description, new[] {"NO", "", "YES"}, new[] {new EZInputDelegate(CancelHandler), null, new EZInputDelegate(ConfirmHandler)});
    }

    protected void ConfirmHandler(ref POINTER_INFO ptr)
    {
      if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) return;

      UIButton btn = ptr.targetObj as UIButton;
      if (btn == null || !btn.enabled) return;
      popupPanel.Dismiss();
      SelectHouse(_houseType.id);      
    }
    #endregion
    
    
    private void SelectHouse(int houseType) {
        globalDataModel.houseHold.HouseType = houseType;
        // Disabled before posting and re-enabled only on failure.
        controlIsEnabled = false;
        globalDataModel.PostUserData(PostResult);
    }
    private void PostResult(int errorVal) {
        // Zero counts as success.
        if (errorVal == 0) {
            UIPanelManager.instance.Dismiss();
          
            //set up default house first
            SetupDefaultHouse();

            // Defaults are created before loading starts.
            globalDataModel.StartLoadingTheGame();
        } else {
            UnityEngine.Debug.LogError("t#result.Erroval is: " + errorVal);
            controlIsEnabled = true;
            UnityEngine.Debug.LogError("postResult Error in HouseSelect gui state... Error was: " + BrinoVia.WebServices.Enums.eBraveBexErrorLookup.eBraveBexErrorToString((BrinoVia.WebServices.Enums.eBraveBexError)errorVal));
        }
    }
    protected void SetupDefaultHouse() {
        TimedActionManager.instance.createAndPostNewUserDefaults();
        globalDataModel.AddDefaultOwnedAndActiveItemsToDatabase();
        globalDataModel.AddCurrentPlayerClothingSelectionsToDatabase();
    }

}
