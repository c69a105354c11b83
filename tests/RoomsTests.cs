/*
 * Tests the street, the online shop rooms, the words game screen and the joining and leaving of
 * rooms, run against the game's server with a logged-in player. Start hooks the scene loader so
 * that the Street, Shop and WordsGame scenes get hand-built objects. The tests then move between
 * scenes with gotoScene and wait on Host.RunUntil. A RawPlayer acts as a second connection: it
 * joins the same room before or after this player, sends raw moves, actions and chat, and reads
 * what the room broadcasts. Transition completes scene changes by calling transitionData.doAction,
 * and ScreenProbe records what ServerManager passes to the current screen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The street, the shops' shared rooms and the words game screen (J18, J19, J24), and the room joins they rest on.</summary>
[Collection("game")]
public class RoomsTests
{
    [Fact]
    public void StreetBuildingsOpenTheirPopupsAndEnterTheShops()
    {
        Start();
        // The wait also needs ServerManager.root.thing to be set, and the next assertions check
        // that it is the StreetHandler's object.
        new GameObject("nav").AddComponent<gotoScene>().goTo("Street");
        Assert.True(Host.RunUntil(() => Play.Scene == "Street" && ServerManager.root.thing != null, 10));
        var building = GameObject.Find("food building").GetComponent<buildingButton>();
        Assert.Same(ServerManager.root.thing, Object.FindObjectOfType<StreetHandler>().gameObject);
        // The second of running lets the popup's fade-in finish, so its inner CanvasGroup reaches
        // an alpha of 1.
        building.OnPointerClick(new PointerEventData());
        Host.Run(1);
        Assert.True(building.popupsc.gameObject.activeSelf);
        Assert.Equal(1f, building.popupsc.inner.GetComponent<CanvasGroup>().alpha);
        Assert.Same(building.GetComponent<SpriteRenderer>().sprite, building.popupsc.shopwindow.GetComponent<Image>().sprite);
        building.popupsc.Enter();
        // The food shop is entered without an online room, so cRoom stays null; the wait is on the
        // three items it places.
        Assert.True(Host.RunUntil(() => ShopHandler.main != null && ShopHandler.main.house.roomItems.Count == 3, 10));
        Assert.Equal("shop_food", ServerManager.currentPlace);
        Assert.Null(ShopHandler.main.cRoom);

        // The online street: its buildings open the enter popup, and entering leaves the street's room.
        ShopHandler.main.gameObject.AddComponent<goToStreet>().Open();
        Transition();
        Assert.True(Host.RunUntil(() => ShopHandler.main != null && ShopHandler.main.cRoom != null, 10));
        var street = ShopHandler.main.cRoom;
        Assert.Equal("street", street.type);
        // OpenShop reads the sprite of its "icon" child, so WithIcon gives it one for the popup to
        // copy.
        var shop = WithIcon(new GameObject("furniture shop")).AddComponent<OpenShop>();
        shop.shop = "furniture";
        shop.scenething = "Shop";
        shop.transform.position = new Vector3(-25, 0, 0);
        // A press and a release at x -25 open the enter popup and set the pet walking toward the
        // shop.
        shop.OnPointerDown(new PointerEventData());
        shop.OnPointerUp(new PointerEventData());
        var popup = Object.FindObjectOfType<EnterPopup>();
        Assert.Same(shop.transform.Find("icon").GetComponent<SpriteRenderer>().sprite, popup.shopwindow.GetComponent<Image>().sprite);
        Assert.True(ShopHandler.main.Player.GetComponent<PetHome>().moving);
        // Opened again while its Hide fade runs, the popup stays and fades in.
        popup.Hide();
        Host.Run(0.3f);
        popup.Open(popup.shopwindow.GetComponent<Image>().sprite, shop.scenething, shop.shop);
        Host.Run(1);
        Assert.True(popup != null && popup.inner.GetComponent<CanvasGroup>().alpha == 1);
        popup.Enter();
        Transition();
        // Entering the furniture shop must also drop the street room from NodeIOClient.rooms, so
        // the room is left and not only hidden.
        Assert.True(Host.RunUntil(() => ShopHandler.main != null && ShopHandler.main.cRoom != null && ShopHandler.main.cRoom.type == "furniture" && !NodeIOClient.rooms.ContainsKey(street.id), 10));
        Assert.Equal(5, ShopHandler.main.house.roomItems.Count);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OnlineShopShowsOtherPlayersTheirMovesActionsAndChatThenLeaves()
    {
        Start();
        var other = new RawPlayer();
        // The other player enters the furniture room first at x 500. Its "jedr" reply holds two
        // strings and then the room number, and that number addresses its later room messages.
        other.Send(Message.Session(100).SetString("es").SetString("furniture").SetInt(500));
        var jedr = other.Next("jedr");
        jedr.GetString(); jedr.GetString();
        short no = jedr.GetShort();
        var shop = EnterShop("furniture");
        Assert.True(Host.RunUntil(() => shop.players.Count == 2, 10));
        // Once this player enters, the other connection is told of it by "ap", which carries this
        // player's id.
        Assert.Equal(shop.myId, other.Next("ap").GetUInt());
        var pet = shop.players.First(p => p.Key != shop.myId).Value;
        // Positions go over the wire in hundredths of a unit, so the other player's 500 shows as x
        // 5.
        Assert.Equal(5f, pet.transform.position.x);
        Assert.Equal(other.Name, pet.GetComponent<PetSetUp>().DisplayName.text);

        // My pet walks where I hold the floor, and the room hears it.
        var floor = new GameObject("floor").AddComponent<movePlayerOnline>();
        Host.Frame();
        // A screen point, given in pixels, that movePlayerOnline turns into a room x and stores in
        // lastMouseX.
        Input.mousePosition = new Vector3(1280, 360, 0);
        floor.OnPointerDown(new PointerEventData());
        Host.Frame();
        floor.OnPointerUp(new PointerEventData());
        var moved = other.Next("pm");
        Assert.Equal(shop.myId, moved.GetUInt());
        // The move sent is lastMouseX times 100, floored; for example 4.567 is sent as 456.
        Assert.Equal((int)Mathf.Floor(floor.lastMouseX * 100), moved.GetInt());
        Assert.True(Host.RunUntil(() => !shop.Player.GetComponent<PetHome>().moving, 10));
        Assert.InRange(shop.Player.transform.position.x, floor.lastMouseX - 0.5f, floor.lastMouseX + 0.5f);

        // The other player walks, sits on the bed and talks.
        other.Send(RawPlayer.Room(no, "pm").SetInt(300));
        Assert.True(Host.RunUntil(() => pet.transform.position.x <= 3f, 10));
        // An action names the room item "1", the animation "sit", the x in hundredths and the kind
        // "anim". Both the pet's Animator and the bed's Animator must play "sit".
        other.Send(RawPlayer.Room(no, "a").SetString("1").SetString("sit").SetInt(300).SetString("anim"));
        Assert.True(Host.RunUntil(() => pet.GetComponent<PetHome>().playerbody.GetComponent<Animator>().lastState == "sit", 10));
        Assert.Equal("sit", shop.house.roomItems["1"].GetComponent<Animator>().lastState);
        other.Send(RawPlayer.Room(no, "c").SetString("hello"));
        Assert.True(Host.RunUntil(() => pet.GetComponentInChildren<chatBubble>() != null && pet.GetComponentInChildren<chatBubble>().txtfield.text == "hello", 10));

        // It leaves and comes back.
        other.Send(Message.Session(20).SetString("lr").SetShort(no));
        Assert.True(Host.RunUntil(() => pet == null && shop.players.Count == 1, 10));
        other.Send(Message.Session(100).SetString("es").SetString("furniture").SetInt(700));
        Assert.True(Host.RunUntil(() => shop.players.Count == 2, 10));

        // I leave for the street.
        var room = shop.cRoom;
        // Leaving tells the room at once with "rp" and this player's id, before the transition to
        // the street runs.
        new GameObject("leave").AddComponent<LeaveShopScript>().LeaveRoom();
        Assert.Equal(shop.myId, other.Next("rp").GetUInt());
        Transition();
        Assert.True(Host.RunUntil(() => ShopHandler.main != null && ShopHandler.main.cRoom != null && ShopHandler.main.cRoom.type == "street" && !NodeIOClient.rooms.ContainsKey(room.id), 10));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WordsGameShowsBalancesAlertsAndChatsInItsRoom()
    {
        Start();
        var other = new RawPlayer();
        // The other player joins the words room first, so the game's own join lands in a room
        // where the chat can be heard.
        other.Send(Message.Session(100).SetString("es").SetString("words").SetInt(0));
        other.Next("jedr");
        new GameObject("nav").AddComponent<gotoScene>().goTo("Street");
        Assert.True(Host.RunUntil(() => Play.Scene == "Street" && ServerManager.root.thing != null, 10));
        var building = GameObject.Find("words building").GetComponent<buildingButton>();
        building.OnPointerClick(new PointerEventData());
        building.popupsc.Enter();
        // Waiting until the coins text has been filled means the first balances have arrived.
        Assert.True(Host.RunUntil(() => WordsGameHandler.main != null && WordsGameHandler.main.coins.Text.text != "", 10));
        var game = WordsGameHandler.main;
        Assert.Equal("1,000", game.coins.Text.text);
        Assert.Equal("10", game.treats.Text.text);
        Assert.Equal("0", game.level.TextLVL.text);

        // A bed bought, a spin and a buy of 50 aquariums. The expected result is 700 coins, 8
        // treats, level 2, and the last buy refused with an alert about treats.
        Message.Session(100).SetString("buy").SetString("furniture").SetString("bed01").SetInt(1).Send();
        Message.Session(20).SetString("spinc").Send();
        Message.Session(100).SetString("buy").SetString("furniture").SetString("aquarium01").SetInt(50).Send();
        Assert.True(Host.RunUntil(() => Object.FindObjectOfType<alertScript>() != null, 10));
        Host.Run(2);
        Assert.Equal("700", game.coins.Text.text);
        Assert.Equal("8", game.treats.Text.text);
        Assert.Equal("2", game.level.Text.text);
        Assert.Equal("You don't have enough treats!", Object.FindObjectOfType<alertScript>().description.text);

        // Chat in the room the game joined on its start.
        Assert.True(Host.RunUntil(() => game.cRoom != null, 10));
        // The chat reaches the other connection as "c": a uint first, which is skipped, and then
        // the text.
        game.sendChatMsg("hi all");
        var chat = other.Next("c");
        chat.GetUInt();
        Assert.Equal("hi all", chat.GetString());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void JoiningAndLeavingARoomReachTheirHandlersAndTheScreen()
    {
        Start();
        var screen = new GameObject("screen").AddComponent<ScreenProbe>();
        // With the probe as the screen, ServerManager's room callbacks are noted in its seen list.
        ServerManager.root.thing = screen.gameObject;
        NodeRoom joined = null;
        // The joined room must also become ServerManager.root.cHouse, and the screen hears
        // "joined" with its type.
        NodeIOClient.server.JoinRoom(Play.User, "Home", r => joined = r);
        Assert.True(Host.RunUntil(() => joined != null, 10));
        Assert.Same(joined, ServerManager.root.cHouse);
        Assert.Contains("joined Home", screen.seen);

        bool left = false;
        // The handler is set before leave() is called, so the callback cannot be missed. After
        // leaving, the room is dropped from NodeIOClient.rooms.
        joined.leaveHandler = () => left = true;
        joined.leave();
        Assert.True(Host.RunUntil(() => left, 10));
        Assert.Contains("left Home", screen.seen);
        Assert.False(NodeIOClient.rooms.ContainsKey(joined.id));
    }

    [Fact]
    public void RoomMessagesReachTheScreenWhenTheRoomHasNoHandlerOfItsOwn()
    {
        Start();
        var screen = new GameObject("screen").AddComponent<ScreenProbe>();
        ServerManager.root.thing = screen.gameObject;
        // The empty callback sets no room handler, so the room's own "aps" message falls through
        // to the screen, noted as its type and first string.
        NodeIOClient.server.CreateJoinRoom(Play.User, "Home", r => { });
        Assert.True(Host.RunUntil(() => screen.seen.Contains("Home aps"), 10));
        var other = new RawPlayer();
        // Another connection joining the same Home room by "jr" gives this room an "ap" message,
        // which also reaches the screen.
        other.Send(Message.Session(100).SetString("jr").SetString("Home").SetString(Play.User));
        Assert.True(Host.RunUntil(() => screen.seen.Contains("Home ap"), 10));
    }

    [Fact]
    public void GameTabButtonsAreSelectedThroughTheirTabs()
    {
        // No login is needed, because only the tab objects are built here.
        Host.Reset();
        var tabs = new GameObject("tabs").AddComponent<tabsScriptGame>();
        // The default tab grows to a scale of 1.2 within a second; clicking the other tab shrinks
        // it back to 1 and grows the new tab's icon.
        var first = Tab(tabs, true);
        var second = Tab(tabs, false);
        Host.Run(1);
        Assert.Equal(1.2f, first.transform.localScale.x, 3);
        second.OnPointerClick(new PointerEventData());
        Host.Run(1);
        Assert.Equal(1f, first.transform.localScale.x, 3);
        Assert.Equal(1.2f, second.icon.transform.localScale.x, 3);
        Assert.Empty(Host.Errors);
    }

    // ---- the scenes' objects, as Unity's scenes and prefabs hold them ----

    /// <summary>Logs a new player in, then fills the street, shop and words game scenes when they load.</summary>
    static void Start()
    {
        Play.ToOpening();
        // The earlier hook is kept and called first, so its own filling of a scene still runs
        // before this file's objects are added.
        var fill = Host.SceneLoading;
        Host.SceneLoading = scene =>
        {
            fill(scene);
            if (scene == "Street") Street();
            else if (scene == "Shop") ShopScene();
            else if (scene == "WordsGame") WordsGame();
        };
        var prefabs = Content.Holder();
        Content.Put("basics/PlayerShop", Pet(prefabs, false));
        ItemPrefab(prefabs, "null", "", typeof(Animator));
        DisplayPrefabs(prefabs);
        TransitionPrefab(prefabs);
        ChatBubblePrefab(prefabs);
        // The enter popup is built as a content prefab, so OpenShop can create it; its bg, inner
        // and window children are wired by name.
        var enter = Popup(Content.Prefab("popups/EnterPopup", prefabs));
        var e = enter.AddComponent<EnterPopup>();
        e.bg = enter.transform.Find("bg").gameObject; e.inner = enter.transform.Find("inner").gameObject; e.shopwindow = enter.transform.Find("inner/window").gameObject;
        AlertPrefab(prefabs);
    }

    static void Street()
    {
        new GameObject("Canvas");
        var popup = Popup(new GameObject("popup"));
        var p = popup.AddComponent<popupScript>();
        p.bg = popup.transform.Find("bg").gameObject; p.inner = popup.transform.Find("inner").gameObject; p.shopwindow = popup.transform.Find("inner/window").gameObject;
        // The street's popup starts hidden, and buildingButton shows it on a click.
        popup.SetActive(false);
        var building = new GameObject("food building");
        building.AddComponent<SpriteRenderer>().sprite = new Sprite();
        var b = building.AddComponent<buildingButton>();
        b.Scene = "Shop"; b.shopName = "food"; b.popupsc = p;
        b = new GameObject("words building").AddComponent<buildingButton>();
        b.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite();
        b.Scene = "WordsGame"; b.shopName = "words"; b.popupsc = p;
        // The handler's object is made inactive first, so Player is assigned before Unity runs its
        // Awake and OnEnable on activation.
        var handler = Inactive("street");
        handler.AddComponent<StreetHandler>().Player = Pet(null, true);
        handler.SetActive(true);
    }

    static void WordsGame()
    {
        var canvas = new GameObject("Canvas");
        // As with the street, the player and the currency texts are set while the object is
        // inactive, before the handler starts.
        var go = Inactive("WordsGameHandler");
        var game = go.AddComponent<WordsGameHandler>();
        game.Player = Pet(null, true);
        Currencies(canvas, out game.level, out game.coins, out game.treats);
        go.SetActive(true);
    }

    static GameObject Popup(GameObject popup)
    {
        Child<Image>(popup, "bg");
        var inner = Node(popup, "inner");
        inner.AddComponent<CanvasGroup>();
        Child<Image>(inner, "window");
        return popup;
    }

    static tabButtonGame Tab(tabsScriptGame tabs, bool isDefault)
    {
        var go = Node(tabs.gameObject, "tab");
        // Inactive while set up, so isDefault and icon exist before the tab's Awake and OnEnable
        // run.
        go.SetActive(false);
        var tab = go.AddComponent<tabButtonGame>();
        tab.isDefault = isDefault;
        tab.icon = Node(go, "icon");
        go.SetActive(true);
        return tab;
    }

    static GameObject WithIcon(GameObject parent)
    {
        Child<SpriteRenderer>(parent, "icon").sprite = new Sprite();
        return parent;
    }

    static ShopHandler EnterShop(string name)
    {
        // currentShop is set before the load, and the wait covers both the handler and its joined
        // room.
        ServerManager.currentShop = name;
        new GameObject("nav").AddComponent<gotoScene>().goTo("Shop");
        Assert.True(Host.RunUntil(() => ShopHandler.main != null && ShopHandler.main.cRoom != null, 10));
        return ShopHandler.main;
    }

    /// <summary>The transition's animation reaches its end and calls back, as its animation event does.</summary>
    static void Transition()
    {
        // Waits up to 5 s for the transition object to appear.
        Assert.True(Host.RunUntil(() => Object.FindObjectOfType<transitionData>() != null, 5));
        Object.FindObjectOfType<transitionData>().doAction();
    }

    /// <summary>A screen that notes what ServerManager hands it.</summary>
    class ScreenProbe : MonoBehaviour, msgHandler<Message>
    {
        public List<string> seen = new List<string>();
        public void handleMessage(Message msg) { }
        public void handleJoinedRoom(NodeRoom room) { seen.Add("joined " + room.type); }
        public void handleLeftRoom(NodeRoom room) { seen.Add("left " + room.type); }
        public void handleRoomMessage(NodeRoom room, Message msg) { seen.Add(room.type + " " + msg.GetString()); }
    }
}
