using System;
using System.Linq;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The pet at home, dressing, the garden and the aquarium (J8 to J11), and the faults on their paths.</summary>
[Collection("game")]
public class PetGardenTests
{
    static GameObject prefabs;

    [Fact]
    public void PetWalksPicksUpEatsOpensGeneratesSwitchesTheLightAndIsWashed()
    {
        string apple = null, gift = null, worm = null, lamp = null, machine = null;
        Start(() =>
        {
            apple = Play.Ids("apple")[0];
            gift = Play.Ids("gift01")[0];
            worm = Buy("food", "worm");
            lamp = Buy("furniture", "lamp01");
            machine = Buy("furniture", "coinmachine01");
            Buy("clothes", "soap01");
            foreach (var (id, x) in new[] { (worm, 5f), (apple, 2f), (gift, -2f), (machine, -4f), (lamp, 4f) })
                Save(id, item => { item["r"] = "1"; item["x"] = x; item["y"] = -2.5f; });
        });
        GoHome();
        var pet = mainMenuMain.main.player;
        var home = pet.GetComponent<PetHome>();
        var body = home.playerbody.GetComponent<Animator>();

        // A tap on the floor walks the pet there.
        var floor = Object.FindObjectOfType<movePlayerOnClick>();
        Play.Mouse(3, 0);
        floor.OnPointerDown(null);
        Host.Frame();
        floor.OnPointerUp(null);
        Assert.True(Host.RunUntil(() => !home.moving, 10));
        Assert.InRange(pet.transform.position.x, 3f, 3.1f);
        Assert.Equal("Idle", body.lastState);

        // Pick up: the pet walks to the toy; the pick-up animation's event puts it in the hand; a tap on the pet drops it.
        var toy = Room(worm);
        Tap(toy.GetComponent<pickUp>());
        Assert.True(Host.RunUntil(() => body.lastState == "AnimPickup", 10));
        home.playerbody.GetComponent<goIdle>().pickUp();
        Assert.Same(home.hand2, toy.transform.parent);
        Assert.Equal("walkAnimPickup", home.walkAnim);
        home.OnPointerClick(null);
        Assert.Same(houseSetUp.main.itemsParent.transform, toy.transform.parent);

        // Eat: the eat animation's event tells the server, which takes the apple and gives xp.
        int xp = (int)NodeIOClient.db["xp"];
        Tap(Room(apple).GetComponent<EatIt>());
        Assert.True(Host.RunUntil(() => body.lastState == "eatanim", 10));
        home.playerbody.GetComponent<goIdle>().eatIt();
        Assert.True(Host.RunUntil(() => Room(apple) == null && (int)NodeIOClient.db["xp"] == xp + 3, 10));
        Assert.True(ServerItems()[apple] == null);

        // Open a package: it goes, its apple and cake come into the bag and its coins are added.
        int coins = (int)NodeIOClient.db["coins"];
        Tap(Room(gift).GetComponent<openPackage>());
        Assert.True(Host.RunUntil(() => Room(gift) == null && (int)NodeIOClient.db["coins"] == coins + 100, 10));
        Assert.Contains("cake01", inventoryBar.main.Inventory.Values);
        Assert.True(ServerItems()[gift] == null);

        // The coin machine gives coins.
        Tap(Room(machine).GetComponent<playerActionOnClick>());
        Assert.True(Host.RunUntil(() => (int)NodeIOClient.db["coins"] == coins + 150, 10));
        Host.Run(1);
        Assert.Equal((coins + 150).ToString("n0"), MainMenuHandler.main.coins.Text.text);
        Assert.Equal(coins + 150, (int)Play.ServerDb()["coins"]);

        // The light switch darkens the room and turns the lamp on.
        Tap(Room(lamp).GetComponent<lightSwitch>());
        Assert.True(Host.RunUntil(() => houseSetUp.main.IsDark(), 10));
        Assert.True((bool)Room(lamp).GetComponent<itemInfo>().pdata["on"]);

        // Wash: the soap from the bag rubbed on the pet gives the bath, letting go ends it.
        inventoryBar.main.open("all");
        var setup = pet.GetComponent<PetSetUp>();
        DragOut(Slot(inventoryBar.main, "soap01"), pet.transform.position.x, -2, soap =>
        {
            Trigger(soap, "OnTriggerEnter2D", pet.transform.Find("hitbox").GetComponent<Collider2D>());
            Host.Run(0.5f);
            Assert.Equal("bath", body.lastState);
            Assert.Equal("mouth18", setup.mouthChildSet);
            Assert.False(home.moving);
        });
        Host.Frame();
        Assert.Equal("Idle", body.lastState);
        Assert.Equal("mouth01", setup.mouthChildSet);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ThePetRunsToAFarItemActsOnceWhereItStopsAndPlaysAClipOut()
    {
        string sofa = null, bed = null;
        Start(() =>
        {
            sofa = Buy("furniture", "sofa01");
            bed = Buy("furniture", "bed01");
            Save(sofa, item => { item["r"] = "1"; item["x"] = 4; item["y"] = -2.5f; });
            Save(bed, item => { item["r"] = "1"; item["x"] = -2; item["y"] = -2.5f; });
        });
        GoHome();
        var home = mainMenuMain.main.player.GetComponent<PetHome>();
        var body = home.playerbody.GetComponent<Animator>();
        var item = Room(sofa);
        // Chosen while the pet walks, an item more than 3 units off is run to.
        home.goTo(-1);
        Tap(item.GetComponent<OpenCheckOnClick>());
        Assert.Equal("AnimRun", body.lastState);
        Assert.True(Host.RunUntil(() => item.GetComponent<itemInfo>().pdata["on"] != null, 10));
        Assert.True((bool)item.GetComponent<itemInfo>().pdata["on"]);

        // Tapped as the pet sets off elsewhere, it is switched where the pet stops, and once.
        home.goTo(8);
        Tap(item.GetComponent<OpenCheckOnClick>());
        Assert.False(home.moving);
        Host.Run(2);
        Assert.False((bool)item.GetComponent<itemInfo>().pdata["on"]);

        // A clip played once (anim2) plays out before the pet idles: here 2 s long, half played.
        body.clipLength = 2;
        body.clipPlayed = 0.5f;
        Room(bed).GetComponent<playerActionOnClick>().actiontype = "anim2";
        Tap(Room(bed).GetComponent<playerActionOnClick>());
        Assert.True(Host.RunUntil(() => body.lastState == "bedsit", 10));
        Host.Run(1.2f);
        Assert.Equal("bedsit", body.lastState);
        Assert.True(Host.RunUntil(() => body.lastState == "Idle", 1));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PetIsDressedFromTheClothesBarAndUndressedBackIntoIt()
    {
        string hat = null;
        Start(() => hat = Buy("clothes", "hat01"));
        GoHome();
        var pet = mainMenuMain.main.player;
        var setup = pet.GetComponent<PetSetUp>();
        Object.FindObjectOfType<mainBar>().setBarNum(3);
        clothesBar.main.open("all");

        // The hat dragged out of the bar and let go over the pet is worn.
        DragOut(Slot(clothesBar.main, "hat01"), pet.transform.position.x, -1.5f,
            item => Trigger(item, "OnTriggerEnter2D", pet.transform.Find("hitbox").GetComponent<Collider2D>()));
        Host.Frame();
        Assert.Equal("db_" + hat, setup.outfit["hat"]);
        // Both arm slots take their pieces from the one arm folder, "none" included.
        Assert.Equal("none(Clone)", setup.accsArm2Child.transform.GetChild(0).name);
        var worn = setup.hatChild.GetComponentInChildren<clothesUnequip>();
        Assert.Equal(hat, worn.GetComponent<itemInfo>().id);
        Assert.DoesNotContain(hat, clothesBar.main.Inventory.Keys);
        Assert.DoesNotContain(hat, houseSetUp.main.Rooms["1"]);

        // Pressed in dressing mode, carried down to the bar and let go, it is taken off and back in the bar.
        Play.Mouse(pet.transform.position.x, -1.5f);
        worn.OnPointerDown(null);
        Play.Mouse(pet.transform.position.x, -4.5f);
        Host.Run(0.5f);
        worn.OnPointerUp(null);
        Host.Frame();
        Assert.Equal("none", setup.outfit["hat"]);
        Assert.Null(setup.hatChild.GetComponentInChildren<clothesUnequip>());
        Assert.Contains(hat, clothesBar.main.Inventory.Keys);
        Assert.DoesNotContain(hat, houseSetUp.main.Rooms["1"]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SeedIsPlantedAndGrowsAndATreesFruitIsHarvestedOnce()
    {
        string plot = null, seed = null, grown = null;
        Start(() =>
        {
            plot = Play.Ids("plot01")[0];
            seed = Play.Ids("appleseed")[0];
            grown = Buy("garden", "plot01");
            // An apple tree planted two days and a bit ago: three fruits are ripe.
            long planted = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 190000;
            Save(grown, item =>
            {
                item["r"] = "1"; item["x"] = 3; item["y"] = -2.8f;
                item["data"] = JSON.Parse("{\"pdate\":" + planted + ",\"pday\":86400,\"seed\":\"apple\",\"fruit\":\"apple\"}");
            });
        });
        GoHome();

        // The seed taken out of the bag onto the empty plot is planted: a seedling shows, and the countdown
        // runs to its next stage at half the day.
        var soil = Room(plot);
        inventoryBar.main.open("all");
        DragOut(Slot(inventoryBar.main, "appleseed"), -5, -2,
            s => Trigger(soil.transform.Find("soil").gameObject, "OnTriggerEnter2D", s.transform.Find("seed").GetComponent<Collider2D>()));
        var growing = soil.GetComponent<PlotRealScript>();
        Assert.True(Host.RunUntil(() => growing.currentPlant != null, 10));
        Assert.Equal("seedling(Clone)", growing.currentPlant.name);
        Assert.False(growing.canPlant());
        Host.Run(1.1f);
        Assert.StartsWith("11:59:5", soil.GetComponent<countdownPlot>().textToUpdate.text);
        Assert.True(Host.RunUntil(() => ServerItems()[seed] == null && houseSetUp.main.Rooms["1"].All(id => id != seed), 10));
        Assert.True(ServerItems()[plot]["data"]["pdate"] != null);

        // A fruit taken off the grown tree and dropped in the room is harvested into the player's items.
        var tree = Room(grown).GetComponent<PlotRealScript>().currentPlant.GetComponent<TreeScript>();
        Assert.Equal(3, tree.current);
        int apples = ServerItems().Count(i => (string)i.Value["n"] == "apple");
        var fruit = tree.Fruits[0].transform.GetChild(0).gameObject;
        var drag = fruit.GetComponent<dragAndDrop>();
        Play.Mouse(fruit.transform.position.x, fruit.transform.position.y);
        drag.OnPointerDown(null);
        Play.Mouse(1, -1);
        Host.Run(0.5f);
        drag.OnPointerUp(null);
        string picked = fruit.GetComponent<itemInfo>().id;
        Assert.True(Host.RunUntil(() => ServerItems()[picked] != null, 10));
        Assert.Same(fruit, houseSetUp.main.roomItems[picked]);
        Assert.Equal(2, tree.current);
        Sync(); // the server's answer to this harvest (upData) is read before the next tap

        // Tapping the next fruit twice harvests it once.
        var tapped = tree.Fruits[1].transform.GetChild(0).GetComponent<dragAndDrop>();
        for (int i = 0; i < 2; i++)
        {
            tapped.OnPointerDown(null);
            tapped.OnPointerUp(null);
            Host.Frame();
        }
        Sync();
        Assert.Equal(apples + 2, ServerItems().Count(i => (string)i.Value["n"] == "apple"));
        Assert.Equal(1, tree.current);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FishSwimInTheirTankAtHomeAndAtAFriendsHouse()
    {
        string tank = null, fish = null;
        Start(() =>
        {
            tank = Buy("furniture", "aquarium01");
            string bait = Buy("food", "worm");
            var known = Play.Ids(null);
            Fishing("tr", bait);
            Fishing("gf");
            Assert.True(Host.RunUntil(() => (fish = Play.Ids(null).Except(known).FirstOrDefault()) != null, 10));
            Save(tank, item =>
            {
                item["r"] = "1"; item["x"] = 2; item["y"] = -2;
                item["pdata"] = JSON.Parse("{\"fishes\":{\"db_" + fish + "\":1}}");
                // Beside the caught fish, one given by its own JSON (an "obj_" id) with an underscore in its name.
                item["pdata"]["fishes"]["obj_{\"n\":\"gold_fish\"}"] = 1;
            });
            Save(fish, item => item["r"] = "aq_" + tank);
        });
        string owner = Play.User;
        GoHome();
        Assert.Equal(fish, FishIn(Room(tank)));
        Assert.Equal("gold_fish(Clone)", Room(tank).GetComponent<aquariumScript>().fishParent.GetChild(1).name);
        Assert.DoesNotContain(fish, inventoryBar.main.Inventory.Keys);

        // A friend visiting sees the same fish in the tank.
        Play.ToOpening();
        Scenes();
        GoHome();
        Message.Session(30).SetString("vr").SetString(owner).Send();
        Assert.True(Host.RunUntil(() => Object.FindObjectOfType<transitionData>() != null, 10));
        Object.FindObjectOfType<transitionData>().doAction();
        Assert.True(Host.RunUntil(() => friendHouseHandler.main != null && houseSetUp.main != null && houseSetUp.main.roomItems.ContainsKey(tank), 10));
        Assert.Equal("Visiting", Play.Scene);
        Assert.Equal(fish, FishIn(Room(tank)));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void InASharedRoomOthersAreToldWhereThePetActsAndTheirActionsAreNotRepeated()
    {
        Start();
        GoHome();
        ServerManager.currentShop = "furniture";
        SceneManager.LoadScene("Shop");
        Assert.True(Host.RunUntil(() => ShopHandler.main != null && ShopHandler.main.cRoom != null, 10));
        using var other = new RawPlayer();
        other.Send(Message.Session(40).SetString("es").SetString("furniture").SetInt(1150));
        var joined = other.Next("jedr");
        joined.GetString();
        joined.GetString();
        short room = joined.GetShort();
        uint pid = other.Next("aps").GetUInt();
        Assert.True(Host.RunUntil(() => ShopHandler.main.players.ContainsKey(pid), 10));
        var me = ShopHandler.main.Player.GetComponent<PetHome>();
        var them = ShopHandler.main.players[pid];

        // Acting on the bed right beside the pet tells the room the bed's place.
        me.goTo(-12.3f);
        Assert.True(Host.RunUntil(() => !me.moving, 10));
        Tap(ShopSetUp.main.roomItems["1"].GetComponent<playerActionOnClick>());
        var act = other.Next("a");
        act.GetUInt();
        Assert.Equal("1", act.GetString());
        Assert.Equal("bedsit", act.GetString());
        Assert.Equal(-1200, act.GetInt());

        // The other player's coin machine use plays on their pet here but gives this player nothing.
        int coins = (int)Play.ServerDb()["coins"];
        other.Send(RawPlayer.Room(room, "a").SetString("5").SetString("coinmachine01").SetInt(1200).SetString("gen"));
        other.Send(RawPlayer.Room(room, "a").SetString("5").SetString("wave").SetInt(1150).SetString("anim"));
        Assert.True(Host.RunUntil(() => them.GetComponent<PetHome>().playerbody.GetComponent<Animator>().lastState == "wave", 10));
        Sync();
        Assert.Equal(coins, (int)Play.ServerDb()["coins"]);
        Assert.Empty(Host.Errors);
    }

    // ---- the player's saved house, set up through the game's own messages ----

    /// <summary>Logs a new player in; with a house set-up, runs it and logs in again so the data loads as saved.</summary>
    static void Start(Action house = null)
    {
        Play.ToOpening();
        if (house != null)
        {
            house();
            Play.Boot();
            Play.LogIn(Play.User, "secret");
            Assert.True(Host.RunUntil(() => Play.Scene == "Opening", 30), global::Scenes.Screen());
        }
        Scenes();
    }

    /// <summary>Buys one item as itemBuy sends it and returns its new id.</summary>
    static string Buy(string shop, string item)
    {
        var known = Play.Ids(item);
        Message.Session((uint)(40 + shop.Length + item.Length)).SetString("buy").SetString(shop).SetString(item).SetInt(1).Send();
        string id = null;
        Assert.True(Host.RunUntil(() => (id = Play.Ids(item).Except(known).FirstOrDefault()) != null, 10), "not bought: " + item);
        return id;
    }

    /// <summary>Changes an item and saves it as MainMenuHandler.saveInventory sends it (iu), until the server holds it.</summary>
    static void Save(string id, Action<JSONNode> change)
    {
        var item = NodeIOClient.db["inv"][id];
        change(item);
        string text = item.ToString();
        Message.Session((uint)(20 + id.Length + 4 * text.Length)).SetString("iu").SetInt(1).SetString(id).SetString(text).Send();
        Assert.True(Host.RunUntil(() => ServerItems()[id]?["r"] != null && (string)ServerItems()[id]["r"] == (string)item["r"], 10));
    }

    static void Fishing(string step, string bait = null)
    {
        var m = new Message(100u);
        m.bytes[0] = Message.HEADER_SERVICE;
        m.SetString("fishing").SetString(step);
        if (bait != null) m.SetString(bait);
        m.Send();
    }

    static JSONNode ServerItems() { return Play.ServerDb()["inv"]; }

    /// <summary>A ping answered: every answer to what was sent before it has been handled.</summary>
    static void Sync()
    {
        var field = ServerManager.root.pingField;
        field.text = "";
        var m = new Message(20u);
        m.bytes[0] = Message.HEADER_SESSION;
        m.SetString("ping").SetInt(0).Send();
        Assert.True(Host.RunUntil(() => field.text != "", 10));
    }

    // ---- what the player does ----

    static void GoHome()
    {
        SceneManager.LoadScene("MainMenu");
        Assert.True(Host.RunUntil(() => MainMenuHandler.main != null && houseSetUp.main != null && houseSetUp.main.wallpaperParent.transform.childCount > 0, 10));
    }

    static GameObject Room(string id)
    {
        GameObject go;
        return houseSetUp.main.roomItems.TryGetValue(id, out go) && go != null ? go : null;
    }

    /// <summary>A tap on an item: press and release where it is.</summary>
    static void Tap(MonoBehaviour handler)
    {
        ((UnityEngine.EventSystems.IPointerDownHandler)handler).OnPointerDown(null);
        ((UnityEngine.EventSystems.IPointerUpHandler)handler).OnPointerUp(null);
    }

    /// <summary>Calls a trigger message on the scripts of go, as the physics engine does when two colliders meet.</summary>
    static void Trigger(GameObject go, string message, Collider2D other)
    {
        foreach (var script in go.GetComponents<MonoBehaviour>())
        {
            var m = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Collider2D) }, null);
            if (m != null) m.Invoke(script, new object[] { other });
        }
    }

    static generalItem Slot(MonoBehaviour bar, string item)
    {
        return bar.GetComponentsInChildren<generalItem>().First(s => s.container.GetComponent<Image>().sprite.name == item);
    }

    /// <summary>Drags an item out of its bar slot to a point in the room, runs what happens there, and lets go.</summary>
    static void DragOut(generalItem slot, float x, float y, Action<GameObject> there)
    {
        Play.Mouse(x, -4.5f);
        slot.OnPointerDown(null);
        Host.Frame();
        Play.Mouse(x, y);
        Host.Frame();
        Host.Frame();
        var items = houseSetUp.main.itemsParent.transform;
        there(items.GetChild(items.childCount - 1).gameObject);
        slot.OnPointerUp(null);
        Host.Frame();
    }

    static string FishIn(GameObject tank)
    {
        var fish = tank.GetComponent<aquariumScript>().fishParent.GetComponentInChildren<fishScript>();
        return fish == null ? null : fish.GetComponent<itemInfo>().id;
    }

    // ---- the scenes' objects and prefabs, as Unity's scenes and the content bundle hold them ----

    static void Scenes()
    {
        var fill = Host.SceneLoading;
        Host.SceneLoading = scene =>
        {
            fill(scene);
            if (scene == "MainMenu") Home();
            else if (scene == "Visiting") Visiting();
            else if (scene == "Shop") ShopScene();
        };
        prefabs = Content.Holder();

        ItemPrefab(prefabs, "null", "");
        ItemPrefab(prefabs, "apple", "food", typeof(EatIt), typeof(normalItemCmds), typeof(dragAndDrop), typeof(Rigidbody2D), typeof(BoxCollider2D));
        ItemPrefab(prefabs, "gift01", "toy", typeof(openPackage), typeof(normalItemCmds));
        ItemPrefab(prefabs, "worm", "toy", typeof(pickUp), typeof(normalItemCmds), typeof(Rigidbody2D), typeof(BoxCollider2D));
        ItemPrefab(prefabs, "lamp01", "furniture", typeof(lightSwitch), typeof(normalItemCmds));
        ItemPrefab(prefabs, "sofa01", "furniture", typeof(OpenCheckOnClick), typeof(normalItemCmds));
        var bed = ItemPrefab(prefabs, "bed01", "furniture", typeof(Animator));
        var sit = bed.AddComponent<playerActionOnClick>();
        sit.action = "bedsit";
        var machine = ItemPrefab(prefabs, "coinmachine01", "furniture", typeof(normalItemCmds), typeof(Animator));
        var gen = machine.AddComponent<playerActionOnClick>();
        gen.action = "coinmachine01";
        gen.actiontype = "gen";
        ItemPrefab(prefabs, "soap01", "tool", typeof(soapCommands), typeof(soapScript));
        var seed = ItemPrefab(prefabs, "appleseed", "garden");
        var sc = seed.AddComponent<SeedScript>();
        sc.can = true;
        sc.effect = "GreenPuff";
        Collider(seed, "seed");

        var plot = ItemPrefab(prefabs, "plot01", "garden", typeof(normalItemCmds));
        var real = plot.AddComponent<PlotRealScript>();
        real.inner = Node(plot, "inner");
        real.iteminfo = plot.GetComponent<itemInfo>();
        Collider(plot, "soil").gameObject.AddComponent<plotScript>();
        var countdown = plot.AddComponent<countdownPlot>();
        countdown.plot = real;
        countdown.textToUpdate = Child<Text>(plot, "countdown");
        foreach (var stage in new[] { "seedling", "youngAdult" }) Content.Put("plants/apple/" + stage, Node(prefabs, stage));
        var tree = Child<TreeScript>(prefabs, "tree");
        tree.effect = "Sparkle";
        tree.Fruits = Enumerable.Range(0, 5).Select(i => Node(tree.gameObject, "slot" + i)).ToArray();
        Content.Put("plants/apple/tree", tree.gameObject);

        var hat = ItemPrefab(prefabs, "hat01", "hat", typeof(ClothesCommands), typeof(dragAndDrop), typeof(BoxCollider2D));
        hat.GetComponent<itemInfo>().generalType = "clothes";
        var cloth = hat.AddComponent<clothesScript>();
        cloth.itemType = "hat";
        cloth.itemName = "hat01";
        var worn = Node(prefabs, "hat01");
        var wornInfo = worn.AddComponent<itemInfo>();
        wornInfo.type = "hat";
        wornInfo.itemName = "hat01";
        worn.AddComponent<clothesUnequip>().tohide = Node(worn, "sprite");
        Content.Put("outfit/hat/hat01", worn);
        Content.Put("outfit/accsArm/none", Node(prefabs, "none"));

        var aquarium = ItemPrefab(prefabs, "aquarium01", "furniture");
        var tank = aquarium.AddComponent<aquariumScript>();
        tank.fishParent = Node(aquarium, "fishes").transform;
        tank.colliderBounds = Collider(aquarium, "water");
        tank.colliderBounds.bounds = new Bounds(new Vector3(0, 0.5f, 0), new Vector3(1.5f, 1, 0));
        Collider(aquarium, "fishHolder");
        foreach (var name in new[] { "fish01", "fish02", "fish03", "goldfish", "gold_fish" })
            ItemPrefab(prefabs, name, "fish", typeof(fishScript), typeof(dragAndDrop));

        DisplayPrefabs(prefabs);
        BagSlotPrefab(prefabs);
        TransitionPrefab(prefabs);
        Content.Put("basics/PlayerShop", Pet(prefabs, false));
    }

    /// <summary>A room of a house: camera, canvas with the limit line and both bars, the house with its parts, the player's pet.</summary>
    static houseSetUp House(out GameObject pet)
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        var canvas = new GameObject("Canvas");
        Node(canvas, "limit").transform.position = new Vector3(0, -3.5f, 0);
        var go = Inactive("house");
        go.AddComponent<ItemsSorter>();
        var house = HouseParts(go);
        Child<movePlayerOnClick>(go, "floor");
        pet = Pet(house.playersParent, true);
        pet.transform.position = new Vector3(0, -2.5f, 0);
        var main = Child<mainMenuMain>(go, "main");
        main.player = pet;
        main.house = go;
        var bars = Node(canvas, "bars");
        bars.SetActive(false);
        var mb = bars.AddComponent<mainBar>();
        mb.InventoryBar = Bar<inventoryBar>(bars, "inventory");
        mb.ClothesBar = Bar<clothesBar>(bars, "clothes");
        bars.SetActive(true);
        go.SetActive(true);
        return house;
    }

    /// <summary>A bar whose slots sit seven levels below the canvas, as generalItem lifts their icons there.</summary>
    static T Bar<T>(GameObject bars, string name) where T : MonoBehaviour
    {
        var bar = Node(bars, name);
        var content = Node(Node(Node(bar, "scroll"), "view"), "content");
        var b = bar.AddComponent<T>();
        typeof(T).GetField("container").SetValue(b, content);
        return b;
    }

    static void Home()
    {
        GameObject pet;
        var house = House(out pet);
        var go = Inactive("MainMenuHandler");
        var handler = go.AddComponent<MainMenuHandler>();
        handler.house = house;
        handler.Player = pet;
        handler.inventory = inventoryBar.main;
        handler.clothesInv = clothesBar.main;
        Currencies(GameObject.Find("/Canvas"), out handler.level, out handler.coins, out handler.treats);
        go.SetActive(true);
    }

    static void Visiting()
    {
        GameObject pet;
        var house = House(out pet);
        var go = Inactive("friendHouseHandler");
        var handler = go.AddComponent<friendHouseHandler>();
        handler.house = house;
        handler.Player = pet;
        handler.PlayerVisited = Pet(house.playersParent, false);
        handler.inventory = inventoryBar.main;
        handler.clothesInv = clothesBar.main;
        Currencies(GameObject.Find("/Canvas"), out handler.level, out handler.coins, out handler.treats);
        go.SetActive(true);
    }
}
