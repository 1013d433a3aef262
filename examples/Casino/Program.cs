// The program's start: builds the lobby's scene in code, types the user name and password given
// on the command line into the login fields, clicks Login and prints what the screens then show.
// Start the game server's stand-in first and set CASINO_SERVER=http://127.0.0.1 (see README).
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: Casino <user name> <password>");
            return 2;
        }
        LobbyScene scene = LobbyScene.Build();
        EngineHost.RunFrames(5);
        Console.WriteLine("Screen: " + scene.ActiveScreens());

        scene.userName.text = args[0];
        scene.password.text = args[1];
        scene.loginButton.onClick.Invoke();
        EngineHost.RunUntil(() => scene.errorText.text != "" || scene.screens[CasinoGames.MainMenuScreens.Message].activeSelf || (scene.screens[CasinoGames.MainMenuScreens.Lobby].activeSelf && scene.ShownRooms().Count > 0));
        EngineHost.RunFrames(10);

        Console.WriteLine("Screen: " + scene.ActiveScreens());
        if (scene.errorText.text != "")
        {
            Console.WriteLine("Error: " + scene.errorText.text);
            return 1;
        }
        if (scene.screens[CasinoGames.MainMenuScreens.Message].activeSelf)
        {
            Console.WriteLine("Message: " + scene.messageText.text);
        }
        if (scene.screens[CasinoGames.MainMenuScreens.Lobby].activeSelf)
        {
            Console.WriteLine(scene.welcomeText.text);
            Console.WriteLine("Balance: " + scene.balanceText.text);
            Console.WriteLine("Rooms: " + string.Join(", ", scene.ShownRooms()));
        }
        return 0;
    }
}
