/*
 * Holds one CharacterProfile that each tap changes. The sex buttons start a fresh profile, and the
 * look buttons step one field through the count Settings gives for the current sex. The text is
 * redrawn after each change. Done requires a name, stores the profile on GlobalDataModel and
 * brings in SelectCareerPanel.
 */
using UnityEngine;

// Makes the player's character: name, sex and look (body, hair, outfit, accessory); the career is chosen next.
// The character is posted with the household once the house is chosen (SelectHomeTypePanel).
public class CreateCharacterPanel : AFUIPanel
{
    [SerializeField]
    protected UITextField nameEntry;
    [SerializeField]
    protected SpriteText lookText;

    private CharacterProfile _profile;

    /// <summary>
    /// Each bring-in starts a new profile and an empty name, so an earlier attempt is not carried
    /// over.
    /// </summary>
    public override void OnBringIn() {
      base.OnBringIn();
      _profile = new CharacterProfile();
      nameEntry.Text = string.Empty;
      ShowLook();
    }

    protected override void ButtonPressed(ref POINTER_INFO ptr) {
      // Only taps count; other pointer events are ignored.
      if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)  return;

      UIButton btn = ptr.targetObj as UIButton;
      if (btn == null || !btn.enabled)    return;

      // Read before the switch; it picks which Settings count the look buttons cycle through.
      bool male = _profile.Sex == (int)GlobalConstants.Characters.Male;
      // Names are compared in lower case, so the buttons' capitalisation does not matter.
      switch(btn.name.ToLower())
      {
      case "malebutton":
        SetSex((int)GlobalConstants.Characters.Male);
        break;
      case "femalebutton":
        SetSex((int)GlobalConstants.Characters.Female);
        break;
      case "bodybutton":
        _profile.BodyType = Next(_profile.BodyType, male ? Settings.ADULT_MALE_BODY_NUM : Settings.ADULT_FEMALE_BODY_NUM);
        break;
      case "hairbutton":
        _profile.HairStyle = Next(_profile.HairStyle, male ? Settings.ADULT_MALE_HAIR_STYLE_NUM : Settings.ADULT_FEMALE_HAIR_STYLE_NUM);
        break;
      case "outfitbutton":
        _profile.Outfit = Next(_profile.Outfit, male ? Settings.ADULT_MALE_OUTFIT_NUM : Settings.ADULT_FEMALE_OUTFIT_NUM);
        break;
      case "accessorybutton":
        _profile.Accessory = Next(_profile.Accessory, male ? Settings.ADULT_MALE_ACCESSORY_NUM : Settings.ADULT_FEMALE_ACCESSORY_NUM);
        break;
      case "donebutton":
        Done();
        // Returns without redrawing, as the default case does for buttons the panel does not know.
        return;
      default:
        return;
      }
      ShowLook();
    }

    // A new sex starts from the first of each look.
    private void SetSex(int sex) {
      _profile = new CharacterProfile();
      _profile.Sex = sex;
    }

    private static int Next(int index, int count) {
      // Steps through 1..count and wraps: with count 3, 1→2, 2→3, 3→1, and 0 gives 1.
      return index % count + 1;
    }

    private void ShowLook() {
      lookText.Text = (_profile.Sex == (int)GlobalConstants.Characters.Male ? "Male" : "Female")
        + "  body " + _profile.BodyType + "  hair " + _profile.HairStyle + "  outfit " + _profile.Outfit + "  accessory " + _profile.Accessory;
    }

    private void Done() {
      // Only an empty name is rejected.
      if (nameEntry.Text == string.Empty) {
        EZGUIController.AddPopup("Create Character", "Please enter a name for your character.");
        return;
      }

      _profile.Name = nameEntry.Text;
      globalDataModel.PlayerCharacterProfile = _profile;
      UIPanelManager.instance.BringIn("SelectCareerPanel");
    }
}
