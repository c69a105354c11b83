// The start: plays the engine's part for the first screens. Downloads the content from the CDN
// stand-in, logs in with the user name and password given, and prints the screen once the scripts
// have loaded the scene after "Intro".
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: dotnet run --project example -- <user> <password>");
            return 2;
        }
        Scenes.Boot();
        if (!Host.RunUntil(() => LoginManager.main != null, 30))
        {
            Console.WriteLine(Scenes.Screen());
            return 1;
        }
        Scenes.Type("username", args[0]);
        Scenes.Type("password", args[1]);
        LoginManager.main.clickedLogin();
        Host.RunUntil(() => SceneManager.GetActiveScene().name != "Intro" || LoginManager.main.loginbtn.interactable, 30);
        Console.WriteLine(Scenes.Screen());
        return SceneManager.GetActiveScene().name != "Intro" ? 0 : 1;
    }
}
