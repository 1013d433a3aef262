/*
 * Tests for the casino lobby: logging in, opening rooms, the WhatsApp support link, the balance,
 * closing the app and blocked accounts. Each test calls Start for a fresh scene, drives it by
 * invoking button clicks, and uses EngineHost.RunUntil to pump frames until the asynchronous
 * server reply has been applied. LogIn fills the two fields, clicks login and waits for either
 * outcome. Several static managers are shared across tests (PlayerDataManager, GameManager,
 * SocketController). Being in the "server" collection keeps xUnit from running these tests in
 * parallel with others in that collection.
 */
using System.Collections.Generic;
using System.Linq;
using CasinoGames;
using Games.Tests;
using SocketIOClient;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The lobby's jobs, run from the login screen against the game server's stand-in (data.json:
/// player1 all rooms, player2 rooms 10 and 11, newplayer with an unchanged password).
/// </summary>
[Collection("server")]
public class LobbyTests
{
    private static LobbyScene Start()
    {
        // Resets the engine and clears the static profile and logged-in flag, so no test inherits
        // an earlier session; the three frames let the scene's start-up code run before any
        // assertion.
        EngineHost.Reset();
        PlayerDataManager.SetPlayerData(null);
        PlayerDataManager.IS_LOGED_IN = false;
        LobbyScene scene = LobbyScene.Build();
        EngineHost.RunFrames(3);
        return scene;
    }

    private static void LogIn(LobbyScene scene, string userName, string password)
    {
        scene.userName.text = userName;
        scene.password.text = password;
        scene.loginButton.onClick.Invoke();
        // The wait ends on either an error or a finished login with rooms downloaded, so callers
        // must check errorText themselves; a timeout makes RunUntil false and fails here.
        Assert.True(EngineHost.RunUntil(() => scene.errorText.text != "" || (PlayerDataManager.IS_LOGED_IN && GameManager.instance.GetDownloadedRooms() != null)));
    }

    [Fact]
    public void LogInChecksFieldsShowsServerErrorsAndOpensTheLobby()
    {
        LobbyScene scene = Start();
        Assert.Equal("Login", scene.ActiveScreens());

        scene.userName.text = "player1";
        scene.password.text = "";
        // An empty password is rejected on the client, which is why the error can be asserted at
        // once without pumping frames.
        scene.loginButton.onClick.Invoke();
        Assert.Equal("All fields are require", scene.errorText.text);

        LogIn(scene, "player1", "wrong");
        Assert.Equal("Invalid username or password", scene.errorText.text);
        // A rejected login empties both fields, which is why the next LogIn must type both again.
        Assert.Equal("", scene.userName.text);
        Assert.Equal("", scene.password.text);

        // The remember-me button toggles, so it is clicked only when the icon is off, leaving it
        // on for the save checked below.
        if (!scene.rememberMeIcon.activeSelf)
        {
            scene.rememberMeButton.onClick.Invoke();
        }
        LogIn(scene, "player2", "secret2");
        Assert.Equal("", scene.errorText.text);
        Assert.Equal("Lobby", scene.ActiveScreens());
        Assert.Equal("Welcome, player2", scene.welcomeText.text);
        Assert.Equal("1250.50", scene.balanceText.text);
        Assert.Contains("\"userName\":\"player2\"", PlayerPrefs.GetString(GameConstants.PrefsKey.PlayerPersonalDetails.ToString()));
        // Reads the controller's private socket by reflection to confirm that a successful login
        // also opens the socket connection.
        Assert.True(EngineHost.RunUntil(() => EngineHost.GetField<SocketIO>(SocketController.instance, "_socket").Connected));

        // The next start reads the saved profile and fills both fields.
        scene = Start();
        Assert.Equal("player2", scene.userName.text);
        Assert.Equal("secret2", scene.password.text);
        Assert.True(scene.rememberMeIcon.activeSelf);

        // A name outside ASCII reaches the server as typed.
        LogIn(scene, "josé", "secret6");
        Assert.Equal("Welcome, josé", scene.welcomeText.text);
    }

    [Fact]
    public void WhatsappOpensOneOfTheSupportNumbers()
    {
        LobbyScene scene = Start();
        scene.whatsappButton.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => EngineHost.OpenedUrls.Count > 0));
        Assert.Contains(EngineHost.OpenedUrls[0], new[] { "https://wa.me/919876500001?text=", "https://wa.me/919876500002?text=" });
    }

    [Fact]
    public void LobbyShowsAllowedActiveRoomsAndARoomClickLoadsItsScene()
    {
        LobbyScene scene = Start();
        LogIn(scene, "player2", "secret2");
        EngineHost.RunFrames(2);
        // The list is compared in order, so this also checks the order in which allowed rooms are
        // shown.
        Assert.Equal(new List<GameTypes> { GameTypes.Win100, GameTypes.AndarBahar }, scene.ShownRooms());

        scene.Room(GameTypes.Win100).roomButton.onClick.Invoke();
        // A room click stores that room's data and switches both the game manager's scene and
        // Unity's active scene.
        Assert.Equal(1, GameManager.instance.GetCurrentRoomData().roulleteRoomId);
        Assert.Equal(Scenes.Win100, GameManager.instance.GetCurrentScene());
        Assert.Equal("Win100", SceneManager.GetActiveScene().name);

        scene = Start();
        LogIn(scene, "player1", "secret1");
        EngineHost.RunFrames(2);
        Assert.Equal(new List<GameTypes> { GameTypes.AmericanRoulette, GameTypes.Win100, GameTypes.AndarBahar, GameTypes.Ludo }, scene.ShownRooms());
        scene.Room(GameTypes.Ludo).roomButton.onClick.Invoke();
        Assert.Equal("Ludo", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PlayerWithUnchangedPasswordIsSentToChangeIt()
    {
        LobbyScene scene = Start();
        LogIn(scene, "newplayer", "secret3");
        // ActiveScreens joins the open screens with commas, so here the change-password screen
        // sits over the lobby.
        Assert.Equal("Lobby,ChangePassword", scene.ActiveScreens());

        scene.Room(GameTypes.Win100).roomButton.onClick.Invoke();
        Assert.Equal("Please change your password first to continue", scene.messageText.text);
        // The refusal leaves no current room stored, so no scene change has begun.
        Assert.Null(GameManager.instance.GetCurrentRoomData());
        scene.messageOkButton.onClick.Invoke();
        Assert.Equal("Lobby,ChangePassword", scene.ActiveScreens());

        // Closing the others also closes the screens listed after the one shown.
        scene.menu.ToggleScreen(MainMenuScreens.Login, true, true);
        Assert.Equal("Login", scene.ActiveScreens());
    }

    [Fact]
    public void BalanceComesFromTheServer()
    {
        LobbyScene scene = Start();
        LogIn(scene, "player1", "secret1");
        // Zeroing the wallet and the text means the wait below can only end when the fetched
        // server balance is written back.
        PlayerDataManager.GetPlayerGameDetails().totalWallet = 0;
        scene.balanceText.text = "";
        scene.menu.FetchUserRecords();
        Assert.True(EngineHost.RunUntil(() => scene.balanceText.text != ""));
        Assert.Equal("5000", scene.balanceText.text);
    }

    [Fact]
    public void CloseLogsOutAndQuits()
    {
        LobbyScene scene = Start();
        LogIn(scene, "player1", "secret1");
        scene.closeButton.onClick.Invoke();
        // The 1.5 passed to RunUntil is the wait limit for the quit to happen after logout.
        Assert.True(EngineHost.RunUntil(() => EngineHost.QuitCount > 0, 1.5f));

        bool? isSuccess = null;
        PlayerDataManager.FetchUserBalance((amount, success) => isSuccess = success);
        Assert.True(EngineHost.RunUntil(() => isSuccess != null));
        // After close, a balance fetch reports failure, showing the session was ended on the
        // server side too.
        Assert.False(isSuccess);
    }

    [Fact]
    public void BlockedAccountIsToldAndTheAppCloses()
    {
        LobbyScene scene = Start();
        LogIn(scene, "blocked", "secret4");
        Assert.Equal("Your account is blocked by admin, please contact with admin to unlock your account", scene.messageText.text);
        Assert.DoesNotContain("Lobby", scene.ActiveScreens());
        scene.messageOkButton.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => EngineHost.QuitCount >= 2, 5f));
    }

    [Fact]
    public void FailedReplyCarriesTheDefaultError()
    {
        // A reply with empty strings counts as not found, and the out message falls back to the
        // shared default error.
        Assert.False(new ResponseData(WebRequestKey.Login, "", "").IsResponseFound(out string errorMessage));
        Assert.Equal(WebServices.DEFAULT_ERROR, errorMessage);
    }
}
