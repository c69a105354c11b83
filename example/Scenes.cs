// The start's part of the engine: Unity's scenes are not here, so this builds the objects that the
// scripts of the first screens look up, with the fields they use, when a scene loads.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>The server stand-in's address on this machine, and its CDN.</summary>
    public static string serverHost = "127.0.0.1";
    public static string cdnUrl { get { return "http://" + serverHost + ":6661/cdn/"; } }

    /// <summary>Starts the game as its first scene does: the content download screen.</summary>
    public static AssetBundleHandler Boot()
    {
        Host.SceneLoading = Fill;
        var boot = Inactive("AssetBundleHandler");
        var handler = boot.AddComponent<AssetBundleHandler>();
        handler.cdnUrl = cdnUrl;
        handler.textAlert = Child<Text>(boot, "textAlert");
        handler.textLoading = Child<Text>(boot, "textLoading");
        handler.fillBar = Child<Image>(boot, "fillBar");
        boot.SetActive(true);
        return handler;
    }

    /// <summary>Creates a scene's objects that its scripts look up.</summary>
    public static void Fill(string scene)
    {
        if (scene != "Intro") return;
        var server = Inactive("ServerManager");
        server.AddComponent<ServerManager>().pingField = Child<Text>(server, "ping");
        server.SetActive(true);
        ServerManager.localServer = serverHost;
        ServerManager.root.setServer(serverHost);
        var dev = new GameObject("DevToggle");
        dev.AddComponent<Toggle>().isOn = true;
        dev.AddComponent<DevToggleScript>();

        var canvas = new GameObject("Canvas");
        var login = Inactive("Login");
        login.transform.SetParent(canvas.transform);
        var manager = login.AddComponent<LoginManager>();
        manager.loginNormal = Child<Transform>(login, "loginNormal");
        foreach (var field in new[] { "username", "password" })
        {
            var input = Child<InputField>(manager.loginNormal.gameObject, field);
            Child<Text>(input.gameObject, "Text");
            Child<Text>(input.gameObject, "Placeholder");
        }
        manager.playerAnimator = Child<Animator>(login, "pet");
        manager.loginbtn = Child<Button>(login, "login");
        manager.registerbtn = Child<Button>(login, "register");
        manager.randbtn = Child<Button>(login, "relogin");
        manager.randbtn.gameObject.SetActive(false);
        manager.randbtn.gameObject.AddComponent<reLogin>().loginmgr = manager;
        manager.randbtn.gameObject.SetActive(true);
        manager.state = Child<Text>(login, "state");
        login.SetActive(true);

        var intro = Inactive("introhandler");
        intro.AddComponent<introhandler>().txt = Child<Text>(intro, "txt");
        intro.SetActive(true);
    }

    /// <summary>Types into a field as a user does: a tap on it, then the text.</summary>
    public static void Type(string field, string text)
    {
        var manager = LoginManager.main;
        manager.clickedOnField();
        var input = manager.loginNormal.Find(field);
        input.GetComponent<InputField>().text = text;
        input.Find("Text").GetComponent<Text>().text = text;
    }

    /// <summary>What the screen shows: the scene and the texts of the active Text components.</summary>
    public static string Screen()
    {
        var shown = "scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        foreach (var text in Object.FindObjectsOfType<Text>())
            if (text.text != "") shown += "\n" + text.name + ": " + text.text;
        return shown;
    }

    public static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }
}
