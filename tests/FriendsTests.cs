/*
 * These tests drive the friends screens against the running server. RawPlayer clients act as the
 * other players: they send session messages and wait on each reply with Next. The game's screens
 * are built in code: LogInAs boots and logs in, Prefabs registers the prefabs the handlers
 * instantiate, and Home and Fill give each handler every object it reaches for. The tests then
 * click through the handlers' own methods and check the screen, NodeIOClient's data and the
 * server's saved JSON. Each test ends by requiring Host.Errors to be empty.
 */
using System;
using System.Linq;
using System.Reflection;
using Server;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Friends, friend requests, search and visits (J14-J16) and chat in a shared room (J17).</summary>
[Collection("game")]
public class FriendsTests
{
    [Fact]
    public void FriendsListShowsAFriendAndVisitsTheirHouse()
    {
        var me = new RawPlayer();
        var friend = new RawPlayer();
        friend.Send(Message.Session(100).SetString("af").SetString(me.Name));
        friend.Next("af");
        me.Send(Message.Session(100).SetString("acf").SetString(friend.Name));
        me.Next("acf");
        me.Dispose();
        friend.Dispose();
        LogInAs(me.Name);
        Home<MainMenuHandler>();

        var popup = OpenFriends();
        // Slot 0 is the first of the six slots that Friends builds; its name field starts empty
        // and fills only once the friend's data arrives, hence the wait.
        var slot = popup.FriendsList[0].transform.Find("FriendLoaded");
        Assert.True(Host.RunUntil(() => slot.Find("NameField").GetComponent<Text>().text != "", 10), Scenes.Screen());
        Assert.Equal(friend.Name, slot.Find("NameField").GetComponent<Text>().text);
        // One friend fits on one page, so the pager reads 1/1 and slot 1 shows its NoFriend
        // placeholder.
        Assert.Equal("1/1", popup.PageField.text);
        Assert.True(popup.FriendsList[1].transform.Find("NoFriend").gameObject.activeSelf);

        popup.FriendsList[0].GetComponent<FriendSlotScript>().clickedVisit();
        // clickedVisit fills NodeIOClient.fdb with the friend's data and puts up the loading menu
        // and a transition; the scene change itself waits for doAction below.
        Assert.True(Host.RunUntil(() => Object.FindObjectOfType<transitionData>() != null, 10));
        Assert.True(loadingMenu.main != null);
        Assert.Equal(friend.Name, (string)NodeIOClient.fdb["id"]);
        // The transition's animation event, at the end of its fade.
        Object.FindObjectOfType<transitionData>().doAction();
        // The friendHouseHandler for Visiting is built by the hook that LogInAs added to
        // Host.SceneLoading; waiting for the coins text as well ensures the friend's data has been
        // shown.
        Assert.True(Host.RunUntil(() => Play.Scene == "Visiting" && friendHouseHandler.main != null && friendHouseHandler.main.coins.Text.text != "", 10));
        var visit = friendHouseHandler.main;
        Assert.True(loadingMenu.main == null);
        Assert.Equal("1,000", visit.coins.Text.text);
        Assert.Equal(friend.Name, (string)visit.PlayerVisited.GetComponent<PetSetUp>().currDb["id"]);
        // Room "1" holds one item id, and looking it up in fdb's inv gives an entry named plot01.
        Assert.Single(visit.house.Rooms["1"]);
        Assert.Equal("plot01", (string)NodeIOClient.fdb["inv"][visit.house.Rooms["1"][0]]["n"]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FriendRequestsArePagedAndAccepted()
    {
        // Only the player's name is needed here, so the socket is closed at once and the game can
        // log in under that name.
        var me = new RawPlayer();
        me.Dispose();
        // Five other players each send a request to me and wait for its reply before closing;
        // their names are kept in sending order, which the asserts below take as the order of the
        // panel's rows.
        var askers = Enumerable.Range(0, 5).Select(i =>
        {
            using (var o = new RawPlayer())
            {
                o.Send(Message.Session(100).SetString("af").SetString(me.Name));
                o.Next("af");
                return o.Name;
            }
        }).ToList();
        LogInAs(me.Name);
        Home<MainMenuHandler>();
        var friends = OpenFriends();
        // newIcon turns on once the popup learns of waiting requests.
        Assert.True(Host.RunUntil(() => friends.newIcon.activeSelf, 5));

        // Its tab shows the requests panel.
        var panel = friends.transform.Find("FriendRequests").GetComponent<FriendRequestsPopup>();
        panel.gameObject.SetActive(true);
        // row(i) gives the name on request row i, or null for a hidden row, so a short page shows
        // up as nulls at its end.
        Func<int, string> row = i => panel.FriendsList[i].activeSelf ? panel.FriendsList[i].transform.Find("NameField").GetComponent<Text>().text : null;
        // The panel has four rows, so the first page holds askers 0 to 3.
        Assert.True(Host.RunUntil(() => row(3) == askers[3], 10), Scenes.Screen());
        Assert.Equal(askers[0], row(0));

        // Five requests on four rows make two pages; the second shows only askers[4] and hides row
        // 1.
        Click(panel.transform.Find("navigateright"));
        Assert.True(Host.RunUntil(() => row(0) == askers[4] && row(1) == null, 5), "second page: " + row(0));
        Click(panel.transform.Find("navigateleft"));
        Assert.True(Host.RunUntil(() => row(0) == askers[0], 5));

        // Accepting the first request; the next one then takes its row and is accepted too.
        Click(panel.FriendsList[0].transform.Find("AcceptBtn"));
        // After askers[0] is accepted, the remaining four move up: rows 0 to 3 now show askers 1
        // to 4.
        Assert.True(Host.RunUntil(() => row(0) == askers[1] && row(3) == askers[4], 5));
        Assert.Contains(Object.FindObjectsOfType<alertScript>(), a => a.description.text == "Accepted");
        Assert.True(Host.RunUntil(() => friends.FriendsList[0].transform.Find("FriendLoaded/NameField").GetComponent<Text>().text == askers[0], 5));
        // The game's local db marks the accepted player true under friends and drops that invite.
        Assert.True((bool)NodeIOClient.db["friends"][askers[0]]);
        Assert.True(NodeIOClient.db["invitesReceived"][askers[0]] == null);
        Click(panel.FriendsList[0].transform.Find("AcceptBtn"));
        Assert.True(Host.RunUntil(() => row(0) == askers[2], 5), "second accept: " + row(0));
        // DbJson gives the server's copy of my data: two accepted friends and three of the five
        // invites still pending.
        var saved = JSON.Parse(ServerFixture.server.DbJson(me.Name));
        Assert.True(saved["friends"][askers[0]] != null);
        Assert.True(saved["friends"][askers[1]] != null);
        Assert.Equal(3, saved["invitesReceived"].Count);

        panel.Close();
        // Unity's null check turns true only once the object is destroyed, so the wait shows that
        // Close removes the panel's GameObject.
        Assert.True(Host.RunUntil(() => panel == null, 2), "the requests panel stays after Close");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SearchAPlayerAddThemAndVisit()
    {
        using (var other = new RawPlayer())
        {
            Play.ToOpening();
            Prefabs();
            Home<MainMenuHandler>();
            var friends = OpenFriends();
            var menu = friends.GetComponentInChildren<openMiniMenuAddFrd>();
            menu.OpenMenu();
            // Running 0.8 lets the second menu fade in fully before its alpha is checked.
            Host.Run(0.8f);
            Assert.Equal(1f, menu.secondMenu.GetComponent<CanvasGroup>().alpha);
            menu.secondMenu.GetComponentInChildren<openAddFriend>().OnPointerClick(new PointerEventData());
            var search = SearchPopup.root;

            search.inpField.text = other.Name;
            search.onSearchClick();
            // The search button is interactable again once the result is in, so the wait marks the
            // end of the search.
            Assert.True(Host.RunUntil(() => search.searchBtn.interactable, 10));
            Assert.Equal(other.Name, search.nameField.text);
            Assert.Equal("Online", search.onlineField.text);
            Assert.Equal("1,000", search.CoinsField.text);
            Assert.True(search.PlayersStats.activeSelf);

            search.onAddClick();
            Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<alertScript>().Any(a => a.description.text == "Friend request sent !"), 10));
            // The other player's socket receives the request as "ainv" carrying my name, and the
            // server records it under my invitesSent.
            Assert.Equal(Play.User, other.Next("ainv").GetString());
            Assert.True(Play.ServerDb()["invitesSent"][other.Name] != null);

            string found = null;
            // A direct "searchPlayer" remote call answers through onString with the name that was
            // found.
            NodeIOClient.RemoteCall("searchPlayer", other.Name).onString(s => found = s);
            Assert.True(Host.RunUntil(() => found != null, 10));
            Assert.Equal(other.Name, found);

            // enterClick starts a visit to the searched player; fdb holds their id by the time the
            // transition appears.
            search.enterClick();
            Assert.True(Host.RunUntil(() => Object.FindObjectOfType<transitionData>() != null, 10));
            Assert.Equal(other.Name, (string)NodeIOClient.fdb["id"]);
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void OnlyVrIsReadAsAVisitAndARefusedOneTakesTheLoadingScreenDown()
    {
        Play.ToOpening();
        Prefabs();
        Home<MainMenuHandler>();
        new GameObject("AddFriend").AddComponent<openAddFriend>().OnPointerClick(new PointerEventData());
        var search = SearchPopup.root;
        // No player has this name, so the search shows theNothing; entering it must still put the
        // loading menu up and then take it down within 3.
        search.inpField.text = "nobody" + Play.User;
        search.onSearchClick();
        Assert.True(Host.RunUntil(() => search.theNothing.activeSelf, 10));
        search.enterClick();
        Assert.True(Host.RunUntil(() => loadingMenu.main != null, 2));
        Assert.True(Host.RunUntil(() => loadingMenu.main == null, 3), "the loading screen stays after a refused visit");

        // A player's data of 256 to 511 bytes, as the server sends it at log-in.
        string data = "{\"id\":\"" + Play.User + "\",\"coins\":5,\"treats\":0,\"xp\":0,\"outfit\":{},\"room\":{},\"inv\":{},\"friends\":{}}";
        // Cutting the brace and adding 300 minus Length spaces, then the brace again, always gives
        // exactly 300 characters whatever the name's length; for example 120 characters become 119
        // + 180 + 1.
        data = data.Substring(0, data.Length - 1) + new string(' ', 300 - data.Length) + "}";
        // Reflection reads the socket's private OnMessage delegate so a message can be handed to
        // the game as if the server had sent it.
        var socket = (Action<byte[]>)typeof(HybridWebSocket.WebSocket).GetField("OnMessage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(NodeIOClient.Socket);
        // Writer builds an "ldb" session message carrying the data as a long string (int length,
        // then UTF-8).
        Host.Post(() => socket(new Writer(Writer.SessionHeader).Str("ldb").LongStr(data).ToArray()));
        Host.Run(0.5f);
        // Coins of 5 show this 300-character "ldb" was read as the player's data, and the absence
        // of a transition shows that it did not start a visit.
        Assert.Equal(5, (int)NodeIOClient.db["coins"]);
        Assert.Null(Object.FindObjectOfType<transitionData>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ChatInTheStreetShowsBubblesOverThePets()
    {
        using (var other = new RawPlayer())
        {
            // The other player joins the street room and reads its "jedr" reply: two strings, then
            // the room number that its later chat is sent to; the "aps" reply gives its own id.
            other.Send(Message.Session(100).SetString("es").SetString("street").SetInt(500));
            var jedr = other.Next("jedr");
            jedr.GetString();
            jedr.GetString();
            short room = jedr.GetShort();
            uint otherId = (uint)other.Next("aps").GetInt();
            Play.ToOpening();
            Prefabs();
            // currentShop is set before Home builds the ShopHandler, so the game joins the same
            // street room.
            ServerManager.currentShop = "street";
            var shop = Home<ShopHandler>();
            // The wait ends when the other player appears in shop.players under its id.
            Assert.True(Host.RunUntil(() => shop.players.ContainsKey(otherId), 10), string.Join("\n", Host.Errors));

            // Typed on the chat keyboard: the first key is upper case.
            new GameObject("ChatBtn").AddComponent<openChatPopup>().openChat();
            Host.Run(0.1f);
            var keyboard = KeyboardScript.main;
            Assert.Equal("QWERTYUIOPASDFGHJKLZXCVBNM,.", string.Concat(keyboard.GetComponentsInChildren<KeyScript>()
                .OrderBy(k => k.transform.position.x).Select(k => k.GetComponentInChildren<Text>().text)));
            // After H the key labels have turned lower case, so the second key is found by the
            // label "i" and the line sent is "Hi".
            foreach (var key in new[] { "H", "i" })
                Click(keyboard.GetComponentsInChildren<KeyScript>().First(k => k.GetComponentInChildren<Text>().text == key).transform);
            keyboard.GetComponentInChildren<sendMsgBtn>().sendMsg();
            // ChatFrom skips chat lines from other ids until one from my own id arrives.
            Assert.Equal("Hi", ChatFrom(other, shop.myId));
            // My own bubble shows the line, and the keyboard closes after sending.
            Assert.True(Host.RunUntil(() => Bubble(shop.Player) == "Hi" && KeyboardScript.main == null, 5), Bubble(shop.Player));

            // The other player's line, its long word broken every ten characters.
            other.Send(RawPlayer.Room(room, "c").SetString("Look abcdefghijklmnopqrstuvwxy"));
            Assert.True(Host.RunUntil(() => Bubble(shop.players[otherId]) != null && Bubble(shop.players[otherId]).EndsWith("y"), 5));
            // The 25-letter word splits into ten, ten and five letters, with a hyphen and a
            // newline after each full ten: abcdefghij-, klmnopqrst- and uvwxy.
            Assert.Equal("Look abcdefghij-\nklmnopqrst-\nuvwxy", Bubble(shop.players[otherId]));

            // The chat field sends on Return.
            var field = new GameObject("ChatInput").AddComponent<InputField>();
            field.gameObject.AddComponent<ChatInputScript>();
            Host.Frame();
            field.text = "Bye";
            // The field is focused and Return is held for exactly one frame through
            // Input.keysDown, so ChatInputScript sees a single press and sends once.
            field.isFocused = true;
            Host.Frame();
            Input.keysDown.Add(KeyCode.Return);
            Host.Frame();
            Input.keysDown.Remove(KeyCode.Return);
            Assert.Equal("Bye", ChatFrom(other, shop.myId));
            Assert.Empty(Host.Errors);
        }
    }

    // ---- the game's side ----

    void LogInAs(string user)
    {
        Play.User = user;
        Play.Boot();
        var fill = Host.SceneLoading;
        // The earlier SceneLoading hook is kept and called first, so whenever Visiting loads, a
        // friendHouseHandler is built in it as well.
        Host.SceneLoading = scene => { fill(scene); if (scene == "Visiting") Home<friendHouseHandler>(); };
        Play.LogIn(user, "secret");
        Assert.True(Host.RunUntil(() => Play.Scene == "Opening", 30), Scenes.Screen());
        Prefabs();
    }

    static FriendsPopup OpenFriends()
    {
        new GameObject("FriendsBtn").AddComponent<openPopup>().openFriends();
        var popup = Object.FindObjectOfType<FriendsPopup>();
        // The popup is found right after openFriends; the wait for FriendsPopup.main shows that
        // the popup's own set-up has run.
        Assert.True(Host.RunUntil(() => FriendsPopup.main != null, 2), string.Join("\n", Host.Errors));
        return popup;
    }

    static void Click(Transform button) { button.GetComponent<Button>().OnPointerClick(new PointerEventData()); }

    static string Bubble(GameObject pet)
    {
        var bubble = pet.GetComponentInChildren<chatBubble>();
        // The result is null while the pet has no bubble, which the chat waits above test for.
        return bubble == null ? null : bubble.txtfield.text;
    }

    /// <summary>A screen's handler with its fields set as the scene holds them (its Awake makes it ServerManager's screen).</summary>
    static T Home<T>() where T : MonoBehaviour
    {
        // The Canvas, the camera and the ItemsSorter are made first; the handler's GameObject
        // stays inactive while Fill sets its fields, so Unity's Awake runs at SetActive(true) with
        // every field in place.
        new GameObject("Canvas");
        new GameObject("Main Camera").AddComponent<Camera>();
        new GameObject("ItemsSorter").AddComponent<ItemsSorter>();
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var handler = Fill(go.AddComponent<T>());
        go.SetActive(true);
        return handler;
    }

    /// <summary>Puts the prefabs these jobs instantiate, built as their scripts use them.</summary>
    void Prefabs()
    {
        var holder = Content.Holder();
        Func<string, GameObject> put = name =>
        {
            var go = Content.Prefab(name, holder);
            go.AddComponent<CanvasGroup>();
            return go;
        };
        // Each entry is prefab/type: "plot01/garden" gives items/plot01 with itemInfo.type garden,
        // and the two Display entries also get tileAndWallpaperSize.
        foreach (var item in new[] { "apple/food", "gift01/toy", "appleseed/garden", "plot01/garden", "wallpaper01Display/wallpaper", "tile01Display/tile" })
        {
            var go = put("items/" + item.Split('/')[0]);
            var info = go.AddComponent<itemInfo>();
            info.generalType = "item";
            info.type = item.Split('/')[1];
            if (item.Contains("Display")) go.AddComponent<tileAndWallpaperSize>();
            go.AddComponent<SpriteRenderer>();
        }
        AlertPrefab(holder);
        Fill(put("loadingScene").AddComponent<loadingMenu>());
        TransitionPrefab(holder);
        Fill(put("popups/SearchPopup").AddComponent<SearchPopup>());
        // PlayerShop is built as a walking pet, with PetHome and an Animator on its body.
        Content.Put("basics/PlayerShop", Pet(holder, "PlayerShop", true).gameObject);
        ChatBubblePrefab(holder);
        Keyboard(put("popups/KeyboardChat"));
        Friends(put("popups/friends"));
    }

    static void Friends(GameObject root)
    {
        var popup = root.AddComponent<FriendsPopup>();
        popup.socialfriends = Node(root, "SocialFriends");
        Child<Button>(popup.socialfriends, "navigateright");
        Child<Button>(popup.socialfriends, "navigateleft");
        // The friends page has six slots; each gets a loaded part with a name field and a pet, and
        // a NoFriend placeholder.
        popup.FriendsList = Enumerable.Range(0, 6).Select(i =>
        {
            var slot = Node(popup.socialfriends, "slot" + i);
            slot.AddComponent<FriendSlotScript>();
            var loaded = Node(slot, "FriendLoaded");
            Child<Text>(loaded, "NameField");
            Pet(loaded, "Bot", false);
            Node(slot, "NoFriend");
            return slot;
        }).ToArray();
        popup.newIcon = Node(root, "newIcon");
        popup.newIcon.SetActive(false);
        Fill(popup);

        var menu = Child<openMiniMenuAddFrd>(root, "MiniMenu");
        menu.firstMenu = Node(menu.gameObject, "first");
        menu.secondMenu = Node(menu.gameObject, "second");
        menu.secondMenu.AddComponent<CanvasGroup>();
        menu.secondMenu.SetActive(false);
        Child<openAddFriend>(menu.secondMenu, "AddFriend");

        var requests = Node(root, "FriendRequests");
        requests.AddComponent<CanvasGroup>();
        var panel = requests.AddComponent<FriendRequestsPopup>();
        panel.fpop = popup;
        Child<Button>(requests, "navigateright");
        Child<Button>(requests, "navigateleft");
        // The requests panel has four rows, matching the paging in
        // FriendRequestsArePagedAndAccepted.
        panel.FriendsList = Enumerable.Range(0, 4).Select(i =>
        {
            var row = Node(requests, "request" + i);
            row.AddComponent<FriendRequestSlot>();
            Child<Text>(row, "NameField");
            Pet(row, "Bot", false);
            Child<Button>(row, "AcceptBtn");
            return row;
        }).ToArray();
        Fill(panel);
        // The panel starts hidden, as the friends tab has not been chosen yet.
        requests.SetActive(false);
    }

    /// <summary>The chat keyboard: 28 letter keys in a row (the rightmost listed first), shift and number keys, the field and its send button.</summary>
    static void Keyboard(GameObject root)
    {
        var keyboard = root.AddComponent<KeyboardScript>();
        for (int i = 0; i < 28; i++)
        {
            var key = Child<Button>(root, "key" + i);
            // (i + 27) % 28 puts key 0 at x 27 and each other key i at i - 1, so sorting by x
            // gives keys 1 to 27 and then key 0.
            key.transform.position = new Vector3((i + 27) % 28, 0, 0);
            key.gameObject.AddComponent<KeyScript>();
            Child<Text>(key.gameObject, "Text");
        }
        Child<Button>(root, "ShiftBtn");
        Child<Button>(root, "numBtn");
        var field = Child<InputField>(root, "field");
        field.textComponent = Child<Text>(field.gameObject, "Text");
        keyboard.inp = field.gameObject.AddComponent<KeyboardInputScript>();
        Child<sendMsgBtn>(root, "send").inp = field.textComponent;
    }

    /// <summary>A pet with every part its PetSetUp fills; a walking one (PetHome) has a body with an Animator.</summary>
    static PetSetUp Pet(GameObject parent, string name, bool walks)
    {
        var go = Node(parent, name);
        var pet = go.AddComponent<PetSetUp>();
        foreach (var f in typeof(PetSetUp).GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (f.FieldType == typeof(GameObject) && f.Name != "playerCanvas") f.SetValue(pet, Node(go, f.Name));
        if (walks)
        {
            var home = go.AddComponent<PetHome>();
            // PlayerBody was filled by the loop above, so PetHome and the Animator share that same
            // body object.
            home.playerbody = pet.PlayerBody;
            home.playerbody.AddComponent<Animator>();
        }
        return pet;
    }

    /// <summary>Sets each public object field still empty to a child holding what the field's type is; game scripts are filled in turn.</summary>
    static T Fill<T>(T script) where T : Component
    {
        foreach (var f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // A field already holding a live object is kept, so references set before Fill
            // survive; the pattern match checks the type, then Unity's != treats a destroyed
            // object as empty.
            if (f.GetValue(script) is Object set && set != null) continue;
            var t = f.FieldType;
            if (t == typeof(GameObject))
            {
                // Player and PlayerVisited get walking pets, and every other GameObject field gets
                // a plain child.
                var go = f.Name == "Player" || f.Name == "PlayerVisited" ? Pet(script.gameObject, f.Name, true).gameObject : Node(script.gameObject, f.Name);
                go.AddComponent<CanvasGroup>();
                if (f.Name.StartsWith("roof")) go.AddComponent<BoxCollider2D>();
                f.SetValue(script, go);
            }
            else if (t == typeof(PetSetUp)) f.SetValue(script, Pet(script.gameObject, f.Name, false));
            else if (typeof(Transform).IsAssignableFrom(t)) f.SetValue(script, Node(script.gameObject, f.Name).transform);
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
            {
                var c = Node(script.gameObject, f.Name).AddComponent(t);
                // Components from the game's own assembly are filled in turn, so their own
                // references exist as well.
                if (t.Assembly == typeof(ServerManager).Assembly) Fill(c);
                f.SetValue(script, c);
            }
        }
        return script;
    }

    static string ChatFrom(RawPlayer other, uint id)
    {
        while (true)
        {
            // Next waits for each "c" message; a line from another id is passed over and the loop
            // goes on to the next one.
            var chat = other.Next("c");
            if ((uint)chat.GetInt() == id) return chat.GetString();
        }
    }
}
