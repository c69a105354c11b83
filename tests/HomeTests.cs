using System;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J6 the home, J7 decorating, and the rules they rest on (ItemsSorter, the light switch, UnityThread).</summary>
[Collection("game")]
public class HomeTests
{
    [Fact]
    public void HomeShowsThePlayersDataAndTheServersChanges()
    {
        var menu = Home();
        var house = houseSetUp.main;
        string plot = Play.Ids("plot01")[0], seed = Play.Ids("appleseed")[0];
        Assert.Equal(1000.ToString("n0"), menu.coins.Text.text);
        Assert.Equal("10", menu.treats.Text.text);
        Assert.Equal("0", menu.level.TextLVL.text);
        Assert.Equal(new[] { "apple", "appleseed", "gift01" }, Bag());
        Assert.Equal(new Vector3(-5, -2.8f, 0), house.roomItems[plot].transform.position);
        Assert.Equal("wallpaper01Display(Clone)", house.wallpaperParent.transform.GetChild(0).name);
        Assert.Equal(20f, house.wallscrpt.wall2.transform.position.x);

        // Buying (upc, uxp, addItems), paying treats (upt) and planting (upData, RemItems) answer while home.
        Send("buy", "furniture", "bed01", 1);
        Send("buy", "furniture", "aquarium01", 1);
        Send("plant", plot, seed);
        Assert.True(Host.RunUntil(() => (int)NodeIOClient.db["xp"] == 9, 10));
        Host.Run(2);
        Assert.Equal(700.ToString("n0"), menu.coins.Text.text);
        Assert.Equal("5", menu.treats.Text.text);
        Assert.Equal("9", menu.level.Text.text);
        Assert.Equal(new[] { "apple", "aquarium01", "bed01", "gift01" }, Bag());
        Assert.Equal("apple", (string)house.roomItems[plot].GetComponent<itemInfo>().data["fruit"]);
        // An item spawned from its data is one of the room's items: taken out, it is gone.
        string bed = Play.Ids("bed01")[0];
        house.addItem("current", bed, null, true);
        house.remItem(bed, true);
        Host.Frame();
        Assert.DoesNotContain(house.itemsParent.GetComponentsInChildren<itemInfo>(), i => i.id == bed);
        Assert.Empty(Host.Errors);

        // A closed socket goes back to the log-in screen through UnityThread's queue.
        NodeIOClient.Socket.Close();
        Assert.True(Host.RunUntil(() => Play.Scene == "Intro" && LoginManager.main != null, 10));
    }

    [Fact]
    public void DecoratingTakesOutMovesAndPutsBackItemsAndSwitchingRoomsSaves()
    {
        Home();
        var house = houseSetUp.main;
        var plot = house.roomItems[Play.Ids("plot01")[0]];
        Buy("bed01");
        FindBar().setBarNum(2);

        // Taken out of the bar the bed is carried above the rest, and dropped it rests on top.
        var bedInfo = TakeOut("bed01", 3, -1);
        var bed = bedInfo.gameObject;
        string bedId = bedInfo.id;
        Assert.Equal(3, bed.transform.position.x, 3);
        Assert.Contains(bedId, house.Rooms["1"]);
        Assert.DoesNotContain("bed01", Bag());
        Assert.Equal(new[] { 1, 2 }, new[] { Order(plot), Order(bed) });

        // Picked up, the plot comes to the top; carried below the line it goes back into the bag.
        Carry(plot, 6, -1);
        Assert.Equal(6, plot.transform.position.x, 3);
        Assert.Equal(new[] { 2, 1 }, new[] { Order(plot), Order(bed) });
        Carry(plot, 6, -4);
        Assert.Contains("plot01", Bag());
        Assert.Equal(new[] { bedId }, house.Rooms["1"]);

        // Switching rooms saves the house (iu) and shows the other room.
        EnterRoom("2");
        Assert.Empty(house.roomItems);
        Assert.Equal(15f, house.wallscrpt.wall2.transform.position.x);
        Assert.True(Host.RunUntil(() => (string)Saved()[bedId]["r"] == "1", 5));
        Assert.Equal(3f, (float)Saved()[bedId]["x"]);
        Assert.Equal("0", (string)Saved()[Play.Ids("plot01")[0]]["r"]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ATileOrWallpaperReplacesTheRoomsOwnWhichGoesBackToTheBag()
    {
        Home();
        var house = houseSetUp.main;
        Buy("tile02", 2);
        Buy("wallpaper02", 2);
        FindBar().setBarNum(2);
        foreach (var name in new[] { "tile02", "wallpaper02" })
        {
            var parent = name == "tile02" ? house.tileParent : house.wallpaperParent;
            string first = TakeOut(name, 0, 2).id;
            string second = TakeOut(name, 0, 2).id;
            Assert.Equal(name + "Display(Clone)", parent.transform.GetChild(0).name);
            Assert.Equal(second, parent.transform.GetChild(0).GetComponent<itemInfo>().id);
            Assert.True(inventoryBar.main.Inventory.ContainsKey(first));
            Assert.Equal(new[] { second }, house.Rooms["1"].Where(id => Play.Ids(name).Contains(id)));
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheLightSwitchDimsTheKeptItemsAsTheWallsAndFloorAndALitLampLoadsDark()
    {
        Home();
        var house = houseSetUp.main;
        Buy("lamp01");
        FindBar().setBarNum(2);
        var lamp = TakeOut("lamp01", 2, 0);
        string lampId = lamp.id;

        // The pet's light action (PetHome.doAction "light") flips the house and the lamp.
        house.switchLight();
        lamp.GetComponent<lightSwitch>().OnSwitch();
        Assert.Equal("lightoff", Look());

        // The lamp is saved on; coming back, the room loads dark.
        EnterRoom("2");
        Assert.DoesNotContain("lightoff", Look());
        Assert.True(Host.RunUntil(() => (bool)Saved()[lampId]["pdata"]["on"], 5));
        EnterRoom("1");
        Assert.Equal("lightoff", Look());

        // Put back into the bag, the lamp turns the light on again.
        Carry(house.roomItems[lampId], 2, -4);
        Assert.Equal("lightson", Look());
        Assert.False((bool)NodeIOClient.db["inv"][lampId]["pdata"]["on"]);
        Assert.Empty(Host.Errors);
    }

    // ---- the home scene ----

    static GameObject prefabs;
    static roomsScript rooms;
    static selectRoomButton roomsButton;

    /// <summary>Logs a new player in, then loads the home ("MainMenu") and runs its Start.</summary>
    static MainMenuHandler Home()
    {
        Play.ToOpening();
        var fill = Host.SceneLoading;
        Host.SceneLoading = name => { if (name == "MainMenu") BuildHome(); else fill(name); };
        SceneManager.LoadScene("MainMenu");
        Assert.True(Host.RunUntil(() => inventoryBar.main != null && inventoryBar.main.Inventory.Count > 0, 5));
        Host.Frame();
        Assert.Empty(Host.Errors);
        return MainMenuHandler.main;
    }

    /// <summary>The home's objects as its scripts look them up, and the content they load.</summary>
    static void BuildHome()
    {
        prefabs = Content.Holder();
        Item("null", "food");
        // The plot is a room piece: it comes out of and goes back into the inventory bar as an item does.
        Item("plot01", "furniture", typeof(normalItemCmds), typeof(dragAndDrop)).GetComponent<itemInfo>().generalType = "room";
        var bed = Item("bed01", "furniture", typeof(normalItemCmds), typeof(dragAndDrop));
        // The bed's icon sits under its second child, past a shadow.
        Node(bed, "shadow");
        bed.transform.Find("color1").SetParent(Node(bed, "frame").transform);
        Item("lamp01", "furniture", typeof(lightPDATA), typeof(lightSwitch), typeof(dragAndDrop));
        Item("tile02", "tile", typeof(tileCommands));
        Item("wallpaper02", "wallpaper", typeof(wallpaperCommands));
        foreach (var name in new[] { "tile01Display", "tile02Display", "wallpaper01Display", "wallpaper02Display" })
            Item(name, "", typeof(tileAndWallpaperSize));
        foreach (var name in new[] { "lightoff", "lightson" }) Content.Put(name, new Material { name = name }, ".mat");
        BagSlotPrefab(prefabs);
        TransitionPrefab(prefabs);

        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        var canvas = new GameObject("Canvas");
        Obj(canvas, "limit").transform.position = new Vector3(0, -3, 0);
        // generalItem lifts a dragged icon seven levels above its "inner": Canvas, here.
        var inventory = Add<inventoryBar>(canvas, "bars/inventory");
        inventory.container = Obj(inventory.gameObject, "scroll/view/content");
        Add<generalTabScript>(inventory.gameObject, "tabs");
        var tab = Add<generalTabButton>(inventory.gameObject, "tabs/all");
        tab.gameObject.AddComponent<Image>();
        tab.gameObject.AddComponent<CanvasGroup>();
        tab.tabname = "all";
        tab.isDefault = true;
        tab.icon = Obj(tab.gameObject, "icon");
        var clothes = Add<clothesBar>(canvas, "bars/clothes");
        clothes.container = Obj(clothes.gameObject, "content");
        var popup = Obj(canvas, "roomsPopup");
        popup.SetActive(false);
        var animation = popup.AddComponent<popupAnimationScript>();
        animation.bg = Add<Image>(popup, "bg").gameObject;
        animation.inner = Add<CanvasGroup>(popup, "inner").gameObject;
        rooms = Add<roomsScript>(animation.inner, "rooms");
        rooms.RoomsMc = rooms.gameObject;
        foreach (var id in new[] { "1", "2" })
        {
            Add<Image>(rooms.gameObject, id).gameObject.AddComponent<roomButton>().roomId = id;
        }
        roomsButton = Add<selectRoomButton>(canvas, "roomsButton");
        roomsButton.thing = animation;
        roomsButton.thing2 = rooms;

        var house = HouseParts(new GameObject("House"));
        var pet = Pet(house.playersParent, true);

        var home = Inactive("Home");
        home.AddComponent<ItemsSorter>();
        var main = home.AddComponent<mainMenuMain>();
        main.player = pet;
        main.house = house.gameObject;
        var bar = home.AddComponent<mainBar>();
        bar.InventoryBar = inventory;
        bar.ClothesBar = clothes;
        bar.oldbar = inventory.gameObject;
        var menu = home.AddComponent<MainMenuHandler>();
        menu.Player = pet;
        menu.house = house;
        menu.inventory = inventory;
        menu.clothesInv = clothes;
        Currencies(canvas, out menu.level, out menu.coins, out menu.treats);
        home.SetActive(true);
    }

    /// <summary>An item prefab (its type also its specific type); one that is dragged starts still and lifts after 0.2 s.</summary>
    static GameObject Item(string name, string type, params Type[] scripts)
    {
        var go = ItemPrefab(prefabs, name, type, scripts);
        go.GetComponent<itemInfo>().specificType = type;
        var drag = go.GetComponent<dragAndDrop>();
        if (drag != null)
        {
            drag.active = false;
            drag.timeout = 0.2f;
        }
        return go;
    }

    /// <summary>The object at path under parent (a new root when parent is null), made where missing.</summary>
    static GameObject Obj(GameObject parent, string path)
    {
        foreach (var name in path.Split('/'))
        {
            var found = parent == null ? null : parent.transform.Find(name);
            var go = found != null ? found.gameObject : new GameObject(name);
            if (found == null && parent != null) go.transform.SetParent(parent.transform);
            parent = go;
        }
        return parent;
    }

    static T Add<T>(GameObject parent, string path) where T : Component { return Obj(parent, path).AddComponent<T>(); }

    // ---- playing ----

    static mainBar FindBar() { return UnityEngine.Object.FindObjectOfType<mainBar>(); }

    /// <summary>A session message as the game's senders write it (itemBuy.Buy, plotScript).</summary>
    static void Send(string type, params object[] fields)
    {
        var m = Message.Session(500).SetString(type);
        foreach (var f in fields)
        {
            if (f is int i) m.SetInt(i); else m.SetString((string)f);
        }
        NodeIOClient.Socket.Send(m.GetBuffer());
    }

    static void Buy(string name, int amount = 1)
    {
        Send("buy", "furniture", name, amount);
        Assert.True(Host.RunUntil(() => inventoryBar.main.Inventory.Values.Count(n => n == name) == amount, 10));
        Host.Frame();
    }

    static JSONNode Saved() { return Play.ServerDb()["inv"]; }

    static string[] Bag() { return inventoryBar.main.Inventory.Values.OrderBy(n => n).ToArray(); }

    static int Order(GameObject item) { return item.GetComponent<SortingGroup>().sortingOrder; }

    /// <summary>The material of every sprite of the room's items, walls and floor, when they all agree.</summary>
    static string Look()
    {
        var house = houseSetUp.main;
        var sprites = house.itemsParent.GetComponentsInChildren<SpriteRenderer>()
            .Concat(house.wallpaperParent.GetComponentsInChildren<SpriteRenderer>())
            .Concat(house.tileParent.GetComponentsInChildren<SpriteRenderer>());
        return string.Join(",", sprites.Select(s => s.material == null ? "none" : s.material.name).Distinct());
    }

    /// <summary>The inventory bar's row showing the item's icon.</summary>
    static generalItem Row(string name)
    {
        return inventoryBar.main.container.GetComponentsInChildren<generalItem>()
            .First(r => r.container.GetComponent<Image>().sprite.name == name);
    }

    /// <summary>Drags the item's icon out of the bar (it is carried above the rest) and drops it at (x, y).</summary>
    static itemInfo TakeOut(string name, float x, float y)
    {
        var row = Row(name);
        Play.Mouse(0, -4);
        row.OnPointerDown(null);
        Host.Frame();
        Play.Mouse(x, y);
        Host.Frame();
        var items = houseSetUp.main.itemsParent.transform;
        var item = items.GetChild(items.childCount - 1).GetComponent<itemInfo>();
        AssertCarried(item.gameObject);
        row.OnPointerUp(null);
        Host.Frame();
        return item;
    }

    /// <summary>Holds an item of the room until it lifts (carried above the rest), carries it to (x, y) and lets go.</summary>
    static void Carry(GameObject item, float x, float y)
    {
        var drag = item.GetComponent<dragAndDrop>();
        Play.Mouse(item.transform.position.x, item.transform.position.y);
        drag.OnPointerDown(null);
        Host.Run(0.5f);
        Play.Mouse(x, y);
        Host.Frame();
        AssertCarried(item);
        drag.OnPointerUp(null);
        Host.Frame();
    }

    static void AssertCarried(GameObject item)
    {
        foreach (var other in houseSetUp.main.roomItems.Values)
            if (other != null && other != item) Assert.True(Order(item) > Order(other));
    }

    /// <summary>Opens the rooms pop-up, picks the room and enters it (saving the house), as the player does.</summary>
    static void EnterRoom(string id)
    {
        roomsButton.OnPointerClick(null);
        Host.Run(0.2f);
        rooms.transform.Find(id).GetComponent<roomButton>().OnPointerClick(null);
        rooms.Enter();
        // The transition's animation calls back halfway and then ends.
        var transition = UnityEngine.Object.FindObjectOfType<transitionData>();
        transition.doAction();
        UnityEngine.Object.Destroy(transition.gameObject);
        Host.Run(0.5f);
    }
}
