/*
 * Checks that the three fields are filled, sends them to GlobalDataModel.CreateUser and waits for
 * the reply. On success, LoginPanel stores the login and CreateCharacterPanel is brought in;
 * otherwise the service's error is shown in a popup.
 */
using UnityEngine;

// Signs up a new user with a name, a password and an e-mail address; the character is made next.
public class CreateAccountPanel : AFUIPanel
{
    [SerializeField]
    protected UITextField userNameEntry;
    [SerializeField]
    protected UITextField passwordEntry;
    [SerializeField]
    protected UITextField emailEntry;
    [SerializeField]
    protected LoginPanel loginPanel;

    /// <summary>
    /// Blocks a second CreateUser while one is pending; the handler clears it first, whatever the
    /// result.
    /// </summary>
    private bool _createInProgress = false;

    public void CreateButtonPressed() {
      if (_createInProgress) return;

      // Only empty fields are rejected; a field of spaces passes.
      if (userNameEntry.Text == string.Empty || passwordEntry.Text == string.Empty || emailEntry.Text == string.Empty) {
        EZGUIController.AddPopup("Sign Up Error", "Please enter a username, a password\nand an e-mail address.");
        return;
      }

      _createInProgress = true;
      globalDataModel.CreateUser(userNameEntry.Text, passwordEntry.Text, emailEntry.Text, CreateUserCompleteHandler);
    }

    private void CreateUserCompleteHandler(int errorVal) {
      _createInProgress = false;
      if (errorVal == 0) {
        loginPanel.SaveSignUpLogin(userNameEntry.Text, passwordEntry.Text);
        UIPanelManager.instance.BringIn("CreateCharacterPanel");
      } else {
        // eBraveBexErrorLookup turns the code into text that follows "Your", as in "Your <text>.
        // Please try again.".
        string bodyErrorMessage = "Your " + BrinoVia.WebServices.Enums.eBraveBexErrorLookup.eBraveBexErrorToString((BrinoVia.WebServices.Enums.eBraveBexError)errorVal) + ".  Please try again.";
        EZGUIController.AddPopup("We're Sorry", bodyErrorMessage);
      }
    }
}
