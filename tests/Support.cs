// Every test builds its objects with the start's helpers (Scenes) and the shared ones below (SceneObjects);
// UnityEngine.Screen is named so that Scenes.Screen() does not hide it.
global using static Scenes;
global using static SceneObjects;
global using Screen = UnityEngine.Screen;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.WebSockets;
using System.Threading.Tasks;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One server stand-in on the game's own ports, shared by every test.</summary>
public sealed class ServerFixture : IDisposable
{
    public static Server.GameServer server;

    public ServerFixture()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
        // GAME_TEST_HOST picks another loopback address, so two test runs can share the machine.
        Scenes.serverHost = Environment.GetEnvironmentVariable("GAME_TEST_HOST") ?? "127.0.0.1";
        server = Server.GameServer.Start(Scenes.serverHost);
    }

    public void Dispose() { server.Stop(); }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<ServerFixture> { }

/// <summary>Runs the game as a player would, through the start's own scene set-up.</summary>
public static class Play
{
    static readonly HttpClient http = new HttpClient();
    static int users;

    public static string User;

    public static string NewUser() { return "user" + Environment.ProcessId + "x" + users++; }

    /// <summary>Creates an account on the server stand-in, as the register form does; returns its log-in token.</summary>
    public static string Register(string user, string password)
    {
        var answer = http.GetStringAsync("http://" + Scenes.serverHost + ":6661/?cmd=login&type=su&vers=1.0&username=" + Uri.EscapeDataString(user) + "&password=" + password).Result;
        Assert.Contains("|", answer);
        return answer;
    }

    /// <summary>Starts the game fresh and runs it to the log-in screen.</summary>
    public static LoginManager Boot()
    {
        Host.Reset();
        // The game's statics, whatever a test before left: out of the shops, on the first bar, and the
        // prize wheel counted as shown, so it does not pop up by itself (J12 opens it by its button).
        ServerManager.currentShop = "";
        mainBar.barnum = 1;
        Roulette.opened = true;
        Content.Clear();
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => LoginManager.main != null, 30), Scenes.Screen());
        return LoginManager.main;
    }

    public static void LogIn(string user, string password)
    {
        Scenes.Type("username", user);
        Scenes.Type("password", password);
        LoginManager.main.clickedLogin();
    }

    /// <summary>Boots, logs a new player in and runs until the data is loaded and the next scene is up.</summary>
    public static void ToOpening()
    {
        var user = User = NewUser();
        Register(user, "secret");
        Boot();
        LogIn(user, "secret");
        Assert.True(Host.RunUntil(() => Scene == "Opening", 30), Scenes.Screen());
    }

    public static string Scene { get { return SceneManager.GetActiveScene().name; } }

    /// <summary>The player's data as the server stand-in keeps it.</summary>
    public static JSONNode ServerDb() { return JSON.Parse(ServerFixture.server.DbJson(User)); }

    /// <summary>The ids of the player's items of this name (all of them for null), as the game holds them.</summary>
    public static List<string> Ids(string name)
    {
        var ids = new List<string>();
        foreach (KeyValuePair<string, JSONNode> item in NodeIOClient.db["inv"])
            if (name == null || (string)item.Value["n"] == name) ids.Add(item.Key);
        return ids;
    }

    /// <summary>Puts the pointer over a world point.</summary>
    public static void Mouse(float x, float y)
    {
        var cam = Camera.main;
        float unit = 2f * cam.orthographicSize / Screen.height;
        Input.mousePosition = new Vector3(Screen.width / 2f + (x - cam.transform.position.x) / unit, Screen.height / 2f + (y - cam.transform.position.y) / unit, 0);
    }
}

/// <summary>The content bundle as the tests fill it: prefabs and other assets under the names the scripts load them by.</summary>
public static class Content
{
    static readonly List<string> added = new List<string>();

    /// <summary>An inactive root kept across scene loads, holding prefabs outside the scene.</summary>
    public static GameObject Holder()
    {
        var holder = Inactive("prefabs");
        UnityEngine.Object.DontDestroyOnLoad(holder);
        return holder;
    }

    /// <summary>Lists the asset in the content index (as a downloaded bundle naming it would) and puts o in; returns o.</summary>
    public static T Put<T>(string name, T o, string ext = ".prefab") where T : UnityEngine.Object
    {
        string key = name.ToLowerInvariant();
        if (!AssetBundleHandler.gameAssets.ContainsKey(key))
        {
            AssetBundleHandler.gameAssets[key] = new KeyValuePair<int, string>(AssetBundleHandler.gameAssets["null"].Key, "assets/game/" + key + ext);
            added.Add(key);
        }
        AssetBundle.Put(AssetBundleHandler.gameAssets[key].Value, o);
        return o;
    }

    /// <summary>A new prefab named after the asset's last part (e.g. "popups/credits"), in holder (a new one when null), put in under asset.</summary>
    public static GameObject Prefab(string asset, GameObject holder = null)
    {
        return Put(asset, SceneObjects.Node(holder ?? Holder(), asset.Substring(asset.LastIndexOf('/') + 1)));
    }

    /// <summary>Takes the names added out of the index again, so each test starts with the index the CDN gives.</summary>
    public static void Clear()
    {
        foreach (var key in added) AssetBundleHandler.gameAssets.Remove(key);
        added.Clear();
    }
}

/// <summary>Objects several scenes and prefabs hold, built as the scripts look them up (with Scenes.Inactive and Scenes.Child).</summary>
public static class SceneObjects
{
    /// <summary>A new object under parent (a root when parent is null).</summary>
    public static GameObject Node(GameObject parent, string name)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>A text as the counters clone it for their +/- bubbles.</summary>
    public static Text Label(GameObject parent, string name)
    {
        var go = Node(parent, name);
        go.AddComponent<Shadow>();
        go.AddComponent<Outline>();
        go.AddComponent<CanvasGroup>();
        return go.AddComponent<Text>();
    }

    public static CurrencyFunctions Counter(GameObject parent, string name)
    {
        var text = Label(parent, name);
        var counter = text.gameObject.AddComponent<CurrencyFunctions>();
        counter.Text = text;
        counter.Shadow = text.GetComponent<Shadow>();
        counter.Outline = text.GetComponent<Outline>();
        return counter;
    }

    /// <summary>The level: its xp text with the green +xp effect, the level number and the bar.</summary>
    public static LevelFunctions Level(GameObject parent)
    {
        var level = Child<LevelFunctions>(parent, "level");
        var xp = level.Text = Label(level.gameObject, "xp");
        var green = xp.gameObject.AddComponent<greenEffect>();
        green.Text = xp;
        green.Shadow = xp.GetComponent<Shadow>();
        green.Outline = xp.GetComponent<Outline>();
        level.TextLVL = Child<Text>(level.gameObject, "lvl");
        level.expbar = Child<Image>(level.gameObject, "bar");
        return level;
    }

    /// <summary>The level, coins and treats every screen's handler shows.</summary>
    public static void Currencies(GameObject canvas, out LevelFunctions level, out CurrencyFunctions coins, out CurrencyFunctions treats)
    {
        level = Level(canvas);
        coins = Counter(canvas, "coins");
        treats = Counter(canvas, "treats");
    }

    /// <summary>A trigger collider on a new child.</summary>
    public static Collider2D Collider(GameObject parent, string name)
    {
        var c = Child<BoxCollider2D>(parent, name);
        c.isTrigger = true;
        return c;
    }

    /// <summary>A pet as the player prefabs hold it: PetSetUp with a child for each part, PetHome, the body's animation events, a name tag, a hitbox.</summary>
    public static GameObject Pet(GameObject parent, bool me)
    {
        var pet = Inactive("pet");
        if (parent != null) pet.transform.SetParent(parent.transform);
        var setup = pet.AddComponent<PetSetUp>();
        foreach (var f in typeof(PetSetUp).GetFields())
            if (f.FieldType == typeof(GameObject)) f.SetValue(setup, Node(pet, f.Name));
        setup.PlayerBody.AddComponent<Animator>();
        setup.DisplayName = setup.playerCanvas.AddComponent<Text>();
        var home = pet.AddComponent<PetHome>();
        home.isMe = me;
        home.playerbody = setup.PlayerBody;
        home.sortingGroup = pet.AddComponent<SortingGroup>();
        home.hand2 = Node(pet, "hand").transform;
        home.clickPlayer = Node(pet, "click");
        home.clickPlayer.SetActive(false);
        setup.PlayerBody.AddComponent<goIdle>().pethome = home;
        Collider(pet, "hitbox");
        pet.SetActive(true);
        return pet;
    }

    /// <summary>A house's walls and roofs, each with its collider.</summary>
    public static wallsScript Walls(GameObject house)
    {
        var walls = Child<wallsScript>(house, "walls");
        foreach (var f in typeof(wallsScript).GetFields()) f.SetValue(walls, Child<BoxCollider2D>(walls.gameObject, f.Name).gameObject);
        return walls;
    }

    /// <summary>houseSetUp on go with the parts it places things in: items, players, wallpaper, tile, and the walls.</summary>
    public static houseSetUp HouseParts(GameObject go)
    {
        var house = go.AddComponent<houseSetUp>();
        house.itemsParent = Node(go, "Items");
        house.playersParent = Node(go, "Players");
        house.wallpaperParent = Node(go, "wallpaper");
        house.tileParent = Node(go, "tile");
        house.wallscrpt = Walls(go);
        return house;
    }

    /// <summary>A shop: camera, canvas, the shop's house with its parts, the player's pet and the ShopHandler.</summary>
    public static void ShopScene()
    {
        var canvas = new GameObject("Canvas");
        new GameObject("Main Camera").AddComponent<Camera>();
        var players = new GameObject("players");
        var pet = Pet(players, true);
        var go = Inactive("house");
        go.AddComponent<ItemsSorter>();
        var house = go.AddComponent<ShopSetUp>();
        house.itemsParent = Node(go, "items");
        house.wallpaperParent = Node(go, "wallpaper");
        house.tileParent = Node(go, "tile");
        house.playersParent = players;
        house.wallscrpt = Walls(go);
        var main = Child<mainMenuMain>(go, "main");
        main.player = pet;
        main.house = go;
        go.SetActive(true);
        var handler = Inactive("ShopHandler");
        var shop = handler.AddComponent<ShopHandler>();
        shop.Player = pet;
        shop.house = house;
        shop.playersParent = players;
        Currencies(canvas, out shop.level, out shop.coins, out shop.treats);
        handler.SetActive(true);
    }

    // ---- prefabs in the content ----

    /// <summary>An item prefab: its itemInfo, its icon ("color1", a sprite named after it) and its scripts.</summary>
    public static GameObject ItemPrefab(GameObject holder, string name, string type, params Type[] scripts)
    {
        var go = Node(holder, name);
        var info = go.AddComponent<itemInfo>();
        info.type = type;
        info.generalType = "item";
        info.itemName = name;
        Child<SpriteRenderer>(go, "color1").sprite = new Sprite { name = name };
        foreach (var script in scripts) go.AddComponent(script);
        return Content.Put("items/" + name, go);
    }

    /// <summary>The room's own wallpaper and tile.</summary>
    public static void DisplayPrefabs(GameObject holder)
    {
        var display = Node(holder, "display");
        display.AddComponent<itemInfo>();
        display.AddComponent<tileAndWallpaperSize>();
        display.AddComponent<SpriteRenderer>();
        Content.Put("items/wallpaper01Display", display);
        Content.Put("items/tile01Display", display);
    }

    /// <summary>A bag slot (itemInv) as the inventory and clothes bars list their items in.</summary>
    public static void BagSlotPrefab(GameObject holder)
    {
        var row = Content.Prefab("itemInv", holder);
        row.AddComponent<Image>();
        var slot = row.AddComponent<generalItem>();
        slot.inner = Node(row, "inner");
        slot.container = Child<Image>(slot.inner, "container").gameObject;
        slot.amounttxt = Child<Text>(row, "amount");
    }

    /// <summary>The transition between scenes; its animation's end event calls transitionData.doAction.</summary>
    public static void TransitionPrefab(GameObject holder)
    {
        Child<transitionData>(Content.Prefab("transitionScene", holder), "anim");
    }

    /// <summary>The alert pop-up: an inner panel that fades in, with a place for the icon, a title and a description.</summary>
    public static alertScript AlertPrefab(GameObject holder)
    {
        var alert = Content.Prefab("popups/Alert", holder).AddComponent<alertScript>();
        alert.inner = Child<CanvasGroup>(alert.gameObject, "inner").gameObject;
        alert.iconparent = Node(alert.inner, "icon").transform;
        alert.titletxt = Child<Text>(alert.inner, "title");
        alert.description = Child<Text>(alert.inner, "description");
        return alert;
    }

    /// <summary>The chat bubble shown over a pet.</summary>
    public static void ChatBubblePrefab(GameObject holder)
    {
        var bubble = Content.Prefab("popups/cBubble", holder);
        bubble.AddComponent<CanvasGroup>();
        bubble.AddComponent<chatBubble>().txtfield = Child<Text>(bubble, "text");
    }
}

/// <summary>A second player on its own websocket, speaking the game's binary messages (src/Message.cs).</summary>
public sealed class RawPlayer : IDisposable
{
    readonly ClientWebSocket ws = new ClientWebSocket();
    readonly ConcurrentQueue<Message> inbox = new ConcurrentQueue<Message>();
    public readonly string Name = Play.NewUser();

    /// <summary>Registers (password "secret", as Play does), connects and runs the game's frames until its data comes.</summary>
    public RawPlayer()
    {
        string token = Play.Register(Name, "secret");
        ws.ConnectAsync(new Uri("ws://" + Scenes.serverHost + ":6660"), default).Wait();
        Task.Run(Read);
        var hello = new Message(200u);
        hello.bytes[0] = Message.HEADER_HANDSHAKE;
        Send(hello.SetString(token).SetString("NewComer"));
        Next("ldb");
    }

    async Task Read()
    {
        var buf = new byte[1 << 16];
        var got = new List<byte>();
        try
        {
            while (ws.State == WebSocketState.Open)
            {
                var r = await ws.ReceiveAsync(new ArraySegment<byte>(buf), default);
                got.AddRange(new ArraySegment<byte>(buf, 0, r.Count));
                if (!r.EndOfMessage) continue;
                inbox.Enqueue(new Message(got.ToArray()));
                got.Clear();
            }
        }
        catch (Exception) { }
    }

    public void Send(Message m) { ws.SendAsync(m.GetBuffer(), WebSocketMessageType.Binary, true, default).Wait(); }

    /// <summary>Runs the game's frames until a message of this type (session or room) comes, read up to its fields.</summary>
    public Message Next(string type)
    {
        Message found = null;
        Assert.True(Host.RunUntil(() =>
        {
            while (found == null && inbox.TryDequeue(out var m))
            {
                m.index = 0;
                if (m.GetByte() == Message.HEADER_ROOM) m.GetShort();
                if (m.GetString() == type) found = m;
            }
            return found != null;
        }, 10), "no " + type);
        return found;
    }

    /// <summary>A message to the players of a room, as NodeRoom writes it.</summary>
    public static Message Room(short room, string type)
    {
        var m = new Message(200u);
        m.index = 0;
        return m.setByte(Message.HEADER_ROOM).SetShort(room).SetString(type);
    }

    public void Dispose() { ws.Abort(); ws.Dispose(); }
}
