/*
 * These tests cover the mini games, building each scene's objects in code when the scene loads.
 * Load adds a Host.SceneLoading hook that runs FishingScene or RunnerScene for the named scene,
 * then lets two frames pass. The fishing tests buy worms with a raw "buy" message, pick one as
 * bait and cast, then either reel the fish in or let it get away; they check both NodeIOClient.db
 * and the server's copy. The runner tests tap through Input.mouseButtonsDown and deliver trigger
 * and collision messages by reflection through Send. The screenshot test checks the saved PNG, the
 * popup's sprite and that both go with the popup.
 */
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

        // Clicking the only tile sets baitId to the worm's id and hooks a worm clone on the
        // ThrowPoint; the tile goes, as it held the last worm.
        tile.OnPointerClick(new PointerEventData());
        Host.Frame();
        Assert.Equal(worm, fishing.baitId);
        Assert.Equal("worm(Clone)", Hooked(fishing).name);
        Assert.Empty(Tiles(inventory));

        var clicker = UnityEngine.Object.FindObjectOfType<clickToFish>();
        // A click on the water casts; once the fish bites, the bar is shown and the worm is gone
        // from both the server's data and the game's ids.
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
        // fishTxt carries the caught fish's name under "n" and its scale under "s", both checked
        // against the hooked clone.
        string fish = fishing.fishTxt["n"];
        Assert.False(fishing.threw);
        Assert.Equal(fish + "(Clone)", Hooked(fishing).name);
        Assert.Equal((float)fishing.fishTxt["s"], Hooked(fishing).transform.localScale.x);
        Assert.Equal("IdleAnim", fishing.ThrowPoint.GetComponent<Animator>().lastState);
        // The fish reaches the game's inventory and the server's inv, and the two copies agree on
        // xp.
        Assert.True(Host.RunUntil(() => Inventory().Contains(fish), 10));
        var server = Play.ServerDb();
        Assert.Contains(fish, Names(server["inv"]));
        Assert.Equal((int)server["xp"], (int)NodeIOClient.db["xp"]);
        Assert.False(fishing.BarProgress.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FishThatIsNotReeledInGetsAwayWithTheBait()
    {
        // Two worms share one tile, whose amount reads x2.
        var fishing = StartFishing(2);
        Assert.Equal("x2", Tiles(fishInventory.main).Single().amounttxt.text);
        Tiles(fishInventory.main).Single().OnPointerClick(new PointerEventData());
        Host.Frame();
        // The other worm stays in the panel while one is on the hook.
        Assert.Single(Tiles(fishInventory.main));
        UnityEngine.Object.FindObjectOfType<clickToFish>().OnPointerClick(new PointerEventData());
        Assert.True(Host.RunUntil(() => fishing.caught, 10));

        // Without clicks, caught turns false on its own: the fish gets away, the body's Animator
        // last played fishingMad and the bait is cleared.
        Assert.True(Host.RunUntil(() => !fishing.caught, 10));
        Assert.Equal("fishingMad", fishing.playerbody.GetComponent<Animator>().lastState);
        Assert.Equal("", fishing.baitId);
        Assert.False(fishing.threw);
        Host.Run(1);
        // Of the two worms bought, the one taken by the fish is gone and the other is left, on
        // both the game's side and the server's.
        Assert.Single(Worms());
        Assert.Single(Names(Play.ServerDb()["inv"]), n => n == "worm");
        Assert.DoesNotContain(Inventory(), n => n.StartsWith("fish") || n == "goldfish");
        Assert.Empty(Host.Errors);
    }

    /// <summary>Logs in, buys worms as the food shop does and opens the fishing scene.</summary>
    static fishingScript StartFishing(int worms)
    {
        Play.ToOpening();
        // The message starts as 60 zero bytes with the session header set by hand in byte 0; the
        // shop, item and count are then set, and the buffer goes straight to NodeIOClient.Socket.
        var buy = new Message(new byte[60]);
        buy.bytes[0] = Message.HEADER_SESSION;
        buy.SetString("buy").SetString("food").SetString("worm").SetInt(worms);
        NodeIOClient.Socket.Send(buy.GetBuffer());
        // The wait ends when the game holds as many worm ids as were bought.
        Assert.True(Host.RunUntil(() => Worms().Count == worms, 10));
        Load("Fishing", FishingScene);
        // All the worms show on a single tile.
        Assert.True(Host.RunUntil(() => Tiles(fishInventory.main).Count == 1, 5));
        // ServerManager.root.thing pointing at the handler's GameObject shows the fishing screen
        // took its place as the current screen.
        Assert.Equal(ServerManager.root.thing, FishingSceneHandler.main.gameObject);
        return fishingScript.main;
    }

    static void FishingScene()
    {
        // Only the worm is marked as bait; the null entry and the fish prefabs are plain items,
        // which makes the names a catch can show in the inventory.
        var worm = new GameObject("worm").AddComponent<itemInfo>();
        worm.isBait = true;
        worm.generalType = "item";
        Content.Put("items/worm", worm.gameObject);
        foreach (var name in new[] { "null", "fish01", "fish02", "fish03", "goldfish" })
            Content.Put("items/" + name, new GameObject(name).AddComponent<itemInfo>().gameObject).GetComponent<itemInfo>().generalType = "item";
        var tile = new GameObject("itemFish").AddComponent<fishItem>();
        tile.container = Child<Image>(tile.gameObject, "container").gameObject;
        tile.inner = Node(tile.gameObject, "inner");
        tile.amounttxt = Child<Text>(tile.gameObject, "amount");
        Content.Put("itemFish", tile.gameObject);

        // The root stays inactive until every reference is set, and SetActive(true) at the end
        // starts the scripts with all of them in place.
        var root = Inactive("FishingScene");
        var handler = root.AddComponent<FishingSceneHandler>();
        handler.coins = Counter(root, "coins");
        handler.treats = Counter(root, "treats");
        handler.Player = Node(root, "Player");
        var pet = Pet(handler.Player);
        pet.PlayerBody.AddComponent<Animator>();

        var fishing = handler.fishingscr = Child<fishingScript>(root, "fishing");
        fishing.playerbody = pet.PlayerBody;
        fishing.Boat = Child<Animator>(root, "Boat").gameObject;
        fishing.ThrowPoint = Child<Animator>(root, "ThrowPoint").gameObject;
        fishing.ThrowPoint.transform.position = new Vector3(2, 0, 0);
        fishing.Item = Node(root, "Item");
        fishing.Item.transform.position = new Vector3(-1, -2, 0);
        fishing.ReelHand = Node(root, "ReelHand");
        fishing.BarProgress = Child<CanvasGroup>(root, "BarProgress").gameObject;
        fishing.BarProgress.SetActive(false);
        fishing.ProgressBar = Child<Image>(fishing.BarProgress, "ProgressBar");
        fishing.barThing = Node(root, "barThing");
        var line = fishing.rodLine = Child<RodLineScript>(root, "rodLine");
        line.gameObject.AddComponent<LineRenderer>();
        line.StartPoint = Node(root, "StartPoint");
        // The rod line ends at the ThrowPoint, which is also where the hooked worm or fish is
        // placed.
        line.EndPoint = fishing.ThrowPoint;
        line.Squarelol = Node(root, "Squarelol");
        line.C1 = Node(root, "C1");
        line.C2 = Node(root, "C2");

        var inventory = handler.inventory = Child<fishInventory>(root, "inventory");
        inventory.container = Node(inventory.gameObject, "container");
        var tabs = Child<generalTabScript>(inventory.gameObject, "tabs");
        foreach (var name in new[] { "bait", "all" })
        {
            var tab = Child<generalTabButton>(tabs.gameObject, name);
            tab.tabname = name;
            // Of the two tabs, bait is the default, so the panel opens on the bait tab.
            tab.isDefault = name == "bait";
            tab.icon = Node(tab.gameObject, "icon");
            tab.gameObject.AddComponent<CanvasGroup>();
            tab.gameObject.AddComponent<Image>();
        }

        var water = Child<FishAreaScript>(root, "water");
        water.circle = Node(water.gameObject, "circle").GetComponent<RectTransform>();
        var clicker = Child<clickToFish>(water.gameObject, "clickToFish");
        clicker.fishScript = fishing;
        clicker.magicZone = Node(clicker.gameObject, "magicZone");
        root.SetActive(true);
    }

    static List<fishItem> Tiles(fishInventory inventory)
    {
        // The null filter uses Unity's check, so tiles that are already destroyed are left out of
        // the count.
        return inventory.container.GetComponentsInChildren<fishItem>().Where(t => t != null).ToList();
    }

    static GameObject Hooked(fishingScript fishing)
    {
        // Single requires exactly one live child under the ThrowPoint, which is the hooked worm or
        // fish; none or more than one throws.
        return fishing.ThrowPoint.transform.Cast<Transform>().Select(t => t.gameObject).Single(g => g != null);
    }

    static List<string> Inventory() { return Names(NodeIOClient.db["inv"]); }

    /// <summary>
    /// Each inventory entry is mapped to its "n" value.
    /// </summary>
    static List<string> Names(JSONNode inv) { return inv.Select(i => (string)i.Value["n"]).ToList(); }

    static List<string> Worms() { return Play.Ids("worm"); }

    // ---- the runner ----

    [Fact]
    public void RunnerStartsOnATapJumpsBoostsAndTapsABanana()
    {
        var player = StartRunner();
        var body = player.playerBody.GetComponent<Animator>();
        // The player starts with running false, so the first tap starts the run.
        Tap();
        Assert.True(player.running);
        Assert.Equal("AnimRun", body.lastState);
        Host.Run(1);
        Assert.True(player.transform.position.x > 0.5f);
        // The camera follows at the player's x plus 5, compared to three decimal places.
        Assert.Equal(player.transform.position.x + 5, Camera.main.transform.position.x, 3);
        // The ground reaches past the camera's right edge, piece after 10-unit piece.
        var last = MainScript.mainScript.lastSpawned.transform.position.x;
        Assert.Equal(19.99f, last, 3);
        // The camera's right edge is its x plus orthographicSize times width over height; the last
        // ground piece must lie beyond it.
        Assert.True(Camera.main.orthographicSize * Screen.width / Screen.height + Camera.main.transform.position.x < last);

        Tap();
        Assert.Equal("JumpAnim", player.animState);
        Assert.False(player.canJump);
        // A jump clears canJump until a collision with the ground sets it again and the run
        // animation comes back.
        Send(player, "OnCollisionEnter2D", new Collision2D { collider = GameObject.Find("ground").GetComponent<Collider2D>() });
        Assert.True(player.canJump);
        Assert.Equal("AnimRun", player.animState);

        var collider = player.GetComponent<Collider2D>();
        var pad = UnityEngine.Object.FindObjectOfType<SpeedPad>();
        Send(pad, "OnTriggerEnter2D", collider);
        Assert.Equal(1, player.onSpeedPads);
        Host.Run(0.25f);
        float speed = player.moveSpeed;
        // A tap while on the pad boosts instead of jumping: onSpeedPads goes back to 0, the body
        // plays BoostedRun and moveSpeed rises by more than 1.5 over the value taken 0.25 earlier.
        Tap();
        Assert.Equal(0, player.onSpeedPads);
        Assert.Equal("BoostedRun", body.lastState);
        Assert.True(player.moveSpeed > speed + 1.5f);
        Assert.NotEqual("JumpAnim", player.animState);

        // The boost counts only the player, and lasts until the player's last collider has left it.
        var boost = UnityEngine.Object.FindObjectOfType<extraSpeed>();
        var feet = player.gameObject.AddComponent<BoxCollider2D>();
        // The ground collider leaves extraSpeed at 0; with two of the player's colliders inside,
        // losing one keeps the speed of 2 from RunnerScene, and only the second one leaving brings
        // it back to 0.
        Send(boost, "OnTriggerEnter2D", GameObject.Find("ground").GetComponent<Collider2D>());
        Assert.Equal(0, player.extraSpeed);
        Send(boost, "OnTriggerEnter2D", collider);
        Send(boost, "OnTriggerEnter2D", feet);
        Send(boost, "OnTriggerExit2D", collider);
        Assert.Equal(boost.speed, player.extraSpeed);
        Send(boost, "OnTriggerExit2D", feet);
        Assert.Equal(0, player.extraSpeed);
        // The extra collider is removed, so later contacts see the player's one collider again.
        UnityEngine.Object.Destroy(feet);

        var spawner = UnityEngine.Object.FindObjectOfType<waterSpawner>();
        // Staying inside the spawner for 0.6 makes two drops, each at the spawner's y of 3.
        Send(spawner, "OnTriggerEnter2D", collider);
        Host.Run(0.6f);
        Send(spawner, "OnTriggerExit2D", collider);
        var drops = UnityEngine.Object.FindObjectsOfType<waterDrop>().Where(d => d.name == "waterdrop(Clone)").ToList();
        Assert.Equal(2, drops.Count);
        Assert.Equal(3f, drops[0].transform.position.y);
        Host.Frame();
        Assert.Equal("waterdropping", drops[0].GetComponentInChildren<Animator>().lastState);
        // After a frame the drop plays waterdropping; hitting the player switches it to waterdrop.
        Send(drops[0], "OnCollisionEnter2D", new Collision2D { collider = collider });
        Assert.Equal("waterdrop", drops[0].GetComponentInChildren<Animator>().lastState);

        // A tap on a banana knocks it away instead of jumping.
        var banana = UnityEngine.Object.FindObjectOfType<bananamouse>();
        var obstacle = banana.bananaObs.GetComponent<Obstacle>();
        // The banana's bounds are centred on the camera's x, and the mouse is set to the middle of
        // the screen, so the tap's point falls inside them.
        banana.GetComponent<Collider2D>().bounds = new Bounds(new Vector3(Camera.main.transform.position.x, 0, 0), new Vector3(1, 1, 0));
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Tap();
        // The tapped banana is destroyed, its obstacle is marked used, plays bananahit and turns
        // dynamic, and the player keeps running without a fall.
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
        // Hitting the hurdle makes one fall and the fall animation, and the pain prefabs replace
        // the eyes and the mouth.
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

        // After 2 / 1.3, about 1.54, Falls is back to 0, the body plays faceNormal and the usual
        // eye and mouth return.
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
        // RunnerScene's HurdleHandler becomes ServerManager's current screen.
        Assert.Equal(ServerManager.root.thing, UnityEngine.Object.FindObjectOfType<HurdleHandler>().gameObject);
        return PlayerScript.script;
    }

    static void RunnerScene()
    {
        foreach (var name in new[] { "block1", "block2", "block4", "block5", "block6", "grass0", "banner0", "Stairs0" })
            Content.Put(name, Piece(name, 0));
        // Each face part is named after the last part of its path: outfit/eye/eyepain gives
        // eyepain, whose clone reads eyepain(Clone) in the hurdle test.
        foreach (var name in new[] { "outfit/eye/eye01", "outfit/eye/eyepain", "outfit/mouth/mouth01", "outfit/mouth/mouthpain" })
            Content.Put(name, new GameObject(name.Split('/')[2]));
        var drop = new GameObject("waterdrop").AddComponent<waterDrop>();
        Child<Animator>(drop.gameObject, "drop");
        Content.Put("waterdrop", drop.gameObject);

        var root = Inactive("RunnerScene");
        var camera = Child<Camera>(root, "Main Camera");
        camera.gameObject.AddComponent<CameraScript>();
        var player = Child<PlayerScript>(root, "Player");
        // running starts false, so a tap is needed before the player moves.
        player.running = false;
        player.playerBody = Pet(player.gameObject).PlayerBody;
        player.playerBody.AddComponent<Animator>();
        player.shadow = Node(root, "shadow");
        player.gameObject.AddComponent<Rigidbody2D>();
        player.gameObject.AddComponent<BoxCollider2D>();
        Child<HurdleHandler>(root, "HurdleHandler").Player = player.gameObject;
        var main = Child<MainScript>(root, "MainScript");
        // The ground starts at x 0 with a collider and the Blocks tag; the Collision2D that the
        // runner test sends to the player uses this "ground".
        main.lastSpawned = Piece("ground", 0, root);
        main.lastSpawned.AddComponent<BoxCollider2D>();
        main.lastSpawned.tag = "Blocks";
        main.lastGrassSpawned = Piece("grass", 0, root);
        main.lastBannerSpawned = Piece("banner", 0, root);
        main.lastStairsSpawned = Piece("stairs", 0, root);

        var pad = Child<SpeedPad>(root, "SpeedPad");
        pad.spriteSymbol = Child<SpriteRenderer>(pad.gameObject, "symbol").gameObject;
        Child<extraSpeed>(root, "extraSpeed").speed = 2;
        Child<waterSpawner>(root, "waterSpawner").transform.position = new Vector3(8, 3, 0);
        var hurdle = Child<hurdleObstacle>(root, "hurdle");
        hurdle.obs = Child<Animator>(hurdle.gameObject, "obs").gameObject;
        hurdle.obs.AddComponent<SpriteRenderer>();
        var banana = Child<Obstacle>(root, "banana");
        // The banana stays kinematic until it is knocked away, after which the test expects it
        // dynamic.
        banana.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        banana.obs = Child<Animator>(banana.gameObject, "obs").gameObject;
        banana.obs.AddComponent<SpriteRenderer>();
        var mouse = Child<bananamouse>(banana.gameObject, "mouse");
        mouse.bananaObs = banana.gameObject;
        mouse.gameObject.AddComponent<BoxCollider2D>();
        // The mouse child carries the banana tag and a collider, to be hit by the tap at the
        // screen's centre.
        mouse.gameObject.tag = "banana";
        root.SetActive(true);
    }

    /// <summary>A scenery piece 10 units wide at x.</summary>
    static GameObject Piece(string name, float x, GameObject parent = null)
    {
        var piece = Node(parent, name);
        piece.transform.position = new Vector3(x, 0, 0);
        // The sprite's bounds are 10 wide and centred on x, so a piece at 0 spans -5 to 5.
        Child<SpriteRenderer>(piece, "sprite").bounds = new Bounds(new Vector3(x, 0, 0), new Vector3(10, 2, 0));
        return piece;
    }

    static string Part(GameObject slot)
    {
        // The name is that of the slot's single live child, such as eyepain(Clone).
        return slot.transform.Cast<Transform>().Select(t => t.gameObject).Single(g => g != null).name;
    }

    static void Tap()
    {
        // Button 0 is down for exactly one frame and then cleared, so each call counts as one tap.
        Input.mouseButtonsDown.Add(0);
        Host.Frame();
        Input.mouseButtonsDown.Clear();
    }

    // ---- screenshot and share ----

    [Fact]
    public void ScreenshotIsSavedShownInItsPopupAndShared()
    {
        Play.Boot();
        var prefab = new GameObject("ScreenshotPopup").AddComponent<ScreenshotPopup>();
        prefab.inner = Child<CanvasGroup>(prefab.gameObject, "inner").gameObject;
        prefab.loading = Node(prefab.gameObject, "loading");
        prefab.img = Child<Image>(prefab.gameObject, "img");
        Content.Put("popups/ScreenshotPopup", prefab.gameObject);
        var canvas = GameObject.Find("/Canvas");
        var button = Child<Button>(canvas, "screenshot");
        button.gameObject.AddComponent<ScreenshotScript>();
        // A frame lets ScreenshotScript start before its button is clicked.
        Host.Frame();

        button.OnPointerClick(new PointerEventData());
        Assert.True(Host.RunUntil(() => canvas.GetComponentInChildren<ScreenshotPopup>() != null, 5));
        var popup = canvas.GetComponentInChildren<ScreenshotPopup>();
        // The picture is saved as img0.png under PetPalsScreenshots in persistentDataPath; 0x89 is
        // the first byte of the PNG signature.
        var path = Path.Combine(Application.persistentDataPath, "PetPalsScreenshots", "img0.png");
        Assert.Equal(path, Path.GetFullPath(popup.pathl));
        var png = File.ReadAllBytes(path);
        Assert.Equal(0x89, png[0]);
        // The sprite and its texture are the size of the screen.
        Assert.Equal((float)Screen.width, popup.img.sprite.rect.width);
        Assert.Equal((float)Screen.height, popup.img.sprite.texture.height);
        Assert.False(popup.loading.activeSelf);
        // Running 0.8 lets the inner group fade in to an alpha of 1.
        Host.Run(0.8f);
        Assert.Equal(1f, popup.inner.GetComponent<CanvasGroup>().alpha);

        popup.shareSc();
        Host.Frame();
        // The sprite and texture are taken before Close; after two frames both read null under
        // Unity's check, so they are destroyed along with the popup.
        var shot = popup.img.sprite;
        var pixels = shot.texture;
        popup.Close();
        Host.Frame();
        Assert.True(popup == null);
        Host.Frame();
        Assert.True(shot == null && pixels == null, "the shown picture outlives its popup");
        Assert.Empty(Host.Errors);
    }

    // ---- helpers ----

    /// <summary>Loads a scene as Library.LoadScene does; fill builds its objects as the scene holds them.</summary>
    static void Load(string scene, Action fill)
    {
        var before = Host.SceneLoading;
        // The earlier hook still runs for every scene, and fill runs only when this scene loads.
        Host.SceneLoading = s => { if (before != null) before(s); if (s == scene) fill(); };
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Host.Frame();
        // Two frames pass before the current scene's name is checked.
        Host.Frame();
        Assert.Equal(scene, Play.Scene);
    }

    /// <summary>A pet avatar: PetSetUp with a child for each part it dresses.</summary>
    static PetSetUp Pet(GameObject go)
    {
        var pet = go.AddComponent<PetSetUp>();
        // GetFields() with no flags gives the public fields; each GameObject one except
        // playerCanvas gets a child named after it.
        foreach (var f in typeof(PetSetUp).GetFields())
            if (f.FieldType == typeof(GameObject) && f.Name != "playerCanvas") f.SetValue(pet, Node(go, f.Name));
        return pet;
    }

    /// <summary>Calls an engine message (a trigger or collision) as the physics engine would.</summary>
    static void Send(Component target, string message, object arg)
    {
        // Non-public methods are searched too, as Unity messages are often private; arg is passed
        // as the single parameter, and a name the type lacks makes GetMethod return null, so the
        // call throws.
        target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, new[] { arg });
    }
}
