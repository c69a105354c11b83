/*
 * Runs the shop flows end to end: the prize wheel, selling, buying in the food and pet shops, and
 * the stylist. Each test calls Start first, which returns the game to the opening, registers the
 * content the scenes load, and hooks scene loading so that the home and stylist builders create
 * each scene's objects as it is filled. Tests then load scenes through ToScene and call the UI
 * components' handlers directly with one shared pointer event. After each purchase or sale they
 * wait on Host.RunUntil for the server's reply. SameAsServer then compares the client's copy of
 * the player data with the server's stored record, and every test ends by asserting that no errors
 * were logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// J12 prize wheel, J13 selling, J20 buying in a shop (items, a pony, a coins item) and J21 the
/// stylist, each run through the scripts as the home, shop and stylist scenes join them.
/// </summary>
[Collection("game")]
public class ShopJobsTests
{
    /// <summary>
    /// One empty pointer event shared by every OnPointerClick, OnPointerDown and OnPointerUp call,
    /// since the handlers are invoked directly rather than through input.
    /// </summary>
    static readonly PointerEventData tap = new PointerEventData();
    GameObject prefabs;

    // ---- the tests ----

    [Fact]
    public void PrizeWheelGivesAFreeACoinAndATreatSpin()
    {
        Start();
        // Waits until the home handler exists and its coin label has text, so the player's data is
        // on screen before the popup is opened.
        ToScene("MainMenu", () => MainMenuHandler.main != null && MainMenuHandler.main.coins.Text.text != "");
        GameObject.Find("openPopup").GetComponent<openPopup>().openRoulette();
        // A non-empty spins label shows the wheel has read the player's spin count.
        Assert.True(Host.RunUntil(() => Roulette.main != null && Roulette.main.SpinsTxt.Text.text != "", 5));
        var wheel = Roulette.main;
        // Slot 0 is expected to read 100 and the player to start with exactly one free spin.
        Assert.Equal("100", wheel.itms.items[0].GetComponentInChildren<Text>().text);
        Assert.Equal("1", wheel.SpinsTxt.Text.text);

        // Uses the free spin; Spun waits for the wheel to stop and checks the labels, after which
        // both the client and the server hold 0 spins.
        wheel.sendSpinRequest();
        Spun(wheel);
        Assert.Equal(0, (int)NodeIOClient.db["spins"]);
        Assert.Equal(0, (int)Play.ServerDb()["spins"]);
        wheel.sendSpinRequest(); // no free spin left: nothing is asked
        // With no spins left the wheel must not start turning.
        Assert.False(wheel.spinning);

        // Two further spin requests, each run to a stop and checked by Spun in the same way.
        wheel.sendSpinRequestG();
        Spun(wheel);
        wheel.sendSpinRequestC();
        Spun(wheel);
        // Once the free spin is gone, the countdown must show a time in the two-digit hh:mm:ss
        // form, for example 05:12:09.
        Assert.Matches(@"^\d\d:\d\d:\d\d$", wheel.GetComponentInChildren<MidnightCountdown>().time_f.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SellingAnItemTakesItAndPaysItsPrice()
    {
        Start();
        ToScene("MainMenu", () => MainMenuHandler.main != null && MainMenuHandler.main.coins.Text.text != "");
        GameObject.Find("openPopup").GetComponent<openPopup>().openSell();
        // Rows are keyed by item name; waiting for at least one row means the inventory has been
        // read into the popup.
        Assert.True(Host.RunUntil(() => sellItems.main != null && sellItems.main.ItemsSpawned.Count > 0, 5));
        var popup = sellItems.main;
        Assert.False(popup.ItemsSpawned.ContainsKey("plot01")); // placed in the room, not offered
        // The apple row's inventory id is checked first in the inventory bar, so that its later
        // absence proves the sale removed it.
        var apple = popup.ItemsSpawned["apple"].GetComponent<itemSell>();
        string id = apple.id;
        Assert.True(inventoryBar.main.Inventory.ContainsKey(id));

        // Selecting the row makes the price label show the apple's sell price of 10, which Prefabs
        // sets.
        apple.OnPointerClick(tap);
        Host.Run(0.5f);
        Assert.Equal("10", popup.coinstxt.text);
        popup.sellIt();
        // Coins go from 1000 to 1010 (1000 + 10), and the popup must also be gone; the falsy check
        // covers a destroyed or cleared main.
        Assert.True(Host.RunUntil(() => (int)NodeIOClient.db["coins"] == 1010 && !sellItems.main, 10));
        Host.Run(1);

        Assert.False(inventoryBar.main.Inventory.ContainsKey(id));
        // The server record must have no entry under inv for the sold id.
        Assert.True(Play.ServerDb()["inv"][id] == null);
        SameAsServer();
        // The home label uses the same "n0" grouped number format as the expected value, so the
        // comparison does not depend on the culture.
        Assert.Equal(1010.ToString("n0"), MainMenuHandler.main.coins.Text.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BuyingAnItemAddsItAndTakesItsPriceAndTooDearGivesAnAlert()
    {
        Start();
        ToShop("food");
        // The food shop item under key "2" is the cake, priced at 60.
        var cake = ShopSetUp.main.roomItems["2"].GetComponent<itemBuy>();
        Assert.Equal(60, cake.price);

        // Pressing the item opens a buyPopup; one addAmount raises the amount to 2, so the label
        // reads 2 × 60 = 120.
        cake.OnPointerDown(tap);
        var popup = UnityEngine.Object.FindObjectOfType<buyPopup>();
        popup.addAmount();
        Assert.Equal("120", popup.pricetxt.text);
        popup.Buy();
        // 1000 − 120 = 880 coins, and Play.Ids must now list two cake01 entries.
        Assert.True(Host.RunUntil(() => (int)NodeIOClient.db["coins"] == 880 && Count("cake01") == 2, 10));
        Host.Run(2);
        SameAsServer();
        Assert.Equal(880.ToString("n0"), ShopHandler.main.coins.Text.text);
        // The level label must read 4 after the purchase.
        Assert.Equal("4", ShopHandler.main.level.Text.text);

        // 50 cakes cost 3,000: the server refuses and the alert says why.
        cake.OnPointerDown(tap);
        // The second press opens another popup, and the last buyPopup found is the one driven.
        popup = UnityEngine.Object.FindObjectsOfType<buyPopup>().Last();
        // Sixty presses leave the amount at 50, so addAmount caps it; 50 × 60 = 3,000 against the
        // 880 coins held.
        for (int i = 0; i < 60; i++) popup.addAmount();
        Assert.Equal(50, popup.amount);
        popup.Buy();
        Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<alertScript>() != null, 10));
        Assert.Equal("You don't have enough coins!", UnityEngine.Object.FindObjectOfType<alertScript>().description.text);
        // The refused order leaves the cake count at 2 and the client in step with the server.
        Assert.Equal(2, Count("cake01"));
        SameAsServer();
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BuyingAPonyAndACoinsItemPaysTreats()
    {
        Start();
        ToShop("pets");
        // Key "1" is the pony stand, which carries the generatePony component added in Prefabs.
        var stand = ShopSetUp.main.roomItems["1"];
        // Press and then release, in that order, as a tap gives them, to open the buy popup.
        stand.GetComponent<generatePony>().OnPointerDown(tap);
        stand.GetComponent<generatePony>().OnPointerUp(tap);
        UnityEngine.Object.FindObjectOfType<buyPopup>().Buy();
        // One pony01 appears and treats settle at 5.
        Assert.True(Host.RunUntil(() => Count("pony01") == 1 && (int)NodeIOClient.db["treats"] == 5, 10));

        var coinsItem = ShopSetUp.main.roomItems["2"].GetComponent<generateCoinsItem>();
        // The coins item's price field reads 1.
        Assert.Equal("1", coinsItem.Field.text);
        coinsItem.OnPointerDown(tap);
        coinsItem.OnPointerUp(tap);
        UnityEngine.Object.FindObjectsOfType<buyPopup>().Last().Buy();
        // Buying it leaves 4 treats (5 − 1) and 1100 coins (1000 + 100).
        Assert.True(Host.RunUntil(() => (int)NodeIOClient.db["coins"] == 1100 && (int)NodeIOClient.db["treats"] == 4, 10));
        Host.Run(1);
        SameAsServer();
        Assert.Equal(1100.ToString("n0"), ShopHandler.main.coins.Text.text);
        Assert.Equal("4", ShopHandler.main.treats.Text.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StylistChangesFurAndFaceThenARandomSetAndSaves()
    {
        Start();
        // ToStylist loads home first when not in the shop, then the stylist scene.
        var stylist = ToStylist();
        var bar = stylist.playercustom.bar.GetComponent<barScript>();
        Assert.Equal(3, bar.container.transform.childCount); // the default tab: heads

        // Switches to the ear tab, picks ear03, then clicks the third colour swatch (child index
        // 2), which must become the pet's colour at once.
        PickTab(bar, "ear");
        PickItem(bar, "ear03");
        var colour = GameObject.Find("colors").transform.GetChild(2).GetComponent<colorButtonScript>();
        colour.OnPointerClick(tap);
        Assert.Equal(colour.color, stylist.Player.GetComponent<PetSetUp>().color);
        Host.Run(1);
        // The stylist's price label reads 200 for these changes.
        Assert.Equal("200", stylist.coinstxt.text);
        stylist.savePet();
        // Saving charges 200 (1000 − 200 = 800), and the server's outfit then holds the ear and
        // the colour.
        Assert.True(Host.RunUntil(() => (int)NodeIOClient.db["coins"] == 800, 10));
        var outfit = Play.ServerDb()["outfit"];
        Assert.Equal("ear03", (string)outfit["ear"]);
        Assert.Equal(colour.color, (int)outfit["color"]);

        // RandomSet dresses every slot; the price is read before saving so the expected total can
        // be worked out.
        bar.RandomSet();
        int price = stylist.getPrice();
        var pet = stylist.Player.GetComponent<PetSetUp>();
        // Every slot in newOutfit must already be shown on the pet before it is saved.
        foreach (var slot in stylist.newOutfit) Assert.Equal(slot.Value, pet.outfit[slot.Key]);
        stylist.savePet();
        // For example, a price of 150 means waiting for 650 coins.
        Assert.True(Host.RunUntil(() => (int)NodeIOClient.db["coins"] == 800 - price, 10));
        Host.Run(1);
        outfit = Play.ServerDb()["outfit"];
        foreach (var slot in stylist.newOutfit) Assert.Equal(slot.Value, (string)outfit[slot.Key]);
        Assert.Equal(pet.color, (int)outfit["color"]);
        // The stylist's coin label shows the new total in the "n0" format.
        Assert.Equal((800 - price).ToString("n0"), stylist.coins.Text.text);
        SameAsServer();
        Assert.Empty(Host.Errors);
    }

    /// <summary>savePet refused a price equal to the coins, and sent colour -1 when no colour was picked.</summary>
    [Fact]
    public void StylistTakesAPriceEqualToTheCoinsAndKeepsTheFurWhenNoColourIsPicked()
    {
        Start();
        ToShop("food");
        var cake = ShopSetUp.main.roomItems["2"].GetComponent<itemBuy>();
        cake.OnPointerDown(tap);
        var popup = UnityEngine.Object.FindObjectOfType<buyPopup>();
        // Nine more presses make ten cakes: 10 × 60 = 600, leaving exactly 400 coins.
        for (int i = 1; i < 10; i++) popup.addAmount();
        popup.Buy();
        Assert.True(Host.RunUntil(() => (int)NodeIOClient.db["coins"] == 400, 10));

        var stylist = ToStylist();
        var bar = stylist.playercustom.bar.GetComponent<barScript>();
        // The fur colour before any change; no swatch is picked in this test, so this colour must
        // come back from the save.
        int fur = stylist.Player.GetComponent<PetSetUp>().color;
        PickItem(bar, "head03");
        PickTab(bar, "ear");
        PickItem(bar, "ear02");
        // head03 and ear02 together must cost exactly the 400 coins left.
        Assert.Equal(400, stylist.getPrice());
        stylist.savePet();
        // A price equal to the coins is accepted and leaves 0.
        Assert.True(Host.RunUntil(() => (int)NodeIOClient.db["coins"] == 0, 10));
        var outfit = Play.ServerDb()["outfit"];
        Assert.Equal("head03", (string)outfit["head"]);
        Assert.Equal(fur, (int)outfit["color"]);
        // The client's clothes data keeps the same unchanged fur colour as the server.
        Assert.Equal(fur, (int)NodeIOClient.clothes["color"]);

        // With no coins left a dearer part is refused and nothing is sent.
        PickItem(bar, "ear03");
        stylist.savePet();
        Host.Run(1);
        // After a second the server still holds ear02, which shows no save was sent.
        Assert.Equal("ear02", (string)Play.ServerDb()["outfit"]["ear"]);
        Assert.Empty(Host.Errors);
    }

    // ---- running the game ----

    void Start()
    {
        // Returns the game to the opening first, then registers the content before any scene load
        // can ask for it.
        Play.ToOpening();
        Prefabs();
        // Runs on each scene load: Scenes.Fill always runs first, then the matching builder adds
        // that scene's objects; other scenes get only Fill.
        Host.SceneLoading = scene =>
        {
            Scenes.Fill(scene);
            if (scene == "MainMenu") Home();
            else if (scene == "Shop") ShopScene();
            else if (scene == "Stylist") Stylist();
        };
    }

    /// <summary>
    /// Loads a scene and waits up to 10 for both the scene name and the caller's readiness check,
    /// then half a second more. It fails with the logged errors and a screen dump from Why if
    /// either step goes wrong.
    /// </summary>
    static void ToScene(string scene, Func<bool> up)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene); // as Library.LoadScene does
        Assert.True(Host.RunUntil(() => Play.Scene == scene && up(), 10), Why());
        Host.Run(0.5f);
        Assert.True(Host.Errors.Count == 0, Why());
    }

    /// <summary>Home first (it dresses the pet from the data), then the shop as the street's doors open it.</summary>
    static void ToShop(string shop)
    {
        ToScene("MainMenu", () => MainMenuHandler.main != null && MainMenuHandler.main.coins.Text.text != "");
        // currentShop is set before the shop scene loads, so the scene starts with that shop
        // chosen.
        ServerManager.currentShop = shop;
        ToScene("Shop", () => ShopHandler.main != null && ShopSetUp.main.roomItems.Count > 0);
    }

    static StylistHandler ToStylist()
    {
        // From the shop the stylist is opened directly; from anywhere else the home scene is
        // loaded first.
        if (Play.Scene != "Shop") ToScene("MainMenu", () => MainMenuHandler.main != null && MainMenuHandler.main.coins.Text.text != "");
        // Ready once a StylistHandler exists and the colours row has been filled with swatches.
        ToScene("Stylist", () => UnityEngine.Object.FindObjectOfType<StylistHandler>() != null && GameObject.Find("colors").transform.childCount > 0);
        return UnityEngine.Object.FindObjectOfType<StylistHandler>();
    }

    /// <summary>
    /// Requires a spin to be running. Waits up to 40 for it to stop, one more second for the result
    /// to arrive, then checks client against server and the home labels against the client's coins
    /// and treats.
    /// </summary>
    static void Spun(Roulette wheel)
    {
        Assert.True(wheel.spinning);
        Assert.True(Host.RunUntil(() => !wheel.spinning, 40));
        Host.Run(1);
        SameAsServer();
        Assert.Equal(((int)NodeIOClient.db["coins"]).ToString("n0"), MainMenuHandler.main.coins.Text.text);
        Assert.Equal(((int)NodeIOClient.db["treats"]).ToString("n0"), MainMenuHandler.main.treats.Text.text);
    }

    static void PickTab(barScript bar, string tab)
    {
        // Tabs are found by the path tabs/<name>, which matches the children that Stylist creates
        // for each outfit slot.
        bar.transform.Find("tabs/" + tab).GetComponent<tabButton>().OnPointerClick(tap);
    }

    static void PickItem(barScript bar, string item)
    {
        // Clicks the first part in the open tab whose item matches, and fails the test when there
        // is none.
        foreach (Transform t in bar.container.transform)
            if (t.GetComponent<itemScript>().item == item) { t.GetComponent<itemScript>().OnPointerClick(tap); return; }
        Assert.Fail("no " + item + " in the bar");
    }

    /// <summary>
    /// The logged errors one per line, followed by the current screen, used as the failure message.
    /// </summary>
    static string Why() { return string.Join("\n", Host.Errors) + "\n" + Scenes.Screen(); }

    static int Count(string name) { return Play.Ids(name).Count; }

    /// <summary>
    /// Compares coins, treats, xp and the set of inventory ids; the inventory entries' contents are
    /// not compared.
    /// </summary>
    static void SameAsServer()
    {
        var server = Play.ServerDb();
        var client = NodeIOClient.db;
        Assert.Equal((int)server["coins"], (int)client["coins"]);
        Assert.Equal((int)server["treats"], (int)client["treats"]);
        Assert.Equal((int)server["xp"], (int)client["xp"]);
        Assert.Equal(Keys(server["inv"]), Keys(client["inv"]));
    }

    /// <summary>
    /// The keys are sorted so that JSON key order never makes two equal inventories differ.
    /// </summary>
    static List<string> Keys(JSONNode node)
    {
        var keys = new List<string>();
        foreach (var item in node) keys.Add(item.Key);
        keys.Sort();
        return keys;
    }

    // ---- the scenes' objects ----

    static void Home()
    {
        // Both roots are built inactive and activated last, so every field is set before the
        // components start.
        var canvas = Inactive("Canvas");
        var root = Inactive("Home");
        var house = Node(root, "house");
        var setup = HouseParts(house);
        house.AddComponent<ItemsSorter>();
        var player = Pet(setup.playersParent, true);
        var main = root.AddComponent<mainMenuMain>();
        main.player = player;
        main.house = house;

        var bars = Child<mainBar>(canvas, "bars");
        bars.InventoryBar = Child<inventoryBar>(bars.gameObject, "inventoryBar");
        bars.InventoryBar.container = Node(bars.InventoryBar.gameObject, "container");
        bars.ClothesBar = Child<clothesBar>(bars.gameObject, "clothesBar");
        bars.ClothesBar.container = Node(bars.ClothesBar.gameObject, "container");
        // The inventory bar starts as the bar that is shown.
        bars.oldbar = bars.InventoryBar.gameObject;
        Child<openPopup>(canvas, "openPopup");

        var handler = Child<MainMenuHandler>(root, "MainMenuHandler");
        // Currencies creates the level, coins and treats labels under the canvas and hands them to
        // the handler.
        Currencies(canvas, out handler.level, out handler.coins, out handler.treats);
        handler.Player = player;
        handler.inventory = bars.InventoryBar;
        handler.clothesInv = bars.ClothesBar;
        handler.house = setup;
        canvas.SetActive(true);
        root.SetActive(true);
    }

    static void Stylist()
    {
        var canvas = Inactive("Canvas");
        var root = Inactive("Stylist");
        var pet = Pet(root, true);
        var custom = pet.AddComponent<PlayerCustom>();
        custom.playerbody = pet.GetComponent<PetSetUp>().PlayerBody;

        var handler = Child<StylistHandler>(root, "StylistHandler");
        var bar = Child<barScript>(canvas, "bar");
        bar.container = Node(bar.gameObject, "container");
        bar.stylist = handler;
        bar.pet = pet;
        custom.bar = bar.gameObject;
        var tabs = Child<tabsScript>(bar.gameObject, "tabs");
        // One tab for each outfit slot key, named after the slot so PickTab can find it; head is
        // the default tab.
        foreach (var slot in handler.newOutfit.Keys)
        {
            var tab = Child<tabButton>(tabs.gameObject, slot);
            tab.tabname = slot;
            tab.icon = Node(tab.gameObject, "icon");
            tab.isDefault = slot == "head";
        }
        Child<FurColor>(canvas, "colors").pet = pet;
        Child<stylistokbtn>(canvas, "ok");

        Currencies(canvas, out handler.level, out handler.coins, out handler.treats);
        handler.playercustom = custom;
        handler.Player = pet;
        // The price label that the stylist tests read as coinstxt.
        handler.coinstxt = Label(canvas, "price");
        canvas.SetActive(true);
        root.SetActive(true);
    }

    // ---- the content the scenes load (prefabs in the bundle) ----

    GameObject Prefab(string name) { return Content.Prefab(name, prefabs); }

    /// <summary>
    /// Registers an item prefab; sellPrice defaults to 1 unless a test needs a specific amount,
    /// such as the apple's 10.
    /// </summary>
    GameObject Item(string name, string type, int sellPrice = 1)
    {
        var item = ItemPrefab(prefabs, name, type);
        item.GetComponent<itemInfo>().sellPrice = sellPrice;
        return item;
    }

    void Prefabs()
    {
        prefabs = Content.Holder();
        Item("null", "toy");
        Item("apple", "food", 10);
        Item("cake01", "food", 20);
        Item("gift01", "tool");
        Item("appleseed", "garden");
        Item("plot01", "garden");
        Item("pony01", "toy");
        DisplayPrefabs(prefabs);
        Item("ponystand", "furniture").AddComponent<generatePony>();
        var coinstand = Item("coinstand", "furniture");
        coinstand.AddComponent<generateCoinsItem>().Field = Child<Text>(coinstand, "price");

        var roulette = Prefab("popups/roulette");
        roulette.AddComponent<CanvasGroup>();
        var wheel = roulette.AddComponent<Roulette>();
        wheel.roulette = Node(roulette, "wheel");
        wheel.itms = Child<wheelItems>(roulette, "items");
        // Eight wheel slots, each with an icon and an amount label; the wheel test reads slot 0's
        // label.
        wheel.itms.items = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            wheel.itms.items[i] = Node(wheel.roulette, "item" + i);
            Child<Image>(wheel.itms.items[i], "icon");
            Label(wheel.itms.items[i], "amount");
        }
        wheel.SpinsTxt = Counter(roulette, "spins");
        var countdown = Child<MidnightCountdown>(roulette, "countdown");
        countdown.time_f = Child<Text>(countdown.gameObject, "time");
        // The countdown is given the same spins label as the wheel.
        countdown.spinTXT = wheel.SpinsTxt;

        var sell = Prefab("popups/sellItems");
        sell.AddComponent<CanvasGroup>();
        var sellPopup = sell.AddComponent<sellItems>();
        sellPopup.invParent = Node(sell, "inv").transform;
        sellPopup.sellParent = Node(sell, "sell").transform;
        sellPopup.coinstxt = Child<Text>(sell, "price");
        // The row prefab that the sell popup creates for each item.
        var row = Prefab("itemSell").AddComponent<itemSell>();
        row.icon = Child<Image>(row.gameObject, "icon");
        row.count = Child<Text>(row.gameObject, "count");

        var buy = Prefab("popups/BuyUi");
        buy.AddComponent<CanvasGroup>();
        var buyUi = buy.AddComponent<buyPopup>();
        buyUi.inner = Node(buy, "inner");
        buyUi.inner.AddComponent<CanvasGroup>();
        buyUi.icon = Child<Image>(buyUi.inner, "icon");
        buyUi.pricetxt = Child<Text>(buyUi.inner, "price");
        buyUi.titletxt = Child<Text>(buyUi.inner, "title");
        buyUi.pricetag = Child<Image>(buyUi.inner, "pricetag");
        buyUi.amounttxt = Child<Text>(buyUi.inner, "amount");

        AlertPrefab(prefabs);

        // The stylist bar's part button, with its price label and coin icon; "c1" is the colour
        // swatch prefab.
        var part = Prefab("item");
        part.AddComponent<Image>();
        var partScript = part.AddComponent<itemScript>();
        partScript.container = Child<Image>(part, "container").gameObject;
        partScript.price = Label(part, "price");
        partScript.priceSprite = Child<Image>(part, "coin");
        var colourButton = Prefab("c1");
        colourButton.AddComponent<Image>();
        colourButton.AddComponent<colorButtonScript>();
    }
}
