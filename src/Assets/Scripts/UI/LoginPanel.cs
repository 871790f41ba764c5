/*
 * Drives the login screen: it logs in automatically from credentials kept in a binary file under
 * the persistent data path, or lets the player log in by name and password, connect through
 * Facebook, open sign-up, or create a throwaway account. Each web service request subscribes its
 * completion handler just before the async call, and each handler removes itself as its first
 * step. _savedLogin is loaded in Awake, read in OnEnable, and rewritten by SaveLoginInfo after
 * login results and account creation. The two views, loginGroup and loginForm, are shown and
 * hidden by setting their scale to one or zero.
 */
using System;
using System.Collections;
using BrinoVia.WebServices.Enums;
using BrinoVia.WebServices.ReturnObjects;
using UnityEngine;
using System.Text.RegularExpressions;
using System.IO;

public class LoginPanel : AFUIPanel
{
    [SerializeField]
    protected BraveBexFacebookConnector fbConnector;
    [SerializeField]
    protected BraveBexWebService webservice;

    [SerializeField]
    protected UITextField userNameEntry;
    [SerializeField]
    protected UITextField passwordEntry;

    [SerializeField]
    protected SpriteText tempResultText;

    [SerializeField]
    protected UIBtnChangePanel loginButton;
    [SerializeField]
    protected GameObject validateLoginSprite;

    [SerializeField]
    protected UIBtnChangePanel facebookLoginButton;

    [SerializeField]
    protected GameObject loginGroup;
    [SerializeField]
    protected GameObject loginForm;

    /// <summary>
    /// Holds the name passed to GetUserData after a Facebook login; it is also set from the entry
    /// field and by the test buttons.
    /// </summary>
    private string _userName;
    /// <summary>
    /// Set when a name-and-password or Facebook login request is sent. It is cleared on failure or
    /// cancel and left set on success, and while set it blocks a second LoginButtonPressed.
    /// </summary>
    private bool _loginInProgress;
    /// <summary>
    /// Lets TestLogin accept an all-digit username. It is set by the saved-fbid auto-login and by
    /// two test buttons, and nothing in this class clears it.
    /// </summary>
    private bool _allowNumericalUsername;
    /// <summary>
    /// Persisted credentials. They are created in LoadSavedLogin during Awake, which Unity runs
    /// before OnEnable reads them.
    /// </summary>
    private SavedLoginInfo _savedLogin;
    /// <summary>
    /// True from the start of a fast-create request and cleared only when that request fails. While
    /// set, it blocks login, sign-up, Facebook connect and another fast create.
    /// </summary>
    private bool _fastCreateInProgress = false;

    /// <summary>
    /// Static, so it counts enables across every instance during the run.
    /// </summary>
    private static int numTimesSeenLoginPanel = 0;
    public void OnEnable(){
      loginGroup.transform.localScale = new Vector3(1,1,1);
      // Starts on the top-level button group with the form collapsed.
      loginForm.transform.localScale = new Vector3(0,0,0);

      numTimesSeenLoginPanel++;
      // From the second enable on, a saved non-temp login is cleared in memory only, not on disk,
      // so it cannot auto-login again. reset leaves a temp account's fields intact, so a temp
      // account still logs in.
      if(numTimesSeenLoginPanel > 1){
        print("RESET SAVED LOGIN");
        _savedLogin.reset();
      }

      // A saved Facebook id is used as both username and password through the ordinary login call.
      // Since such an id is all digits, the numeric-username check is switched off first.
      if(_savedLogin.fbid != string.Empty){
        userNameEntry.Text = _savedLogin.fbid;
        passwordEntry.Text = _savedLogin.fbid;
        print("Saved fbid: " + userNameEntry.Text);
        _allowNumericalUsername = true;
        // Collapses the buttons so only the login progress shows while the automatic request runs.
        loginGroup.transform.localScale = new Vector3(0,0,0);
        LoginButtonPressed();
      } else if(_savedLogin.username != string.Empty){
        userNameEntry.Text = _savedLogin.username;
        passwordEntry.Text = _savedLogin.password;
        print("Saved user: " + userNameEntry.Text);
        loginGroup.transform.localScale = new Vector3(0,0,0);
        LoginButtonPressed();
      } else {
        print("No saved login.");
      }
    }
    protected override void OnDisable()
    {
      base.OnDisable();
    }
    /// <summary>
    /// Loading here, before OnEnable, lets the first enable see the file contents.
    /// </summary>
    protected override void Awake() {
      base.Awake();
      // figure out the state of fast login here...
      LoadSavedLogin();
    }

    private void backToTopMenu() {
      loginGroup.transform.localScale = new Vector3(1,1,1);
      loginForm.transform.localScale = new Vector3(0,0,0);
    }

    /// <summary>
    /// Resuming the app (pause false) re-enables the Facebook button, which FacebookButtonPressed
    /// disables before handing off to Facebook.
    /// </summary>
    private void OnApplicationPause(bool pause){
        if(pause!= true){
          if(facebookLoginButton.controlIsEnabled == false){
            facebookLoginButton.controlIsEnabled = true;
          }
        }

    }

    #region GUIPanel
    public override void Init() {
      base.Init();

      // Subscribed before fbConnector.Init, so an event raised during Init reaches these handlers.
      fbConnector.facebookAvailable += OnFacebookAvailable;
      fbConnector.facebookConnected += OnFacebookConnect;

      fbConnector.Init();

      validateLoginSprite.SetActive(false);

      // Every child button whose name contains "TestLogin" is hidden; the match is case-sensitive
      // and not anchored.
      Transform[] ts = thisGameObject.GetComponentsInChildren<Transform>();
      foreach( Transform t in ts )
      {
        UIButton btn = t.GetComponent<UIButton>();
        if( btn != null)
        {
          if(System.Text.RegularExpressions.Regex.IsMatch(btn.name, "TestLogin.*" ))
          {
            btn.Hide(true);
          }
        }
      }
      
      OCTrackingSingleton.PageView(TrackingEvent.OCPV_LOGIN_SCREEN);
    }
    /// <summary>
    /// Removes the handlers added in Init. Several other paths remove them earlier, and removing a
    /// handler that is no longer attached is harmless for C# events.
    /// </summary>
    public override void Dispose() {
      fbConnector.facebookAvailable -= OnFacebookAvailable;
      fbConnector.facebookConnected -= OnFacebookConnect;
      
      base.Dispose();
    }
  #endregion

    public void ShowLoginButtonPressed() {
      loginForm.transform.localScale = new Vector3(1,1,1);
      loginGroup.transform.localScale = new Vector3(0,0,0);
      UIManager.instance.FocusObject = userNameEntry;
    }
    public void HideLoginButtonPressed(){
      
      loginGroup.transform.localScale = new Vector3(1,1,1);
      loginForm.transform.localScale = new Vector3(0,0,0);
      UIManager.instance.FocusObject = null;
    }

    public void LoginButtonPressed() {
      // All three must hold: the fields pass TestLogin, no login is pending, and no fast create is
      // running.
      if (TestLogin() && !_loginInProgress && !_fastCreateInProgress) {

        validateLoginSprite.SetActive(true);
        _userName = userNameEntry.Text;

        // The handler is added before the async call so the completion is not missed, and it
        // removes itself when it fires.
        webservice.LoginUserCompleted += LoginUserCompletedEventHandler;
        webservice.LoginUserAsync(userNameEntry.Text, passwordEntry.Text);
        _loginInProgress = true;
      }
    }
    /// <summary>
    /// Checks run in order and only the first failure is shown in a popup. For example, an empty
    /// username with an empty password reports only the username, and "12345" fails unless
    /// _allowNumericalUsername is set.
    /// </summary>
    private bool TestLogin() {
      bool passed = true;
      string bodyErrorMessage = string.Empty;
      string titleErrorMessage = string.Empty;
      if (userNameEntry.Text == string.Empty) {
        passed = false;
        titleErrorMessage = "Login Error";
        bodyErrorMessage = "Please enter a username to login.";
      } else if (passwordEntry.Text == string.Empty) {
        passed = false;
        titleErrorMessage = "Login Error";
        bodyErrorMessage = "Please enter a password to login.";
      } else if (System.Text.RegularExpressions.Regex.IsMatch(userNameEntry.Text, "^\\d+$") && _allowNumericalUsername == false) {
        passed = false;
        titleErrorMessage = "Login Error";
        bodyErrorMessage = "Please enter a valid username.";
      }

      if (!passed) {
        EZGUIController.AddPopup(titleErrorMessage, bodyErrorMessage);
      }
      return passed;
    }

    public void FacebookButtonPressed() {
      if (!_fastCreateInProgress) {
        // The button stays disabled until a cancel, a login result, account creation or an app
        // resume turns it back on.
        facebookLoginButton.controlIsEnabled = false;
        fbConnector.ConnectFacebook(FacebookCancelledCallback, true);
      }
    }



#region facebook
  /// <summary>
  /// Runs at most once per subscription because it unsubscribes itself. It then starts a connect
  /// with false as the second argument, where the button passes true.
  /// </summary>
  protected void OnFacebookAvailable() {
    fbConnector.facebookAvailable -= OnFacebookAvailable;
    fbConnector.ConnectFacebook(FacebookCancelledCallback, false);
  } 
    
  /// <summary>
  /// Both handlers are removed so a later event cannot start a second Facebook login.
  /// Convert.ToInt64 throws on a non-numeric id, and a null id only logs.
  /// </summary>
  protected void OnFacebookConnect(string i_facebookIdStr) {
    fbConnector.facebookAvailable -= OnFacebookAvailable;
    fbConnector.facebookConnected -= OnFacebookConnect;
    globalDataModel.FBConnected = true;
    UIPanelManager.instance.Dismiss();
    if (i_facebookIdStr != null) {
      webservice.LoginFacebookUserCompleted += LoginFacebookUserCompletedEventHandler;
      webservice.LoginFacebookUserAsync(Convert.ToInt64(i_facebookIdStr));

      _loginInProgress = true;
    } else {
      Debug.Log("ERROR: problem getting the facebookID from the event");
    }
  }
#endregion 

// testing button connections
  protected override void ButtonPressed(ref POINTER_INFO ptr) {
    // Only taps on enabled buttons go further.
    if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)  return;

    UIButton btn = ptr.targetObj as UIButton;
    if (btn == null || !btn.enabled)    return;

    Debug.Log("Pressed Name = " + btn.name.ToLower());

    // Names are lowercased, so a button named TestLoginA matches "testlogina".
    switch( btn.name.ToLower() ) // switches are case sensitive
    {
    case "testlogina":
      userNameEntry.Text = _userName = "tester01";
      passwordEntry.Text = "<password>";
      LoginButtonPressed();
      break;
    case "testloginb":
      userNameEntry.Text = _userName = "test123";
      passwordEntry.Text = "test123";
      LoginButtonPressed();
      break;
    case "testloginc":
      userNameEntry.Text = _userName = "test851";
      passwordEntry.Text = "test123";
      LoginButtonPressed();
      break;
    case "testlogind":
      userNameEntry.Text = _userName = "capehouse";
      passwordEntry.Text = "capehouse";
      LoginButtonPressed();
      break;
    case "testlogine":
      userNameEntry.Text = _userName = "test852";
      passwordEntry.Text = "test123";
      LoginButtonPressed();
      break;
    case "testloginf":
      userNameEntry.Text = _userName = "100000000000001";
      passwordEntry.Text = "100000000000001";
      LoginButtonPressed();
      break;
    case "testloging":
      userNameEntry.Text = _userName = "ranchhouse";
      passwordEntry.Text = "ranchhouse";
      LoginButtonPressed();
      break;
    case "testloginh":
      userNameEntry.Text = _userName = "victorianhouse";
      passwordEntry.Text = "victorianhouse";
      LoginButtonPressed();
      break;
    case "testlogini":
      userNameEntry.Text = _userName = "100000000000002";
      passwordEntry.Text = "100000000000002";
      // These usernames are all digits, so TestLogin would reject them without this flag.
      _allowNumericalUsername = true;
      LoginButtonPressed();
      break;
    case "testloginj":
      userNameEntry.Text = _userName = "123456789";
      passwordEntry.Text = "123456789";
      _allowNumericalUsername = true;
      LoginButtonPressed();
      break;
    default:
      break;
    }
  }

  /// <summary>
  /// Sets each test button's label before the base class connects it; unknown names keep their
  /// label.
  /// </summary>
  protected override IEnumerator HandleConnectButton( UIButton btn )
  {
    switch(btn.name.ToLower())
    {
    case "testlogina":
      btn.Text = "tester01";
      break;
    case "testloginb":
      btn.Text = "test123";
      break;
    case "testloginc":
      btn.Text = "test851";
      break;
    case "testlogind":
      btn.Text = "capehouse";
      break;
    case "testlogine":
      btn.Text = "test852";
      break;
    case "testloginf":
      btn.Text = "FBTesterA";
      break;
    case "testloging":
      btn.Text = "ranchhouse";
      break;
    case "testloginh":
      btn.Text = "victorian";
      break;
    case "testlogini":
      btn.Text = "Tester FB2";
      break;
    case "testloginj":
      btn.Text = "Tester FB1";
      break;
    default:
      break;
    }

    return base.HandleConnectButton( btn );
  }

    protected void LoginFacebookUserCompletedEventHandler(object sender, LoginFacebookUserCompletedEventArgs e) {
        // Removed first so this handler runs once per request.
        webservice.LoginFacebookUserCompleted -= LoginFacebookUserCompletedEventHandler;
        LogonReturn result = e.Result;
        if (result.ErrorVal == (int)eBraveBexError.eBraveBexErrorFacebookUserNotFound) {
            string bodyErrorMessage = "To begin customizing your character, click 'Ok'.";
            EZGUIController.AddPopup("Welcome to iBRAVEBEX", bodyErrorMessage);
            globalDataModel.CreateUser(fbConnector.ConnectedUserID, fbConnector.ConnectedUserID, fbConnector.ConnectedUserID + "@fbid.com", CreateUserCompleteHandler);
            fbConnector.firstLogin = true;
            _savedLogin.fbid = fbConnector.ConnectedUserID;
            SaveLoginInfo();
        } else if (result.ErrorVal == (int)eBraveBexError.eBraveBexErrorSuccess) {
            _userName = result.Username;
            globalDataModel.SessionID = result.Session;
            globalDataModel.lastLogin = result.LastAccess;
            globalDataModel.GetUserData(_userName, GetUserDataComplete);
            GATrackingSingleton.GenericEvent(TrackingEvent.LOGIN);
            OCTrackingSingleton.GenericEvent(new string[] {TrackingEvent.OCE_USER_LOGIN}, string.Empty, TrackingEvent.OCCS_FACEBOOK);
            // save what we need for this login here
            _savedLogin.fbid = fbConnector.ConnectedUserID;
            SaveLoginInfo();
        } else {
            string titleErrorMessage = "Sorry";
            string bodyErrorMessage = "We were unable to log you in because your " + eBraveBexErrorLookup.eBraveBexErrorToString((eBraveBexError)result.ErrorVal) + ".  Please try again or click 'Sign Up' to create a new user. \n\n";
            EZGUIController.AddPopup(titleErrorMessage, bodyErrorMessage);
            _loginInProgress = false;
            facebookLoginButton.controlIsEnabled = true;

            _savedLogin.reset();
            SaveLoginInfo();
            backToTopMenu();
        }
    }

    private void CreateUserCompleteHandler(int errorVal) {
        if (errorVal == (int)eBraveBexError.eBraveBexErrorSuccess) {
            // -1 is sent when no connected Facebook user is available.
            long facebookId = -1;

            if ((fbConnector != null) && fbConnector.Connected) {
                facebookId = Convert.ToInt64(fbConnector.ConnectedUserID);
            }

            webservice.ConnectUserToFacebookCompleted += ConnectNewUserToFacebookResultHandler;
            webservice.ConnectUserToFacebookAsync(globalDataModel.Player.UserName, facebookId, globalDataModel.SessionID);
        } else {
            string titleErrorMessage = "We're Sorry";
            string bodyErrorMessage = "There was a problem creating a new account for you.  Please try something else.";
            EZGUIController.AddPopup(titleErrorMessage, bodyErrorMessage);
        }
        // Re-enabled on both branches, whether or not the link request sent above has answered.
        facebookLoginButton.controlIsEnabled = true;
    }

    private void ConnectNewUserToFacebookResultHandler(object sender, ConnectUserToFacebookCompletedEventArgs e) {
        webservice.ConnectUserToFacebookCompleted -= ConnectNewUserToFacebookResultHandler;
        BrinoVia.WebServices.ReturnObjects.ReturnObject result = e.Result;
        string titleErrorMessage = string.Empty;
        string bodyErrorMessage = string.Empty;
        bool success = false;
        // The error value picks the title and body. Only success leads on to ConfirmCreation;
        // every other value returns to the top menu.
        if (result.ErrorVal == (int)eBraveBexError.eBraveBexErrorSuccess) {
            titleErrorMessage = "Congratulations!";
            bodyErrorMessage = "A new account has been created and linked to your facebook account!";

            // The connected id is stored on the player, or -1 if the connector is gone or
            // disconnected.
            long facebookId = -1;

            if ((fbConnector != null) && fbConnector.Connected) {
                facebookId = Convert.ToInt64(fbConnector.ConnectedUserID);
            }
            globalDataModel.Player.FacebookID = facebookId;

            success = true;
        } else if (result.ErrorVal == (int)eBraveBexError.eBraveBexErrorFacebookIDInUse) {
            titleErrorMessage = "Sorry";
            bodyErrorMessage = "\n\nAnother account has already connected \nusing this facebook account.\nMake sure you are logged in to the facebook account you want to use, then restart the game.";
        } else if (result.ErrorVal == (int)eBraveBexError.eBraveBexErrorFacebookAccountMismatch) {
            titleErrorMessage = "Sorry";
            bodyErrorMessage = "\n\nSomehow you tried to connect a different facebook account to an account that is already connected.  This is not allowed.\nMake sure you are logged in to the facebook account you want to use, then restart the game.";
        } else
        {
            titleErrorMessage = "Sorry";
            bodyErrorMessage = "\n\nThere was a problem creating a new account for you.\nPlease try something else.";
            Debug.Log("An unhandled error value was encountered in connectUserToFacebookResultHandler");
        }

        if (success) {
            EZGUIController.AddPopup(titleErrorMessage, bodyErrorMessage, ConfirmCreation);
        } else {
            EZGUIController.AddPopup(titleErrorMessage, bodyErrorMessage);
            backToTopMenu();
        }
        facebookLoginButton.controlIsEnabled = true;
    }
    /// <summary>
    /// Reached after a confirmed account creation, through either Facebook or fast create. It
    /// records registration and login, then moves to character creation.
    /// </summary>
    private void ConfirmCreation() {
      GATrackingSingleton.GenericEvent(TrackingEvent.LOGIN);
      GATrackingSingleton.GenericEvent(TrackingEvent.SIGN_UP);
      OCTrackingSingleton.GenericEvent(new string[] {TrackingEvent.OCE_USER_REGISTERS}, string.Empty, TrackingEvent.OCCS_FACEBOOK);
      OCTrackingSingleton.GenericEvent(new string[] {TrackingEvent.OCE_USER_LOGIN}, string.Empty, TrackingEvent.OCCS_FACEBOOK);
      BringInPanel("CreateCharacterPanel");

    }

    /// <summary>
    /// Ordinary sign-up happens on CreateAccountPanel; BringInPanel stops Facebook listening as
    /// this panel leaves.
    /// </summary>
    public void CreateButtonPressed() {
      if (!_fastCreateInProgress) {
        loginGroup.transform.localScale = new Vector3(0,0,0);
        DoSignUp();
      }
    }

    public void FastCreateButtonPressed() {
      // if the user already has a fast account saved on device, try to log in with that one
      if (_savedLogin.username != string.Empty) {
        userNameEntry.Text = _savedLogin.username;
        passwordEntry.Text = _savedLogin.password;
        print("Retrying user: " + userNameEntry.Text);
        loginGroup.transform.localScale = new Vector3(0,0,0);
        LoginButtonPressed();
      } else if (!_fastCreateInProgress) {

        loginGroup.transform.localScale = new Vector3(0,0,0);
        loginForm.transform.localScale = new Vector3(0,0,0);
        
        _fastCreateInProgress = true;

        GATrackingSingleton.GenericEvent(TrackingEvent.FAST_SIGN_UP);

        // Ten characters are drawn from 36 lowercase letters and digits. With the "temp_" prefix
        // the username is 15 characters, e.g. "temp_k3x9q0m2ab", and it can never be all digits,
        // so TestLogin accepts it later.
        string randomNumString = string.Empty;
        var chars = "abcdefghijklmnopqrstuvwxyz0123456789";
        for (int i = 0; i < 10; i++) {
          randomNumString += chars[UnityEngine.Random.Range(0, chars.Length)];
        }

        // The password uses the same alphabet. RandomNumberGenerator.GetInt32(n) returns 0 to n-1,
        // the same range as the integer Random.Range(0, n).
        string randomPassword = string.Empty;
        for (int i = 0; i < 10; i++) {
          randomPassword += chars[System.Security.Cryptography.RandomNumberGenerator.GetInt32(chars.Length)];
        }

        userNameEntry.Text = "temp_" + randomNumString;
        passwordEntry.Text = randomPassword;
        // The same ten characters form the email's local part.
        string email = randomNumString + "@"+"temp-account.com";

        // The entry fields now hold the new credentials, which CreationCompleteHandler reads back
        // to save them.
        globalDataModel.CreateUser(userNameEntry.Text, passwordEntry.Text, email, CreationCompleteHandler);
      }
    }

    private void CreationCompleteHandler(int errorVal) {
      string bodyErrorMessage;
      string titleErrorMessage;
      
      bool success = (errorVal == (int)eBraveBexError.eBraveBexErrorSuccess);
      
      if (success) {
        titleErrorMessage = "Congratulations!";
        bodyErrorMessage = "Your account has been created!";

        // Marking the login as temp makes SavedLoginInfo.reset do nothing, so these credentials
        // survive later resets and failed logins.
        _savedLogin.isTempLogin = true;
        globalDataModel.tempAccount = true;
        _savedLogin.username = userNameEntry.Text;
        _savedLogin.password = passwordEntry.Text;
        SaveLoginInfo();
      } else {
        titleErrorMessage = "We're Sorry";
        bodyErrorMessage = "Your "+ eBraveBexErrorLookup.eBraveBexErrorToString((eBraveBexError)(errorVal)) + ".  Please try again.";
        // Only failure clears the flag; after success it stays set.
        _fastCreateInProgress = false;
        backToTopMenu();
      }

      // With no popup panel, the success path calls ConfirmCreation directly so the flow still
      // moves on, and a failure then only logs.
      if (popupPanel != null) {
        if (success) {
          EZGUIController.AddPopup(titleErrorMessage, bodyErrorMessage, ConfirmCreation);
        } else {
          EZGUIController.AddPopup(titleErrorMessage, bodyErrorMessage, (BraveBexUtils.Action)null);
        }
      }     
      Debug.Log(titleErrorMessage + "    " + bodyErrorMessage);
      if(success && popupPanel == null){
        ConfirmCreation();
      }
    }

    public void LoginUserCompletedEventHandler(object sender, LoginUserCompletedEventArgs e) {
        Debug.Log ("LoginComplete");
        webservice.LoginUserCompleted -= LoginUserCompletedEventHandler;
        Debug.Log ("ErrorVal = " + e.Result.ErrorVal);
        LogonReturn result = e.Result;

      // Hidden whatever the result.
      validateLoginSprite.SetActive(false);
        if (result.ErrorVal == (int)eBraveBexError.eBraveBexErrorSuccess) {
            globalDataModel.SessionID = result.Session;
            globalDataModel.lastLogin = result.LastAccess;
            // Taken from the saved login before this login's credentials are stored below.
            globalDataModel.tempAccount = _savedLogin.isTempLogin;

            // Uses the entry field's name. For a saved Facebook id that is the id itself, which is
            // then also saved below as username and password.
            globalDataModel.GetUserData(userNameEntry.Text, GetUserDataComplete);
            GATrackingSingleton.GenericEvent(TrackingEvent.LOGIN);
            OCTrackingSingleton.GenericEvent(new string[] {TrackingEvent.OCE_USER_LOGIN}, string.Empty, TrackingEvent.OCCS_OTHER);
            UIPanelManager.instance.Dismiss( UIPanelManager.MENU_DIRECTION.NONE );

            // save what we need for this login here
            _savedLogin.username = userNameEntry.Text;
            _savedLogin.password = passwordEntry.Text;

            SaveLoginInfo();
        } else {
            string bodyErrorMessage = "\n\nWe were unable to log you in\nbecause your " + eBraveBexErrorLookup.eBraveBexErrorToString((eBraveBexError)result.ErrorVal) + ".\n\nPlease check your user name and password\nor click 'Sign Up' to create a new user.";
            EZGUIController.AddPopup("We're Sorry", bodyErrorMessage);
            _loginInProgress = false;
            facebookLoginButton.controlIsEnabled = true;
            // Shows the plain login button again and re-enables the Facebook button for a retry.
            loginButton.Hide(false);

          // Follows the same reset rule as the Facebook failure path: temp credentials are kept.
          _savedLogin.reset();
          SaveLoginInfo();
          backToTopMenu();
        }
    }

    /// <summary>
    /// Final step of both login paths. On success it stops Facebook listening, fetches messages
    /// and, when the friends permission was granted, friend data, then dismisses the panel. A
    /// missing user means character creation was not finished, so the player is sent back to it.
    /// Other values take neither branch.
    /// </summary>
    private void GetUserDataComplete(int errorVal) {
        if (errorVal == (int)eBraveBexError.eBraveBexErrorSuccess) {
            fbConnector.facebookAvailable -= OnFacebookAvailable;
            fbConnector.facebookConnected -= OnFacebookConnect;

            if (globalDataModel.FBConnected) {
                globalDataModel.GetMessages(null);
                if (fbConnector.FriendsShared == eFacebookPermission.granted) {
                  fbConnector.GetAndPopulateFacebookFriendData();
                }
            }

          UIPanelManager.instance.Dismiss();
        } else if (errorVal == (int)eBraveBexError.eBraveBexErrorUserNotFoundError) {
            string bodyErrorMessage = "We were unable to log you in because you didn't finish creating a character.  Please continue the process.\n\n";
            EZGUIController.AddPopup("Sorry", bodyErrorMessage);
            BringInPanel("CreateCharacterPanel");
        }
    }

    /// <summary>
    /// Coroutine that shows the text, clears both fields at once, and calls the callback after time
    /// seconds if one was given.
    /// </summary>
    protected IEnumerator DisplayResult(string result, float time, BraveBexUtils.Action callback) {
        tempResultText.Text = result;
        tempResultText.UpdateMesh();

        userNameEntry.Text = string.Empty;
        passwordEntry.Text = string.Empty;

        yield return new WaitForSeconds(time);

        if (callback != null) {
            callback();
        }
    }

    /// <summary>
    /// Stops listening to Facebook before leaving, so a late event cannot start a login from a
    /// panel that is no longer shown.
    /// </summary>
    private void BringInPanel(string i_nextPanel) {
        fbConnector.facebookAvailable -= OnFacebookAvailable;
        fbConnector.facebookConnected -= OnFacebookConnect;

        UIPanelManager.instance.BringIn(i_nextPanel);
    }

    private void DoSignUp() {
        BringInPanel("CreateAccountPanel");
    }
    /// <summary>
    /// Passed to every ConnectFacebook call to undo the pending state when the player backs out.
    /// </summary>
    private void FacebookCancelledCallback() {
        _loginInProgress = false;
        facebookLoginButton.controlIsEnabled = true;
    }

    /// <summary>
    /// Reads fields in the same order SaveLoginInfo writes them. A missing file leaves the empty
    /// defaults. Any read error, such as a truncated file, replaces values read so far with
    /// defaults.
    /// </summary>
    private void LoadSavedLogin() {
      _savedLogin = new SavedLoginInfo();
      if (File.Exists(Path.Combine(Application.persistentDataPath, "login.bin"))) {
        try {
          using (BinaryReader reader = new BinaryReader(File.Open(Path.Combine(Application.persistentDataPath, "login.bin"), FileMode.Open))) {
            _savedLogin.username = reader.ReadString();
            _savedLogin.password = reader.ReadString();
            _savedLogin.fbid = reader.ReadString();
            _savedLogin.isTempLogin = reader.ReadBoolean();
            _savedLogin.version = reader.ReadInt32();
          }
        } catch (Exception) {
          _savedLogin = new SavedLoginInfo();
        }
      }
    }
    // a new account made in the sign-up panel is logged into from now on, as a login would save it
    public void SaveSignUpLogin(string username, string password) {
      // Cleared first so a later reset treats this as a normal account and clears it.
      _savedLogin.isTempLogin = false;
      _savedLogin.username = username;
      _savedLogin.password = password;
      SaveLoginInfo();
    }
    /// <summary>
    /// File.Create overwrites the whole file each time. Nulls become empty strings because
    /// BinaryWriter.Write(string) throws on null.
    /// </summary>
    private void SaveLoginInfo() {
      using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(Application.persistentDataPath, "login.bin")))) {
        writer.Write(_savedLogin.username ?? string.Empty);
        writer.Write(_savedLogin.password ?? string.Empty);
        writer.Write(_savedLogin.fbid ?? string.Empty);
        writer.Write(_savedLogin.isTempLogin);
        writer.Write(_savedLogin.version);
      }
    }
}

/// <summary>
/// Credentials held in memory by LoginPanel and mirrored to login.bin.
/// </summary>
[Serializable]
public class SavedLoginInfo {
  public string username;
  public string password;
  public string fbid;

  public bool isTempLogin;

  /// <summary>
  /// Set to 1 by reset; it is stored and read back with the other fields.
  /// </summary>
  public int version;

  /// <summary>
  /// isTempLogin is set to false first so that reset clears every field, giving empty strings and
  /// version 1.
  /// </summary>
  public SavedLoginInfo() {
    isTempLogin = false;
    reset();
  }

  /// <summary>
  /// Does nothing for a temp login, so a temp account's credentials and fbid survive.
  /// </summary>
  public void reset() {
    if (!isTempLogin) {
      username = string.Empty;
      password = string.Empty;
      fbid = string.Empty;
      version = 1;
    }
  }
}
