/*
 * Lets the player choose a career. A tap on one of six career buttons looks the career up by id,
 * keeps it in _currentCareerSelection, and shows a confirmation popup with its name and
 * description and NO and YES buttons. YES reaches ConfirmHandler, which dismisses the popup, saves
 * the chosen career id and brings in SelectHomeTypePanel.
 */
using System;

public class SelectCareerPanel : AFUIPanel
{
  /// <summary>
  /// Holds the pending choice shared between ButtonPressed and ConfirmHandler; each later tap
  /// replaces it.
  /// </summary>
  protected Career _currentCareerSelection;

  protected override void ButtonPressed(ref POINTER_INFO ptr) {
    if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)  return;

    UIButton btn = ptr.targetObj as UIButton;
    if (btn == null || !btn.enabled)    return;

    switch(btn.name.ToLower())
    {
    case "computingbutton":
      _currentCareerSelection = CareerManager.GetCareerById((int)CareerType.eCareerType.COMPUTING);
      break;
    case "financebutton":
      _currentCareerSelection = CareerManager.GetCareerById((int)CareerType.eCareerType.FINANCE);
      break;
    case "jewelrybutton":
      _currentCareerSelection = CareerManager.GetCareerById((int)CareerType.eCareerType.JEWELRY);
      break;
    case "writingbutton":
      _currentCareerSelection = CareerManager.GetCareerById((int)CareerType.eCareerType.WRITING);
      break;
    case "fashionbutton":
      _currentCareerSelection = CareerManager.GetCareerById((int)CareerType.eCareerType.FASHION);
      break;
    case "artbutton":
      _currentCareerSelection = CareerManager.GetCareerById((int)CareerType.eCareerType.ART);
      break;
    default:
      // Returning here means an unknown button shows no popup and leaves the previous choice
      // untouched.
      return; // bad button tag.  Nothing to do
    }

    // The empty middle label has a null delegate; NO goes to CancelHandler and YES to
    // ConfirmHandler.
    EZGUIController.AddPopup("CONFIRM", _currentCareerSelection.name + ": \n\n" + _currentCareerSelection.description, new[] { "NO", "", "YES" }, new[] { new EZInputDelegate(this.CancelHandler), null, new EZInputDelegate(this.ConfirmHandler) });
  }

  protected void ConfirmHandler(ref POINTER_INFO ptr)
  {
    if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)  return;

    UIButton btn = ptr.targetObj as UIButton;
    if (btn == null || !btn.enabled) return;

    popupPanel.Dismiss();
    SelectCareer (_currentCareerSelection.id); 
  }
  
  private void SelectCareer(int careerType) {
    globalDataModel.SaveCareer(careerType);
    UIPanelManager.instance.BringIn("SelectHomeTypePanel");
  }
}
