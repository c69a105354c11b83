using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The mini games: fishing (J22), the runner with hurdles (J23), and screenshot and share (J25).</summary>
[Collection("game")]
public class GamesTests
{
    // ---- fishing ----

    [Fact]
    public void FishingPicksABaitCastsAndLandsTheFish()
    {
        var fishing = StartFishing(1);
        var inventory = fishInventory.main;
        var worm = Worms().Single();
        var tile = Tiles(inventory).Single();

        tile.OnPointerClick(new PointerEventData());
        Host.Frame();
        Assert.Equal(worm, fishing.baitId);
        Assert.Equal("worm(Clone)", Hooked(fishing).name);
        Assert.Empty(Tiles(inventory));

        var clicker = UnityEngine.Object.FindObjectOfType<clickToFish>();
        clicker.OnPointerClick(new PointerEventData());
        Assert.True(Host.RunUntil(() => fishing.caught, 10));
        Assert.True(fishing.BarProgress.activeSelf);
        Assert.DoesNotContain(worm, ServerFixture.server.DbJson(Play.User));
        Assert.Empty(Worms());

        // The player keeps clicking to reel the fish in before the bar empties.
        for (int i = 0; i < 60 && fishing.caught; i++)
        {
            clicker.OnPointerClick(new PointerEventData());
            Host.Run(0.45f);
        }
        string fish = fishing.fishTxt["n"];
        Assert.False(fishing.threw);
        Assert.Equal(fish + "(Clone)", Hooked(fishing).name);
        Assert.Equal((float)fishing.fishTxt["s"], Hooked(fishing).transform.localScale.x);
        Assert.Equal("IdleAnim", fishing.ThrowPoint.GetComponent<Animator>().lastState);
        Assert.True(Host.RunUntil(() => Inventory().Contains(fish), 10));
        var server = JSON.Parse(ServerFixture.server.DbJson(Play.User));
        Assert.Contains(fish, Names(server["inv"]));
        Assert.Equal((int)server["xp"], (int)NodeIOClient.db["xp"]);
        Assert.False(fishing.BarProgress.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FishThatIsNotReeledInGetsAwayWithTheBait()
    {
        var fishing = StartFishing(2);
        Assert.Equal("x2", Tiles(fishInventory.main).Single().amounttxt.text);
        Tiles(fishInventory.main).Single().OnPointerClick(new PointerEventData());
        Host.Frame();
        // The other worm stays in the panel while one is on the hook.
        Assert.Single(Tiles(fishInventory.main));
        UnityEngine.Object.FindObjectOfType<clickToFish>().OnPointerClick(new PointerEventData());
        Assert.True(Host.RunUntil(() => fishing.caught, 10));

        Assert.True(Host.RunUntil(() => !fishing.caught, 10));
        Assert.Equal("fishingMad", fishing.playerbody.GetComponent<Animator>().lastState);
        Assert.Equal("", fishing.baitId);
        Assert.False(fishing.threw);
        Host.Run(1);
        Assert.Single(Worms());
        Assert.Single(Names(JSON.Parse(ServerFixture.server.DbJson(Play.User))["inv"]), n => n == "worm");
        Assert.DoesNotContain(Inventory(), n => n.StartsWith("fish") || n == "goldfish");
        Assert.Empty(Host.Errors);
    }

    /// <summary>Logs in, buys worms as the food shop does and opens the fishing scene.</summary>
    static fishingScript StartFishing(int worms)
    {
        Play.ToOpening();
        var buy = new Message(new byte[60]);
        buy.bytes[0] = Message.HEADER_SESSION;
        buy.SetString("buy").SetString("food").SetString("worm").SetInt(worms);
        NodeIOClient.Socket.Send(buy.GetBuffer());
        Assert.True(Host.RunUntil(() => Worms().Count == worms, 10));
        Load("Fishing", FishingScene);
        Assert.True(Host.RunUntil(() => Tiles(fishInventory.main).Count == 1, 5));
        Assert.Equal(ServerManager.root.thing, FishingSceneHandler.main.gameObject);
        return fishingScript.main;
    }

    static void FishingScene()
    {
        var worm = Node<itemInfo>("worm");
        worm.isBait = true;
        worm.generalType = "item";
        Prefab("items/worm", worm.gameObject);
        foreach (var name in new[] { "null", "fish01", "fish02", "fish03", "goldfish" })
            Prefab("items/" + name, Node<itemInfo>(name).gameObject).GetComponent<itemInfo>().generalType = "item";
        var tile = Node<fishItem>("itemFish");
        tile.container = Node<Image>("container", tile.gameObject).gameObject;
        tile.inner = Node("inner", tile.gameObject);
        tile.amounttxt = Node<Text>("amount", tile.gameObject);
        Prefab("itemFish", tile.gameObject);

        var root = Node("FishingScene");
        root.SetActive(false);
        var handler = root.AddComponent<FishingSceneHandler>();
        handler.coins = Currency("coins", root);
        handler.treats = Currency("treats", root);
        handler.Player = Node("Player", root);
        var pet = Pet(handler.Player);
        pet.PlayerBody.AddComponent<Animator>();

        var fishing = handler.fishingscr = Node<fishingScript>("fishing", root);
        fishing.playerbody = pet.PlayerBody;
        fishing.Boat = Node<Animator>("Boat", root).gameObject;
        fishing.ThrowPoint = Node<Animator>("ThrowPoint", root).gameObject;
        fishing.ThrowPoint.transform.position = new Vector3(2, 0, 0);
        fishing.Item = Node("Item", root);
        fishing.Item.transform.position = new Vector3(-1, -2, 0);
        fishing.ReelHand = Node("ReelHand", root);
        fishing.BarProgress = Node<CanvasGroup>("BarProgress", root).gameObject;
        fishing.BarProgress.SetActive(false);
        fishing.ProgressBar = Node<Image>("ProgressBar", fishing.BarProgress);
        fishing.barThing = Node("barThing", root);
        var line = fishing.rodLine = Node<RodLineScript>("rodLine", root);
        line.gameObject.AddComponent<LineRenderer>();
        line.StartPoint = Node("StartPoint", root);
        line.EndPoint = fishing.ThrowPoint;
        line.Squarelol = Node("Squarelol", root);
        line.C1 = Node("C1", root);
        line.C2 = Node("C2", root);

        var inventory = handler.inventory = Node<fishInventory>("inventory", root);
        inventory.container = Node("container", inventory.gameObject);
        var tabs = Node<generalTabScript>("tabs", inventory.gameObject);
        foreach (var name in new[] { "bait", "all" })
        {
            var tab = Node<generalTabButton>(name, tabs.gameObject);
            tab.tabname = name;
            tab.isDefault = name == "bait";
            tab.icon = Node("icon", tab.gameObject);
            tab.gameObject.AddComponent<CanvasGroup>();
            tab.gameObject.AddComponent<Image>();
        }

        var water = Node<FishAreaScript>("water", root);
        water.circle = Node("circle", water.gameObject).GetComponent<RectTransform>();
        var clicker = Node<clickToFish>("clickToFish", water.gameObject);
        clicker.fishScript = fishing;
        clicker.magicZone = Node("magicZone", clicker.gameObject);
        root.SetActive(true);
    }

    static CurrencyFunctions Currency(string name, GameObject parent)
    {
        var c = Node<CurrencyFunctions>(name, parent);
        c.Text = c.gameObject.AddComponent<Text>();
        c.Shadow = c.gameObject.AddComponent<Shadow>();
        c.Outline = c.gameObject.AddComponent<Outline>();
        c.gameObject.AddComponent<CanvasGroup>();
        return c;
    }

    static List<fishItem> Tiles(fishInventory inventory)
    {
        return inventory.container.GetComponentsInChildren<fishItem>().Where(t => t != null).ToList();
    }

    static GameObject Hooked(fishingScript fishing)
    {
        return fishing.ThrowPoint.transform.Cast<Transform>().Select(t => t.gameObject).Single(g => g != null);
    }

    static List<string> Inventory() { return Names(NodeIOClient.db["inv"]); }

    static List<string> Names(JSONNode inv) { return inv.Select(i => (string)i.Value["n"]).ToList(); }

    static List<string> Worms()
    {
        var ids = new List<string>();
        foreach (var item in NodeIOClient.db["inv"]) if (item.Value["n"] == "worm") ids.Add(item.Key);
        return ids;
    }

    // ---- the runner ----

    [Fact]
    public void RunnerStartsOnATapJumpsBoostsAndTapsABanana()
    {
        var player = StartRunner();
        var body = player.playerBody.GetComponent<Animator>();
        Tap();
        Assert.True(player.running);
        Assert.Equal("AnimRun", body.lastState);
        Host.Run(1);
        Assert.True(player.transform.position.x > 0.5f);
        Assert.Equal(player.transform.position.x + 5, Camera.main.transform.position.x, 3);
        // The ground reaches past the camera's right edge, piece after 10-unit piece.
        var last = MainScript.mainScript.lastSpawned.transform.position.x;
        Assert.Equal(19.99f, last, 3);
        Assert.True(Camera.main.orthographicSize * Screen.width / Screen.height + Camera.main.transform.position.x < last);

        Tap();
        Assert.Equal("JumpAnim", player.animState);
        Assert.False(player.canJump);
        Send(player, "OnCollisionEnter2D", new Collision2D { collider = GameObject.Find("ground").GetComponent<Collider2D>() });
        Assert.True(player.canJump);
        Assert.Equal("AnimRun", player.animState);

        var collider = player.GetComponent<Collider2D>();
        var pad = UnityEngine.Object.FindObjectOfType<SpeedPad>();
        Send(pad, "OnTriggerEnter2D", collider);
        Assert.Equal(1, player.onSpeedPads);
        Host.Run(0.25f);
        float speed = player.moveSpeed;
        Tap();
        Assert.Equal(0, player.onSpeedPads);
        Assert.Equal("BoostedRun", body.lastState);
        Assert.True(player.moveSpeed > speed + 1.5f);
        Assert.NotEqual("JumpAnim", player.animState);

        var boost = UnityEngine.Object.FindObjectOfType<extraSpeed>();
        Send(boost, "OnTriggerEnter2D", collider);
        Assert.Equal(boost.speed, player.extraSpeed);
        Send(boost, "OnTriggerExit2D", collider);
        Assert.Equal(0, player.extraSpeed);

        var spawner = UnityEngine.Object.FindObjectOfType<waterSpawner>();
        Send(spawner, "OnTriggerEnter2D", collider);
        Host.Run(0.6f);
        Send(spawner, "OnTriggerExit2D", collider);
        var drops = UnityEngine.Object.FindObjectsOfType<waterDrop>().Where(d => d.name == "waterdrop(Clone)").ToList();
        Assert.Equal(2, drops.Count);
        Assert.Equal(3f, drops[0].transform.position.y);
        Host.Frame();
        Assert.Equal("waterdropping", drops[0].GetComponentInChildren<Animator>().lastState);
        Send(drops[0], "OnCollisionEnter2D", new Collision2D { collider = collider });
        Assert.Equal("waterdrop", drops[0].GetComponentInChildren<Animator>().lastState);

        // A tap on a banana knocks it away instead of jumping.
        var banana = UnityEngine.Object.FindObjectOfType<bananamouse>();
        var obstacle = banana.bananaObs.GetComponent<Obstacle>();
        banana.GetComponent<Collider2D>().bounds = new Bounds(new Vector3(Camera.main.transform.position.x, 0, 0), new Vector3(1, 1, 0));
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Tap();
        Assert.True(banana == null);
        Assert.True(obstacle.used);
        Assert.Equal("bananahit", obstacle.obs.GetComponent<Animator>().lastState);
        Assert.Equal(RigidbodyType2D.Dynamic, obstacle.GetComponent<Rigidbody2D>().bodyType);
        Assert.Equal("AnimRun", player.animState);
        Assert.Equal(0, player.Falls);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HurdleHitShowsThePainFaceUntilThePetGetsUp()
    {
        var player = StartRunner();
        var pet = player.GetComponent<PetSetUp>();
        Tap();
        Host.Run(0.5f);
        var hurdle = UnityEngine.Object.FindObjectOfType<hurdleObstacle>();
        Send(hurdle, "OnTriggerEnter2D", player.GetComponent<Collider2D>());
        Host.Frame();
        Assert.Equal(1, player.Falls);
        Assert.Equal("FallAnim", player.animState);
        Assert.Equal("hurdlehit", hurdle.obs.GetComponent<Animator>().lastState);
        Assert.Equal("eyepain(Clone)", Part(pet.eyeChild));
        Assert.Equal("eyepain(Clone)", Part(pet.eye2Child));
        Assert.Equal("mouthpain(Clone)", Part(pet.mouthChild));
        // No jump while down, and the same hurdle trips only once.
        Tap();
        Assert.Equal("FallAnim", player.animState);
        Send(hurdle, "OnTriggerEnter2D", player.GetComponent<Collider2D>());
        Assert.Equal(1, player.Falls);

        Host.Run(2f / 1.3f);
        Assert.Equal(0, player.Falls);
        Assert.Equal("faceNormal", player.playerBody.GetComponent<Animator>().lastState);
        Assert.Equal("eye01(Clone)", Part(pet.eyeChild));
        Assert.Equal("mouth01(Clone)", Part(pet.mouthChild));
        // Running into a banana trips the pet as well.
        Send(UnityEngine.Object.FindObjectOfType<Obstacle>(), "OnTriggerEnter2D", player.GetComponent<Collider2D>());
        Assert.Equal(1, player.Falls);
        Assert.Empty(Host.Errors);
    }

    static PlayerScript StartRunner()
    {
        Play.ToOpening();
        Load("Runner", RunnerScene);
        Assert.Equal(ServerManager.root.thing, UnityEngine.Object.FindObjectOfType<HurdleHandler>().gameObject);
        return PlayerScript.script;
    }

    static void RunnerScene()
    {
        foreach (var name in new[] { "block1", "block2", "block4", "block5", "block6", "grass0", "banner0", "Stairs0" })
            Prefab(name, Piece(name, 0));
        foreach (var name in new[] { "outfit/eye/eye01", "outfit/eye/eyepain", "outfit/mouth/mouth01", "outfit/mouth/mouthpain" })
            Prefab(name, Node(name.Split('/')[2]));
        var drop = Node<waterDrop>("waterdrop");
        Node<Animator>("drop", drop.gameObject);
        Prefab("waterdrop", drop.gameObject);

        var root = Node("RunnerScene");
        root.SetActive(false);
        var camera = Node<Camera>("Main Camera", root);
        camera.gameObject.AddComponent<CameraScript>();
        var player = Node<PlayerScript>("Player", root);
        player.running = false;
        player.playerBody = Pet(player.gameObject).PlayerBody;
        player.playerBody.AddComponent<Animator>();
        player.shadow = Node("shadow", root);
        player.gameObject.AddComponent<Rigidbody2D>();
        player.gameObject.AddComponent<BoxCollider2D>();
        Node<HurdleHandler>("HurdleHandler", root).Player = player.gameObject;
        var main = Node<MainScript>("MainScript", root);
        main.lastSpawned = Piece("ground", 0, root);
        main.lastSpawned.AddComponent<BoxCollider2D>();
        main.lastSpawned.tag = "Blocks";
        main.lastGrassSpawned = Piece("grass", 0, root);
        main.lastBannerSpawned = Piece("banner", 0, root);
        main.lastStairsSpawned = Piece("stairs", 0, root);

        var pad = Node<SpeedPad>("SpeedPad", root);
        pad.spriteSymbol = Node<SpriteRenderer>("symbol", pad.gameObject).gameObject;
        Node<extraSpeed>("extraSpeed", root).speed = 2;
        Node<waterSpawner>("waterSpawner", root).transform.position = new Vector3(8, 3, 0);
        var hurdle = Node<hurdleObstacle>("hurdle", root);
        hurdle.obs = Node<Animator>("obs", hurdle.gameObject).gameObject;
        hurdle.obs.AddComponent<SpriteRenderer>();
        var banana = Node<Obstacle>("banana", root);
        banana.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        banana.obs = Node<Animator>("obs", banana.gameObject).gameObject;
        banana.obs.AddComponent<SpriteRenderer>();
        var mouse = Node<bananamouse>("mouse", banana.gameObject);
        mouse.bananaObs = banana.gameObject;
        mouse.gameObject.AddComponent<BoxCollider2D>();
        mouse.gameObject.tag = "banana";
        root.SetActive(true);
    }

    /// <summary>A scenery piece 10 units wide at x.</summary>
    static GameObject Piece(string name, float x, GameObject parent = null)
    {
        var piece = Node(name, parent);
        piece.transform.position = new Vector3(x, 0, 0);
        Node<SpriteRenderer>("sprite", piece).bounds = new Bounds(new Vector3(x, 0, 0), new Vector3(10, 2, 0));
        return piece;
    }

    static string Part(GameObject slot)
    {
        return slot.transform.Cast<Transform>().Select(t => t.gameObject).Single(g => g != null).name;
    }

    static void Tap()
    {
        Input.mouseButtonsDown.Add(0);
        Host.Frame();
        Input.mouseButtonsDown.Clear();
    }

    // ---- screenshot and share ----

    [Fact]
    public void ScreenshotIsSavedShownInItsPopupAndShared()
    {
        Play.Boot();
        var prefab = Node<ScreenshotPopup>("ScreenshotPopup");
        prefab.inner = Node<CanvasGroup>("inner", prefab.gameObject).gameObject;
        prefab.loading = Node("loading", prefab.gameObject);
        prefab.img = Node<Image>("img", prefab.gameObject);
        Prefab("popups/ScreenshotPopup", prefab.gameObject);
        var canvas = GameObject.Find("/Canvas");
        var button = Node<Button>("screenshot", canvas);
        button.gameObject.AddComponent<ScreenshotScript>();
        Host.Frame();

        button.OnPointerClick(new PointerEventData());
        Assert.True(Host.RunUntil(() => canvas.GetComponentInChildren<ScreenshotPopup>() != null, 5));
        var popup = canvas.GetComponentInChildren<ScreenshotPopup>();
        var path = Path.Combine(Application.persistentDataPath, "PetPalsScreenshots", "img0.png");
        Assert.Equal(path, Path.GetFullPath(popup.pathl));
        var png = File.ReadAllBytes(path);
        Assert.Equal(0x89, png[0]);
        Assert.Equal((float)Screen.width, popup.img.sprite.rect.width);
        Assert.Equal((float)Screen.height, popup.img.sprite.texture.height);
        Assert.False(popup.loading.activeSelf);
        Host.Run(0.8f);
        Assert.Equal(1f, popup.inner.GetComponent<CanvasGroup>().alpha);

        popup.shareSc();
        Host.Frame();
        popup.Close();
        Host.Frame();
        Assert.True(popup == null);
        Assert.Empty(Host.Errors);
    }

    // ---- helpers ----

    static GameObject Node(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    static T Node<T>(string name, GameObject parent = null) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    /// <summary>Puts a prefab into the content bundle under the name the scripts load it by.</summary>
    static GameObject Prefab(string name, GameObject prefab)
    {
        name = name.ToLowerInvariant();
        AssetBundleHandler.gameAssets[name] = new KeyValuePair<int, string>(0, "assets/game/" + name + ".prefab");
        AssetBundle.Put("assets/game/" + name + ".prefab", prefab);
        return prefab;
    }

    /// <summary>Loads a scene as Library.LoadScene does; fill builds its objects as the scene holds them.</summary>
    static void Load(string scene, Action fill)
    {
        var before = Host.SceneLoading;
        Host.SceneLoading = s => { if (before != null) before(s); if (s == scene) fill(); };
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Host.Frame();
        Host.Frame();
        Assert.Equal(scene, Play.Scene);
    }

    /// <summary>A pet avatar: PetSetUp with a child for each part it dresses.</summary>
    static PetSetUp Pet(GameObject go)
    {
        var pet = go.AddComponent<PetSetUp>();
        foreach (var f in typeof(PetSetUp).GetFields())
            if (f.FieldType == typeof(GameObject) && f.Name != "playerCanvas") f.SetValue(pet, Node(f.Name, go));
        return pet;
    }

    /// <summary>Calls an engine message (a trigger or collision) as the physics engine would.</summary>
    static void Send(Component target, string message, object arg)
    {
        target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, new[] { arg });
    }
}
