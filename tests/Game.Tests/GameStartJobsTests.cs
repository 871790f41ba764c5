using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The jobs of the game's start (issue 6), driven as the host drives them: GameStart.Install, the scene "LoginCreate",
// taps on the scene's controls by path, text typed into its fields, frames stepped. Each test has its own data folder
// and family service; family.seed.json holds the user "ranch" (password "pw", house type ranch, Dan, Eve and Fay).
public class GameStartJobsTests : IDisposable
{
    const string LOGIN = "PanelManager/LoginPanel/";
    const string HUD = "House GUI/EZGui Camera/Screen Placement/HUD/";

    readonly string _dir = Path.Combine(Path.GetTempPath(), "bravebex-start-" + Guid.NewGuid().ToString("N"));

    public GameStartJobsTests()
    {
        Directory.CreateDirectory(_dir);
        string data = Path.Combine(_dir, "family.json");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "family.seed.json"), data);
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(_dir, "data") + Path.DirectorySeparatorChar);
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", FamilyService.UrlMap(FamilyService.Start(0, data)));
    }

    public void Dispose()
    {
        ClearEngine();
        FamilyService.Stop();
        foreach (string setting in new[] { "UNITY_DATA_PATH", "UNITY_URL_MAP", "FAMILY_SERVICE_VERSION_FILE", "FACEBOOK_SETTINGS" })
            Environment.SetEnvironmentVariable(setting, null);
        Directory.Delete(_dir, true);
    }

    // Everything the last start left, kept-on-load objects too, and the scripts' statics that a new process would
    // have fresh (the login panel's count of its showings, the popup queue, the Facebook sign-in, the catalogues that
    // hold the old data model): the next start is a new run of the program.
    static void ClearEngine()
    {
        EngineLoop.SceneBuilder = null;
        Application.LoadLevel("Empty");
        foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
            if (t != null && t.parent == null)
                Object.DestroyImmediate(t.gameObject);
        BindingFlags statics = BindingFlags.Static | BindingFlags.NonPublic;
        typeof(LoginPanel).GetField("numTimesSeenLoginPanel", statics).SetValue(null, 0);
        ((IList)typeof(EZGUIController).GetField("popupQueue", statics).GetValue(null)).Clear();
        IFacebook.FB.Logout();
        typeof(GameData).GetField("_loaded", statics).SetValue(null, false);
    }

    // As the host starts: the start's builders, the first scene, then a second of frames (the version check).
    static void Launch()
    {
        ClearEngine();
        GameStart.Install();
        Application.LoadLevel("LoginCreate");
        Wait(1);
    }

    static void Wait(float seconds)
    {
        for (int frame = 0; frame < Mathf.CeilToInt(seconds * 30); frame++)
            EngineLoop.Step();
    }

    static T Control<T>(string path) where T : class
    {
        GameObject go = GameObject.Find(path);
        Assert.True(go != null, "no active object " + path);
        foreach (MonoBehaviour mb in go.GetComponents(typeof(MonoBehaviour)))
            if (mb is T control)
                return control;
        throw new Xunit.Sdk.XunitException(path + " is not a " + typeof(T).Name);
    }

    static void Tap(string path)
    {
        Tap(Control<IUIObject>(path));
    }

    static void Tap(IUIObject control)
    {
        EngineLoop.Step(() => control.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP, targetObj = control }));
        Wait(0.1f);
    }

    static void Type(string path, string text)
    {
        UITextField field = Control<UITextField>(path);
        EngineLoop.Step(() => field.Type(text));
    }

    // as the host's "type" on a slider
    static void Slide(string path, float value)
    {
        UISlider slider = Control<UISlider>(path);
        EngineLoop.Step(() =>
        {
            slider.Value = value;
            slider.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP, targetObj = slider });
        });
    }

    static string Text(string path)
    {
        return Control<SpriteText>(path).Text;
    }

    static string CurrentPanel
    {
        get { return UIPanelManager.instance.CurrentPanel == null ? null : UIPanelManager.instance.CurrentPanel.name; }
    }

    static string PopupTitle
    {
        get { return GameObject.Find("PanelManager/PopupPanel") == null ? null : Control<SpriteText>("PanelManager/PopupPanel/TitleText").Text; }
    }

    static GlobalDataModel Data
    {
        get { return GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>(); }
    }

    static void LogIn(string name, string password)
    {
        if (GameObject.Find(LOGIN + "LoginForm/LoginButton") == null)
            Tap(LOGIN + "LoginGroup/ShowLoginButton");
        Type(LOGIN + "LoginForm/UserNameEntry", name);
        Type(LOGIN + "LoginForm/PasswordEntry", password);
        Tap(LOGIN + "LoginForm/LoginButton");
        Wait(3);
    }

    static void SignUp(string name, string password, string email)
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
    static void SetUpNewPlayer(string home)
    {
        Type("PanelManager/CreateCharacterPanel/NameEntry", "Pat");
        Tap("PanelManager/CreateCharacterPanel/DoneButton");
        Tap("PanelManager/SelectCareerPanel/FashionButton");
        Tap("PanelManager/PopupPanel/RightButton");
        Tap("PanelManager/SelectHomeTypePanel/" + home + "Button");
        Tap("PanelManager/PopupPanel/RightButton");
        Wait(3);
    }

    [Fact]
    public void StartScreenLetsTheClientInOrBlocksItForARequiredUpdate()
    {
        Launch();
        Assert.Equal("LoginPanel", CurrentPanel);
        Assert.Null(PopupTitle);

        string update = Path.Combine(_dir, "update.xml");
        File.WriteAllText(update, "<versions><update version=\"15120300\" required=\"true\" instructions=\"Get the new version.\"/></versions>");
        Environment.SetEnvironmentVariable("FAMILY_SERVICE_VERSION_FILE", update);
        Launch();

        Assert.Equal("Sorry", PopupTitle);
        Assert.Contains("Get the new version.", Text("PanelManager/PopupPanel/MainText"));
        foreach (string button in new[] { "LeftButton", "CenterButton", "RightButton" })
            Assert.True(Control<UIButton>("PanelManager/PopupPanel/" + button).IsHidden()); // no way past it
        Assert.Equal("StartPanel", CurrentPanel);
    }

    [Fact]
    public void SignUpRefusesATakenNameThenSetsUpTheNewPlayerInTheChosenHouse()
    {
        Launch();
        SignUp("ranch", "other", "other@example.com");
        Assert.Equal("We're Sorry", PopupTitle);
        Assert.NotEqual("CreateCharacterPanel", CurrentPanel);
        Tap("PanelManager/PopupPanel/CenterButton");

        SignUp("pat", "secret1", "pat@example.com");
        Assert.Equal("CreateCharacterPanel", CurrentPanel);
        SetUpNewPlayer("Modern");

        Assert.Equal("UIScene", Application.loadedLevelName);
        Assert.Equal((int)HouseType.eHouseType.MODERN, Data.houseHold.HouseType);
        Transform house = GameObject.Find("House Architecture").transform;
        Assert.True(house.Find("Floors").childCount > 0);
        Assert.True(house.Find("Items").childCount > 0);
        Assert.Equal("Pat", Data.Player.Profile.Name);
        Assert.True(Data.Player.objPlayer.activeInHierarchy);
        Assert.NotNull(house.Find("Items/AFItem_TV_Plasma")); // the new player's own furniture, from the first entry

        Launch(); // the sign-up saved the login
        Assert.Equal("UIScene", Application.loadedLevelName);
        Assert.Equal("Pat", Data.Player.Profile.Name);
    }

    [Fact]
    public void WrongPasswordIsRefusedLoginAndSavedLoginReachTheHouseAndLogoutForgetsIt()
    {
        Launch();
        LogIn("ranch", "wrong");
        Assert.Equal("LoginCreate", Application.loadedLevelName);
        Assert.Equal("We're Sorry", PopupTitle);
        Tap("PanelManager/PopupPanel/CenterButton");

        LogIn("ranch", "pw");
        Assert.Equal("UIScene", Application.loadedLevelName);
        Assert.Equal("Dan", Text(HUD + "TopBarPanel/TopBarBack/CharacterNameText"));

        Launch(); // the program started again in the same data folder: login.bin brings the user back
        Assert.Equal("UIScene", Application.loadedLevelName);
        Assert.Equal("Dan", Data.Player.Profile.Name);

        Tap(HUD + "ToolBarPanel/SettingsButton");
        Tap("PanelManager/SettingsPanel/LogoutButton");
        Tap("PanelManager/PopupPanel/RightButton");
        Wait(1);
        Assert.Equal("LoginCreate", Application.loadedLevelName);
        Assert.Equal("LoginPanel", CurrentPanel);
        using (BinaryReader saved = new BinaryReader(File.OpenRead(Application.persistentDataPath + GlobalDataModel.SAVED_LOGIN_FILE)))
            Assert.Equal("", saved.ReadString());
    }

    [Fact]
    public void FastCreateMakesATemporaryAccountAndTheNewPlayerSetup()
    {
        Launch();
        Tap(LOGIN + "LoginGroup/FastCreateButton");
        Wait(1);
        Assert.Equal("Congratulations!", PopupTitle);
        Tap("PanelManager/PopupPanel/CenterButton");
        Wait(0.5f);

        Assert.Equal("CreateCharacterPanel", CurrentPanel);
        Assert.True(Data.tempAccount);
        Assert.StartsWith("temp_", Data.Player.UserName);
        SetUpNewPlayer("Cape");
        Assert.Equal("UIScene", Application.loadedLevelName);
    }

    [Fact]
    public void FacebookSignInMakesTheAccountOfTheSignedInUser()
    {
        string settings = Path.Combine(_dir, "facebook.json");
        File.WriteAllText(settings, "{\"id\":\"100001\",\"name\":\"Pat Smith\",\"friends\":[]}");
        Environment.SetEnvironmentVariable("FACEBOOK_SETTINGS", settings);
        Launch();

        Tap(LOGIN + "LoginGroup/FacebookButton");
        Wait(1);
        Tap("PanelManager/PopupPanel/CenterButton");
        Wait(1);
        Tap("PanelManager/PopupPanel/CenterButton");
        Wait(0.5f);

        Assert.Equal("CreateCharacterPanel", CurrentPanel);
        Assert.Equal(100001L, Data.Player.FacebookID);

        // a restart logs in with the saved Facebook id, back to the unfinished character
        Launch();
        Wait(1);
        Assert.Equal("CreateCharacterPanel", CurrentPanel);
    }

    [Fact]
    public void InTheHouseTheHudRefreshesTheCameraTurnsTheFamilySwitchesAndTheSettingsSetTheSound()
    {
        Launch();
        LogIn("ranch", "pw");
        string top = HUD + "TopBarPanel/TopBarBack/";
        Assert.Equal("Dan", Text(top + "CharacterNameText"));
        Assert.Equal(Data.houseHold.BankBalance.ToString("n0"), Text(HUD + "TopRightPanel/MoneyText"));
        Assert.Equal(Data.Player.Happiness / 100f, Control<UISlider>(top + "HappinessSlider").Value);

        Data.houseHold.AddToBankBalance(250);
        Wait(2.1f);
        Assert.Equal(Data.houseHold.BankBalance.ToString("n0"), Text(HUD + "TopRightPanel/MoneyText"));

        Tap(HUD + "RotatePanel/RotateLeftButton");
        Wait(2);
        Assert.Equal(270, Mathf.RoundToInt(GameObject.Find("Camera2").transform.eulerAngles.y));

        Tap(top + "RightCharacterButton");
        Assert.Equal("Eve", Text(top + "CharacterNameText"));
        Assert.Equal("Eve", Data.CurrentCharacter.Profile.Name);
        Tap(top + "LeftCharacterButton");
        Assert.Equal("Dan", Text(top + "CharacterNameText"));

        SoundFXManager sound = SoundFXManager.FindSoundFXManager();
        AudioSource music = sound.GetComponent<AudioSource>();
        string track = music.clip.name;
        Tap(HUD + "ToolBarPanel/SettingsButton");
        Slide("PanelManager/SettingsPanel/MusicVolumeSlider", 0.2f);
        Slide("PanelManager/SettingsPanel/EffectsVolumeSlider", 0.9f);
        Tap("PanelManager/SettingsPanel/PlayNextTrackButton");
        Assert.Equal(0.2f, sound.GetMusicVolume(), 3);
        Assert.Equal(0.9f, sound.fxVolume, 3);
        Assert.NotEqual(track, music.clip.name);
    }

    [Fact]
    public void AnArmchairBoughtInTheStoreIsPlacedInTheHouseAndSellingItTakesItOut()
    {
        Launch();
        LogIn("ranch", "pw");
        Tap(HUD + "ToolBarPanel/StoreButton");
        Tap("PanelManager/StorePanel/HouseholdButton");
        Tap("PanelManager/HouseholdPanel/Furniture");
        StoreListItem armchair = (StoreListItem)Array.Find(Object.FindObjectsOfType(typeof(StoreListItem)), row => ((StoreListItem)row).storeItem.uid == 410040);
        Transform items = GameObject.Find("House Architecture/Items").transform;
        int objects = items.childCount;

        Tap(armchair.transform.Find("PurchaseButton").GetComponent<UIButton>()); // HouseGame.BuyPlaceableItem: edit mode
        Assert.Equal(1, EquipedHouseholdItemManager.instance.GetPlacedItemsCount());
        Assert.Equal(objects + 1, items.childCount);
        Assert.Equal("1/" + Settings.MAX_ITEM_COUNT, Text(HUD + "TopRightPanel/ItemCount"));

        EngineLoop.Step(() => ((EditModeController)Object.FindObjectOfType(typeof(EditModeController))).Sell()); // its sell button
        Wait(0.1f);
        Assert.Equal(0, EquipedHouseholdItemManager.instance.GetPlacedItemsCount());
        Assert.Equal(objects, items.childCount);
    }
}
