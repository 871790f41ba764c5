/*
 * Builds the login scene in code. It first makes the shared objects, then a camera, the UI manager
 * and a panel manager whose transform parents every panel. Each panel is created by
 * SceneKit.Panel, and SceneKit.Set fills its fields using field names given as strings. Buttons
 * are tied to panel methods by name through Button. The start and popup panels are set active, and
 * the EZGUIController comes last and receives the panel manager and the popup.
 */
using UnityEngine;

// The scene "LoginCreate": the start screen, login and sign-up, and the new player's character, career and house.
public static class LoginCreateScene
{
	public static void Build()
	{
		// Returns at once when the shared objects already exist, so a second load of this scene
		// reuses them. It must come first because the login panel below reads
		// CommonObjects.FacebookConnector and WebService, which stay null until it has run.
		CommonObjects.Build();

		GameObject camera = SceneKit.Make( "Main Camera", null, typeof( Camera ) );
		// The tag makes this the camera Unity returns as Camera.main.
		camera.tag = "MainCamera";
		SceneKit.Make( "UIManager", null, typeof( UIManager ) );

		UIPanelManager panelManager = SceneKit.Make( "PanelManager", null ).AddComponent<UIPanelManager>();
		Transform panels = panelManager.transform;

		// the panel shown first: the version check brings in the login panel
		StartPanel start = SceneKit.Panel<StartPanel>( "StartPanel", panels );
		start.gameObject.SetActive( true );
		SceneKit.Set( start, "connectingToServerText", SceneKit.Label( "ConnectingText", start.transform, "Connecting to server..." ) );
		// Field and method names are plain strings here, so renaming a panel field or a handler
		// such as StartButtonPressed breaks the link without a compile error.
		SceneKit.Set( start, "startButton", Button<UIButton>( "StartButton", start.transform, "Start", start, "StartButtonPressed" ) );

		LoginPanel login = SceneKit.Panel<LoginPanel>( "LoginPanel", panels );
		SceneKit.Set( login, "fbConnector", CommonObjects.FacebookConnector );
		SceneKit.Set( login, "webservice", CommonObjects.WebService );
		// The login panel gets two child groups: this one holds the choice buttons, and the form
		// below holds the name and password fields. The panel reaches both through its loginGroup
		// and loginForm fields.
		GameObject loginGroup = SceneKit.Make( "LoginGroup", login.transform );
		SceneKit.Set( login, "loginGroup", loginGroup );
		// Only some buttons are stored in panel fields; this one and the other plain UIButtons are
		// reached only through the method they call.
		Button<UIButton>( "ShowLoginButton", loginGroup.transform, "Log In", login, "ShowLoginButtonPressed" );
		SceneKit.Set( login, "facebookLoginButton", Button<UIBtnChangePanel>( "FacebookButton", loginGroup.transform, "Facebook", login, "FacebookButtonPressed" ) );
		Button<UIButton>( "SignUpButton", loginGroup.transform, "Sign Up", login, "CreateButtonPressed" );
		Button<UIButton>( "FastCreateButton", loginGroup.transform, "Play Now", login, "FastCreateButtonPressed" );
		GameObject loginForm = SceneKit.Make( "LoginForm", login.transform );
		SceneKit.Set( login, "loginForm", loginForm );
		SceneKit.Set( login, "userNameEntry", SceneKit.Control<UITextField>( "UserNameEntry", loginForm.transform, "" ) );
		SceneKit.Set( login, "passwordEntry", SceneKit.Control<UITextField>( "PasswordEntry", loginForm.transform, "" ) );
		SceneKit.Set( login, "loginButton", Button<UIBtnChangePanel>( "LoginButton", loginForm.transform, "Log In", login, "LoginButtonPressed" ) );
		Button<UIButton>( "BackButton", loginForm.transform, "Back", login, "HideLoginButtonPressed" );
		SceneKit.Set( login, "validateLoginSprite", SceneKit.Make( "ValidateLoginSprite", login.transform ) );

		CreateAccountPanel createAccount = SceneKit.Panel<CreateAccountPanel>( "CreateAccountPanel", panels );
		SceneKit.Set( createAccount, "userNameEntry", SceneKit.Control<UITextField>( "UserNameEntry", createAccount.transform, "" ) );
		SceneKit.Set( createAccount, "passwordEntry", SceneKit.Control<UITextField>( "PasswordEntry", createAccount.transform, "" ) );
		SceneKit.Set( createAccount, "emailEntry", SceneKit.Control<UITextField>( "EmailEntry", createAccount.transform, "" ) );
		// Holds the login panel object built above, so that panel must exist before this line
		// runs.
		SceneKit.Set( createAccount, "loginPanel", login );
		Button<UIButton>( "CreateButton", createAccount.transform, "Sign Up", createAccount, "CreateButtonPressed" );
		// Instead of calling a method, this button names its target panel by the string the login
		// panel was given at creation.
		SceneKit.Control<UIBtnChangePanel>( "BackButton", createAccount.transform, "Back" ).changeTo = "LoginPanel";

		CreateCharacterPanel createCharacter = SceneKit.Panel<CreateCharacterPanel>( "CreateCharacterPanel", panels );
		SceneKit.Set( createCharacter, "nameEntry", SceneKit.Control<UITextField>( "NameEntry", createCharacter.transform, "" ) );
		SceneKit.Set( createCharacter, "lookText", SceneKit.Label( "LookText", createCharacter.transform, "" ) );
		// These buttons get only a name and a label: no panel method is attached here, and none is
		// stored in a field.
		SceneKit.Control<UIButton>( "MaleButton", createCharacter.transform, "Male" );
		SceneKit.Control<UIButton>( "FemaleButton", createCharacter.transform, "Female" );
		SceneKit.Control<UIButton>( "BodyButton", createCharacter.transform, "Body" );
		SceneKit.Control<UIButton>( "HairButton", createCharacter.transform, "Hair" );
		SceneKit.Control<UIButton>( "OutfitButton", createCharacter.transform, "Outfit" );
		SceneKit.Control<UIButton>( "AccessoryButton", createCharacter.transform, "Accessory" );
		SceneKit.Control<UIButton>( "DoneButton", createCharacter.transform, "Done" );

		SelectCareerPanel career = SceneKit.Panel<SelectCareerPanel>( "SelectCareerPanel", panels );
		SceneKit.Control<UIButton>( "ComputingButton", career.transform, "Computing" );
		SceneKit.Control<UIButton>( "FinanceButton", career.transform, "Finance" );
		SceneKit.Control<UIButton>( "JewelryButton", career.transform, "Jewelry" );
		SceneKit.Control<UIButton>( "WritingButton", career.transform, "Writing" );
		SceneKit.Control<UIButton>( "FashionButton", career.transform, "Fashion" );
		SceneKit.Control<UIButton>( "ArtButton", career.transform, "Art" );

		SelectHomeTypePanel home = SceneKit.Panel<SelectHomeTypePanel>( "SelectHomeTypePanel", panels );
		SceneKit.Control<UIButton>( "CapeButton", home.transform, "Cape" );
		SceneKit.Control<UIButton>( "RanchButton", home.transform, "Ranch" );
		SceneKit.Control<UIButton>( "ModernButton", home.transform, "Modern" );
		SceneKit.Control<UIButton>( "VictorianButton", home.transform, "Victorian" );

		// shown at the start; EZGUIController dismisses it until a popup comes
		PopupPanel popup = SceneKit.Panel<PopupPanel>( "PopupPanel", panels );
		popup.gameObject.SetActive( true );
		// PopupPanel's fields are public, so they are assigned directly instead of through
		// SceneKit.Set.
		popup.titleLabel = SceneKit.Label( "TitleText", popup.transform, "" );
		popup.mainLabel = SceneKit.Label( "MainText", popup.transform, "" );
		popup.leftButton = SceneKit.Control<UIBtnChangePanel>( "LeftButton", popup.transform, "" );
		popup.centerButton = SceneKit.Control<UIBtnChangePanel>( "CenterButton", popup.transform, "" );
		popup.rightButton = SceneKit.Control<UIBtnChangePanel>( "RightButton", popup.transform, "" );

		// Made last, so both the panel manager and the popup it receives already exist.
		EZGUIController controller = SceneKit.Make( "EZGUIController", null ).AddComponent<EZGUIController>();
		controller.panelManager = panelManager;
		SceneKit.Set( controller, "_popupPanel", popup );
	}

	// A button that calls the panel's method when tapped.
	static T Button<T>( string name, Transform parent, string text, MonoBehaviour panel, string method ) where T : UIButton
	{
		// T is UIButton or a subclass such as UIBtnChangePanel. The typed button is returned so
		// callers can store it in a field of that type.
		T button = SceneKit.Control<T>( name, parent, text );
		button.scriptWithMethodToInvoke = panel;
		button.methodToInvoke = method;
		return button;
	}
}
