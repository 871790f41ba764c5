/*
 * Drives the game's start-up and first house visit end to end through the helpers inherited from
 * GameRun: each test calls Launch, then taps, types, slides and waits, and checks the current
 * panel, popup title, loaded level and the shared Data model. Tests that need outside input write
 * a file under _dir and point an environment variable at it before Launch, so the game reads it on
 * that start. Launch can be called again in the same test to restart the game, and the saved-login
 * file in Application.persistentDataPath carries the session over to that restart.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The jobs of the game's start, driven as the host drives them.
public class GameStartJobsTests : GameRun
{
    [Fact]
    public void StartScreenLetsTheClientInOrBlocksItForARequiredUpdate()
    {
        // The first launch runs without a version file, so the login panel shows and no popup is
        // open.
        Launch();
        Assert.Equal("LoginPanel", CurrentPanel);
        Assert.Null(PopupTitle);

        string update = Path.Combine(_dir, "update.xml");
        File.WriteAllText(update, "<versions><update version=\"15120200\" required=\"false\" instructions=\"\"/></versions>");
        Environment.SetEnvironmentVariable("FAMILY_SERVICE_VERSION_FILE", update);
        Launch(); // no version newer than the client's: it is up to date
        Assert.Equal("LoginPanel", CurrentPanel);

        // The version file is rewritten with a higher number marked required, and its instructions
        // text is expected to show up in the popup.
        File.WriteAllText(update, "<versions><update version=\"15120300\" required=\"true\" instructions=\"Get the new version.\"/></versions>");
        Environment.SetEnvironmentVariable("FAMILY_SERVICE_VERSION_FILE", update);
        Launch();

        Assert.Equal("Sorry", PopupTitle);
        Assert.Contains("Get the new version.", Text("PanelManager/PopupPanel/MainText"));
        foreach (string button in new[] { "LeftButton", "CenterButton", "RightButton" })
            Assert.True(Control<UIButton>("PanelManager/PopupPanel/" + button).IsHidden()); // no way past it
        // The game stays on the start panel behind the popup.
        Assert.Equal("StartPanel", CurrentPanel);
    }

    [Fact]
    public void SignUpRefusesATakenNameThenSetsUpTheNewPlayerInTheChosenHouse()
    {
        Launch();
        // The name "ranch" is the one LogIn uses with "pw" later in this document, so this sign-up
        // with it is refused.
        SignUp("ranch", "other", "other@example.com");
        Assert.Equal("We're Sorry", PopupTitle);
        Assert.NotEqual("CreateCharacterPanel", CurrentPanel);
        // The refusal popup has to be closed before the next sign-up can be tapped.
        Tap("PanelManager/PopupPanel/CenterButton");

        SignUp("pat", "secret1", "pat@example.com");
        Assert.Equal("CreateCharacterPanel", CurrentPanel);
        Type("PanelManager/CreateCharacterPanel/NameEntry", "Pat");
        Tap("PanelManager/CreateCharacterPanel/DoneButton");
        Tap("PanelManager/SelectCareerPanel/FashionButton");
        Tap("PanelManager/PopupPanel/RightButton");
        Wait(1);
        FamilyService.Stop(); // the chosen house cannot be posted: the choice can be made again
        Tap("PanelManager/SelectHomeTypePanel/CapeButton");
        Tap("PanelManager/PopupPanel/RightButton");
        Wait(1);
        // The failed post leaves the house choice open instead of moving on.
        Assert.Equal("SelectHomeTypePanel", CurrentPanel);
        // The service is back for the second choice, so Modern can be posted.
        StartService();
        Tap("PanelManager/SelectHomeTypePanel/ModernButton");
        Tap("PanelManager/PopupPanel/RightButton");
        Wait(3);

        Assert.Equal("UIScene", Application.loadedLevelName);
        // The household keeps the house type as an int, so the enum is cast before comparing.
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
        // A refused login leaves the LoginCreate level loaded and opens the "We're Sorry" popup.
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
        // After logout, the first string in the saved-login file has been cleared to empty.
        using (BinaryReader saved = new BinaryReader(File.OpenRead(Path.Combine(Application.persistentDataPath, GlobalDataModel.SAVED_LOGIN_FILE))))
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
        using (BinaryReader saved = new BinaryReader(File.OpenRead(Path.Combine(Application.persistentDataPath, GlobalDataModel.SAVED_LOGIN_FILE))))
            Assert.NotEqual(saved.ReadString(), saved.ReadString()); // a password of its own, not the name
        SetUpNewPlayer("Cape");
        Assert.Equal("UIScene", Application.loadedLevelName);

        Launch(); // the saved login
        Assert.Equal("UIScene", Application.loadedLevelName);
    }

    [Fact]
    public void FacebookSignInMakesTheAccountOfTheSignedInUser()
    {
        string settings = Path.Combine(_dir, "facebook.json");
        // The Facebook settings give the user id as a string, and the player's FacebookID later
        // reads it back as the long 100001.
        File.WriteAllText(settings, "{\"id\":\"100001\",\"name\":\"Pat Smith\",\"friends\":[]}");
        Environment.SetEnvironmentVariable("FACEBOOK_SETTINGS", settings);
        Launch();

        Tap(LOGIN + "LoginGroup/FacebookButton");
        Wait(1);
        // Two popups appear in turn during the Facebook sign-in, and each is closed with its
        // center button.
        Tap("PanelManager/PopupPanel/CenterButton");
        Wait(1);
        Tap("PanelManager/PopupPanel/CenterButton");
        Wait(0.5f);

        Assert.Equal("CreateCharacterPanel", CurrentPanel);
        Assert.Equal(100001L, Data.Player.FacebookID);

        // a restart logs in with the saved Facebook id, back to the unfinished character
        Launch();
        // The restart is given a second for the saved Facebook login to finish before the panel is
        // checked.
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
        // "n0" formats with the culture's group separators and no decimals, so a balance of 1950
        // shows as "1,950" in an English culture.
        Assert.Equal(Data.houseHold.BankBalance.ToString("n0"), Text(HUD + "TopRightPanel/MoneyText"));
        // The slider runs from 0 to 1, so a happiness of 87 shows as 0.87.
        Assert.Equal(Data.Player.Happiness / 100f, Control<UISlider>(top + "HappinessSlider").Value);

        Data.houseHold.AddToBankBalance(250);
        // The money text updates on its own. The test waits just over two seconds after the
        // deposit before reading it again.
        Wait(2.1f);
        Assert.Equal(Data.houseHold.BankBalance.ToString("n0"), Text(HUD + "TopRightPanel/MoneyText"));

        Tap(HUD + "RotatePanel/RotateLeftButton");
        Wait(2);
        // eulerAngles are floats, so the yaw is rounded before comparing. One left turn leaves the
        // camera at 270 degrees.
        Assert.Equal(270, Mathf.RoundToInt(GameObject.Find("Camera2").transform.eulerAngles.y));
        int hidden = 0; // the walls turned to the camera are hidden and let a tap through to what is behind them
        foreach (Transform wall in GameObject.Find("House Architecture/Walls").transform)
            if (!wall.renderer.enabled)
            {
                RaycastHit hit;
                // A ray through a hidden wall's screen point must hit something other than that
                // wall.
                Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(wall.position)), out hit));
                Assert.NotSame(wall, hit.transform);
                hidden++;
            }
        // If no wall were hidden, the loop above would check nothing, so at least one hidden wall
        // is required.
        Assert.NotEqual(0, hidden);

        Tap(top + "RightCharacterButton");
        Assert.Equal("Eve", Text(top + "CharacterNameText"));
        Assert.Equal("Eve", Data.CurrentCharacter.Profile.Name);
        Tap(top + "LeftCharacterButton");
        Assert.Equal("Dan", Text(top + "CharacterNameText"));

        SoundFXManager sound = SoundFXManager.FindSoundFXManager();
        AudioSource music = sound.GetComponent<AudioSource>();
        // The clip name is noted before the settings are touched, so PlayNextTrack can be shown to
        // change it.
        string track = music.clip.name;
        Tap(HUD + "ToolBarPanel/SettingsButton");
        Slide("PanelManager/SettingsPanel/MusicVolumeSlider", 0.2f);
        Slide("PanelManager/SettingsPanel/EffectsVolumeSlider", 0.9f);
        Tap("PanelManager/SettingsPanel/PlayNextTrackButton");
        // Volumes are compared to three decimal places because the slider values are floats.
        Assert.Equal(0.2f, sound.GetMusicVolume(), 3);
        Assert.Equal(0.9f, sound.fxVolume, 3);
        Assert.NotEqual(track, music.clip.name);
    }
}
