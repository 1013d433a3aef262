// The lobby's scene, built in code as the scene file holds it: the app's managers, the main menu
// with its screens and room buttons, and the login screen with its fields. Used by the example
// and by the lobby's tests.
using System;
using System.Collections.Generic;
using System.Linq;
using CasinoGames;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build fills every field, giving callers direct handles to widgets that LoginUiManager,
/// MessageScript and MainMenuController keep in non-public fields.
/// </summary>
public class LobbyScene
{
    public MainMenuController menu;
    public LoginUiManager login;
    public InputField userName;
    public InputField password;
    public Text errorText;
    public GameObject rememberMeIcon;
    public Button loginButton;
    public Button rememberMeButton;
    public Button whatsappButton;
    public Button closeButton;
    public Text welcomeText;
    public Text balanceText;
    public Text messageText;
    public Button messageOkButton;
    /// <summary>
    /// One entry per MainMenuScreens value, added by Build; ActiveScreens reads each entry's
    /// activeSelf.
    /// </summary>
    public readonly Dictionary<MainMenuScreens, GameObject> screens = new Dictionary<MainMenuScreens, GameObject>();
    /// <summary>
    /// One entry per GameTypes value; the same list is handed to the menu as allRooms.
    /// </summary>
    public readonly List<RoomUiData> rooms = new List<RoomUiData>();

    /// <summary>
    /// The app-wide managers, kept across scenes, as the first scene holds them.
    /// </summary>
    public static void BuildManagers()
    {
        // Each manager is created only while its static instance is unset, so repeated calls, such
        // as from several tests, keep the existing managers.
        if (GameManager.instance == null)
        {
            new GameObject("GameManager").AddComponent<GameManager>();
        }
        if (WebServices.instance == null)
        {
            new GameObject("WebServices").AddComponent<WebServices>();
        }
        if (SocketController.instance == null)
        {
            new GameObject("SocketController").AddComponent<SocketController>();
        }
    }

    public static LobbyScene Build()
    {
        BuildManagers();
        LobbyScene scene = new LobbyScene();
        // The MainMenu tag is what Unity's Camera.main looks up.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("SoundManager").AddComponent<SoundManager>();

        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        GameObject root = NewChild(canvas, "Root");

        List<MainMenuController.Screens> screens = new List<MainMenuController.Screens>();
        // Every screen starts inactive, and the menu controller decides which one to show; the six
        // enum values give six screens, SplashScreen through Message.
        foreach (MainMenuScreens name in Enum.GetValues<MainMenuScreens>())
        {
            GameObject screen = NewChild(root, name.ToString());
            screen.SetActive(false);
            scene.screens[name] = screen;
            screens.Add(new MainMenuController.Screens { screenName = name, screenObject = screen });
        }

        // The login widgets are written into LoginUiManager's fields through EngineHost.SetField,
        // where each string is the target field's name.
        GameObject login = scene.screens[MainMenuScreens.Login];
        scene.userName = NewChild(login, "UserName").AddComponent<InputField>();
        scene.password = NewChild(login, "Password").AddComponent<InputField>();
        scene.errorText = NewChild(login, "ErrorText").AddComponent<Text>();
        scene.rememberMeIcon = NewChild(login, "RememberMeIcon");
        scene.loginButton = NewChild(login, "LoginButton").AddComponent<Button>();
        scene.rememberMeButton = NewChild(login, "RememberMeButton").AddComponent<Button>();
        scene.whatsappButton = NewChild(login, "WhatsappButton").AddComponent<Button>();
        scene.login = login.AddComponent<LoginUiManager>();
        EngineHost.SetField(scene.login, "_userName", scene.userName);
        EngineHost.SetField(scene.login, "_password", scene.password);
        EngineHost.SetField(scene.login, "errorText", scene.errorText);
        EngineHost.SetField(scene.login, "_rememberMeIcon", scene.rememberMeIcon);
        scene.loginButton.onClick.AddListener(scene.login.OnClickOnLogin);
        scene.rememberMeButton.onClick.AddListener(scene.login.OnClickOnRemember);
        scene.whatsappButton.onClick.AddListener(scene.login.OnClickOnWhatsapp);

        GameObject lobby = scene.screens[MainMenuScreens.Lobby];
        // This "UserName" is a Text under the Lobby screen, separate from the login screen's
        // InputField with the same name.
        scene.welcomeText = NewChild(lobby, "UserName").AddComponent<Text>();
        scene.balanceText = NewChild(lobby, "Balance").AddComponent<Text>();
        scene.closeButton = NewChild(lobby, "CloseButton").AddComponent<Button>();
        // One room per game type, each with a Button child; ShownRooms checks the room's parent
        // object.
        foreach (GameTypes gameType in Enum.GetValues<GameTypes>())
        {
            GameObject room = NewChild(lobby, gameType.ToString());
            scene.rooms.Add(new RoomUiData { gameType = gameType, parentObject = room, roomButton = NewChild(room, "Button").AddComponent<Button>() });
        }

        // The Ok label sits under the Ok button, while the Yes and No labels sit beside their
        // buttons under DualButton.
        GameObject message = scene.screens[MainMenuScreens.Message];
        MessageScript messageScript = message.AddComponent<MessageScript>();
        scene.messageText = NewChild(message, "Message").AddComponent<Text>();
        GameObject single = NewChild(message, "SingleButton");
        scene.messageOkButton = NewChild(single, "Ok").AddComponent<Button>();
        GameObject dual = NewChild(message, "DualButton");
        EngineHost.SetField(messageScript, "_messageText", scene.messageText);
        EngineHost.SetField(messageScript, "_singleButtonParent", single);
        EngineHost.SetField(messageScript, "_okButton", scene.messageOkButton);
        EngineHost.SetField(messageScript, "_okButtonText", NewChild(scene.messageOkButton.gameObject, "Text").AddComponent<Text>());
        EngineHost.SetField(messageScript, "_dualButtonParent", dual);
        EngineHost.SetField(messageScript, "_yesButton", NewChild(dual, "Yes").AddComponent<Button>());
        EngineHost.SetField(messageScript, "_yesButtonText", NewChild(dual, "YesText").AddComponent<Text>());
        EngineHost.SetField(messageScript, "_noButton", NewChild(dual, "No").AddComponent<Button>());
        EngineHost.SetField(messageScript, "_noButtonText", NewChild(dual, "NoText").AddComponent<Text>());

        // The controller is added last, so every object it is handed already exists;
        // _splashScreenDuration is public and set directly, while the other fields go through
        // SetField.
        scene.menu = canvas.AddComponent<MainMenuController>();
        scene.menu._splashScreenDuration = 1f;
        EngineHost.SetField(scene.menu, "_canvas", canvas.GetComponent<Canvas>());
        EngineHost.SetField(scene.menu, "_rootObject", root);
        EngineHost.SetField(scene.menu, "screens", screens);
        EngineHost.SetField(scene.menu, "_userData", new MainMenuController.UserData { userName = scene.welcomeText, balanceText = scene.balanceText });
        EngineHost.SetField(scene.menu, "allRooms", scene.rooms);
        // The loading screen is under Root but not in the screens dictionary, so ActiveScreens
        // never lists it.
        EngineHost.SetField(scene.menu, "loadingScreen", NewChild(root, "Loading"));
        scene.closeButton.onClick.AddListener(scene.menu.OnClickOnCloseButton);
        return scene;
    }

    /// <summary>
    /// Creates a named object parented to parent; every object under the canvas is made this way.
    /// </summary>
    private static GameObject NewChild(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// The screens now shown, splash excluded.
    /// </summary>
    public string ActiveScreens()
    {
        // Joins the names of the active screens with commas, for example "Login", or "" when none
        // is active; activeSelf ignores whether the parents are active.
        return string.Join(",", screens.Where(x => x.Key != MainMenuScreens.SplashScreen && x.Value.activeSelf).Select(x => x.Key));
    }

    /// <summary>
    /// The rooms whose buttons are shown.
    /// </summary>
    public List<GameTypes> ShownRooms()
    {
        // The result keeps the list's order, which is the GameTypes enum order.
        return rooms.Where(x => x.parentObject.activeSelf).Select(x => x.gameType).ToList();
    }

    public RoomUiData Room(GameTypes gameType)
    {
        // First throws InvalidOperationException when no room matches; Build adds one room for
        // each GameTypes value.
        return rooms.First(x => x.gameType == gameType);
    }
}
