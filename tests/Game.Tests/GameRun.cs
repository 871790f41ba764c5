using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// A run of the game as the host drives it: GameStart.Install, the scene "LoginCreate", taps on the scene's controls by
// path, text typed into its fields, clicks on house objects through the camera, frames stepped. Each test has its own
// data folder and family service; family.seed.json holds the user "ranch" (password "pw", house type ranch, Dan, Eve
// and Fay).
public abstract class GameRun : IDisposable
{
    /// <summary>
    /// Paths under the scene's root objects, as GameObject.Find takes them; a leading part that
    /// changes breaks every lookup built on these.
    /// </summary>
    protected const string LOGIN = "PanelManager/LoginPanel/";
    protected const string HUD = "House GUI/EZGui Camera/Screen Placement/HUD/";

    /// <summary>
    /// A fresh folder per test, named by a new Guid, so no two runs share a data folder or a login
    /// file.
    /// </summary>
    protected readonly string _dir = Path.Combine(Path.GetTempPath(), "bravebex-start-" + Guid.NewGuid().ToString("N"));
    protected readonly string _data; // the service's accounts

    protected GameRun()
    {
        Directory.CreateDirectory(_dir);
        _data = Path.Combine(_dir, "family.json");
        // The service works on a copy, so a test's sign-ups and changes never reach the seed file
        // beside the tests.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "family.seed.json"), _data);
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(_dir, "data") + Path.DirectorySeparatorChar);
        StartService();
    }

    protected void StartService()
    {
        // The URL map comes from what Start returns, so each start of the service, including a
        // restart after Stop, is set again here.
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", FamilyService.UrlMap(FamilyService.Start(0, _data)));
    }

    public void Dispose()
    {
        ClearEngine();
        FamilyService.Stop();
        // Process-wide settings: cleared so the next test does not start with this test's version
        // file or Facebook settings.
        foreach (string setting in new[] { "UNITY_DATA_PATH", "UNITY_URL_MAP", "FAMILY_SERVICE_VERSION_FILE", "FACEBOOK_SETTINGS" })
            Environment.SetEnvironmentVariable(setting, null);
        Directory.Delete(_dir, true);
    }

    // Everything the last start left, kept-on-load objects too, and the scripts' statics that a new process would
    // have fresh (the login panel's count of its showings, the popup queue, the Facebook sign-in, the catalogues that
    // hold the old data model): the next start is a new run of the program.
    protected static void ClearEngine()
    {
        // Dropped before loading "Empty", so that scene is not built by the last start's builders.
        EngineLoop.SceneBuilder = null;
        Application.LoadLevel("Empty");
        // Only root objects are destroyed; their children go with them. The null check covers
        // transforms already destroyed earlier in this loop.
        foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
            if (t != null && t.parent == null)
                Object.DestroyImmediate(t.gameObject);
        // These private statics are found by name: a renamed field makes GetField return null and
        // the call on it throw.
        BindingFlags statics = BindingFlags.Static | BindingFlags.NonPublic;
        typeof(LoginPanel).GetField("numTimesSeenLoginPanel", statics).SetValue(null, 0);
        ((IList)typeof(EZGUIController).GetField("popupQueue", statics).GetValue(null)).Clear();
        IFacebook.FB.Logout();
        typeof(GameData).GetField("_loaded", statics).SetValue(null, false);
        typeof(ItemStateManager).GetField("_instance", statics).SetValue(null, null);
        QuestManager.instance.Dispose();
        ActionData.bOverrideTime = false;
    }

    // As the host starts: the start's builders, the first scene, then a second of frames (the version check).
    protected static void Launch()
    {
        ClearEngine();
        GameStart.Install();
        Application.LoadLevel("LoginCreate");
        Wait(1);
    }

    protected static void Wait(float seconds)
    {
        // 30 frames to a second, rounded up: 0.1 s is 3 frames, 2.1 s is 63, and 0 s steps
        // nothing.
        for (int frame = 0; frame < Mathf.CeilToInt(seconds * 30); frame++)
            EngineLoop.Step();
    }

    protected static T Control<T>(string path) where T : class
    {
        GameObject go = GameObject.Find(path);
        Assert.True(go != null, "no active object " + path);
        // The first MonoBehaviour on the object that is a T; GameObject.Find sees only active
        // objects.
        foreach (MonoBehaviour mb in go.GetComponents(typeof(MonoBehaviour)))
            if (mb is T control)
                return control;
        throw new Xunit.Sdk.XunitException(path + " is not a " + typeof(T).Name);
    }

    protected static void Tap(string path)
    {
        Tap(Control<IUIObject>(path));
    }

    protected static void Tap(IUIObject control)
    {
        // The tap goes in within one frame, then 3 more frames let its handlers run.
        EngineLoop.Step(() => control.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP, targetObj = control }));
        Wait(0.1f);
    }

    protected static void Type(string path, string text)
    {
        UITextField field = Control<UITextField>(path);
        // No wait here: the next Type or Tap steps the frames that follow.
        EngineLoop.Step(() => field.Type(text));
    }

    // as the host's "type" on a slider
    protected static void Slide(string path, float value)
    {
        UISlider slider = Control<UISlider>(path);
        EngineLoop.Step(() =>
        {
            // The value is set before the tap within the same frame, so the tap's handler sees the
            // new value.
            slider.Value = value;
            slider.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP, targetObj = slider });
        });
    }

    protected static string Text(string path)
    {
        return Control<SpriteText>(path).Text;
    }

    protected static string CurrentPanel
    {
        get { return UIPanelManager.instance.CurrentPanel == null ? null : UIPanelManager.instance.CurrentPanel.name; }
    }

    protected static string PopupTitle
    {
        // The login scene's popup names its title "TitleText"; the house scene's uses
        // "TitleLabel".
        get { return GameObject.Find("PanelManager/PopupPanel") == null ? null : Control<SpriteText>("PanelManager/PopupPanel/TitleText").Text; }
    }

    // The user "ranch" in the house, the camera turned so that the office computer is in sight.
    protected static void LogInFacingTheComputer()
    {
        Launch();
        LogIn("ranch", "pw");
        Tap(HUD + "RotatePanel/RotateRightButton");
        Wait(2);
    }

    // the house scene's popup title, null while no popup is up
    protected static string HousePopupTitle
    {
        get { return GameObject.Find("PanelManager/PopupPanel") == null ? null : Text("PanelManager/PopupPanel/TitleLabel"); }
    }

    protected static GlobalDataModel Data
    {
        get { return GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>(); }
    }

    protected static void LogIn(string name, string password)
    {
        // The form may already be open from an earlier attempt; tapping ShowLoginButton again is
        // skipped then.
        if (GameObject.Find(LOGIN + "LoginForm/LoginButton") == null)
            Tap(LOGIN + "LoginGroup/ShowLoginButton");
        Type(LOGIN + "LoginForm/UserNameEntry", name);
        Type(LOGIN + "LoginForm/PasswordEntry", password);
        Tap(LOGIN + "LoginForm/LoginButton");
        // 90 frames for the service's answer and, on success, the house scene's load.
        Wait(3);
    }

    protected static void SignUp(string name, string password, string email)
    {
        if (CurrentPanel != "CreateAccountPanel")
            Tap(LOGIN + "LoginGroup/SignUpButton");
        Type("PanelManager/CreateAccountPanel/UserNameEntry", name);
        Type("PanelManager/CreateAccountPanel/PasswordEntry", password);
        Type("PanelManager/CreateAccountPanel/EmailEntry", email);
        Tap("PanelManager/CreateAccountPanel/CreateButton");
        Wait(1);
    }

    // The new player's character, career and house, each choice confirmed in the popup.
    protected static void SetUpNewPlayer(string home)
    {
        Type("PanelManager/CreateCharacterPanel/NameEntry", "Pat");
        Tap("PanelManager/CreateCharacterPanel/DoneButton");
        Tap("PanelManager/SelectCareerPanel/FashionButton");
        Tap("PanelManager/PopupPanel/RightButton");
        Tap("PanelManager/SelectHomeTypePanel/" + home + "Button");
        Tap("PanelManager/PopupPanel/RightButton");
        Wait(3);
    }

    // A tap on a house object: a finger down and up at its screen point through the camera in use, as the host's click.
    protected static void Click(string path)
    {
        GameObject target = GameObject.Find(path);
        Assert.True(target != null, "no active object " + path);
        BoxCollider box = target.GetComponent<BoxCollider>();
        // The collider's centre in world space, through the main camera to pixels.
        Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.TransformPoint(box.center));
        if (screen.x < 0 || screen.y < 0 || screen.x >= Screen.width || screen.y >= Screen.height)
            return; // off the screen: as the host's, the tap reaches nothing
        EngineLoop.Step(() => FingerGestures.FireFingerDown(0, screen));
        // The finger comes up a frame after it goes down, held for that frame's deltaTime.
        EngineLoop.Step(() => FingerGestures.FireFingerUp(0, screen, Time.deltaTime));
    }

    // a click on a house thing that a popup answers; while a wall hides it, the camera turns as a player turns it
    protected static void ClickAround(string path)
    {
        // The first try is made without a turn, then up to three right turns. Each turn is a
        // quarter, as the 270° after one left turn shows. It stops once a popup is up.
        for (int turn = 0; turn < 4 && HousePopupTitle == null; turn++)
        {
            if (turn > 0)
            {
                Tap(HUD + "RotatePanel/RotateRightButton");
                Wait(2);
            }
            Click(path);
            Wait(1);
        }
    }
}
