using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Reflection;
using System.Threading;
using Server;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Friends, friend requests, search and visits (J14-J16) and chat in a shared room (J17).</summary>
[Collection("game")]
public class FriendsTests : IDisposable
{
    /// <summary>Asset names this test added to the game's index of the downloaded content.</summary>
    readonly List<string> addedAssets = new List<string>();

    public void Dispose() { foreach (var name in addedAssets) AssetBundleHandler.gameAssets.Remove(name); }

    [Fact]
    public void FriendsListShowsAFriendAndVisitsTheirHouse()
    {
        var me = new OtherPlayer();
        var friend = new OtherPlayer();
        friend.Send(Writer.Session("af").Str(me.Name));
        friend.Next("af");
        me.Send(Writer.Session("acf").Str(friend.Name));
        me.Next("acf");
        me.Dispose();
        friend.Dispose();
        LogInAs(me.Name);
        Home<MainMenuHandler>();

        var popup = OpenFriends();
        var slot = popup.FriendsList[0].transform.Find("FriendLoaded");
        Assert.True(Host.RunUntil(() => slot.Find("NameField").GetComponent<Text>().text != "", 10), Scenes.Screen());
        Assert.Equal(friend.Name, slot.Find("NameField").GetComponent<Text>().text);
        Assert.Equal("1/1", popup.PageField.text);
        Assert.True(popup.FriendsList[1].transform.Find("NoFriend").gameObject.activeSelf);

        popup.FriendsList[0].GetComponent<FriendSlotScript>().clickedVisit();
        Assert.True(Host.RunUntil(() => Object.FindObjectOfType<transitionData>() != null, 10));
        Assert.True(loadingMenu.main != null);
        Assert.Equal(friend.Name, (string)NodeIOClient.fdb["id"]);
        // The transition's animation event, at the end of its fade.
        Object.FindObjectOfType<transitionData>().doAction();
        Assert.True(Host.RunUntil(() => Play.Scene == "Visiting" && friendHouseHandler.main != null && friendHouseHandler.main.coins.Text.text != "", 10));
        var visit = friendHouseHandler.main;
        Assert.True(loadingMenu.main == null);
        Assert.Equal("1,000", visit.coins.Text.text);
        Assert.Equal(friend.Name, (string)visit.PlayerVisited.GetComponent<PetSetUp>().currDb["id"]);
        Assert.Single(visit.house.Rooms["1"]);
        Assert.Equal("plot01", (string)NodeIOClient.fdb["inv"][visit.house.Rooms["1"][0]]["n"]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FriendRequestsArePagedAndAccepted()
    {
        var me = new OtherPlayer();
        me.Dispose();
        var askers = Enumerable.Range(0, 5).Select(i =>
        {
            using (var o = new OtherPlayer())
            {
                o.Send(Writer.Session("af").Str(me.Name));
                o.Next("af");
                return o.Name;
            }
        }).ToList();
        LogInAs(me.Name);
        Home<MainMenuHandler>();
        var friends = OpenFriends();
        Assert.True(Host.RunUntil(() => friends.newIcon.activeSelf, 5));

        // Its tab shows the requests panel.
        var panel = friends.transform.Find("FriendRequests").GetComponent<FriendRequestsPopup>();
        panel.gameObject.SetActive(true);
        Func<int, string> row = i => panel.FriendsList[i].activeSelf ? panel.FriendsList[i].transform.Find("NameField").GetComponent<Text>().text : null;
        Assert.True(Host.RunUntil(() => row(3) == askers[3], 10), Scenes.Screen());
        Assert.Equal(askers[0], row(0));

        Click(panel.transform.Find("navigateright"));
        Assert.True(Host.RunUntil(() => row(0) == askers[4] && row(1) == null, 5), "second page: " + row(0));
        Click(panel.transform.Find("navigateleft"));
        Assert.True(Host.RunUntil(() => row(0) == askers[0], 5));

        // Accepting the first request; the next one then takes its row and is accepted too.
        Click(panel.FriendsList[0].transform.Find("AcceptBtn"));
        Assert.True(Host.RunUntil(() => row(0) == askers[1] && row(3) == askers[4], 5));
        Assert.Contains(Object.FindObjectsOfType<alertScript>(), a => a.description.text == "Accepted");
        Assert.True(Host.RunUntil(() => friends.FriendsList[0].transform.Find("FriendLoaded/NameField").GetComponent<Text>().text == askers[0], 5));
        Assert.True((bool)NodeIOClient.db["friends"][askers[0]]);
        Assert.True(NodeIOClient.db["invitesReceived"][askers[0]] == null);
        Click(panel.FriendsList[0].transform.Find("AcceptBtn"));
        Assert.True(Host.RunUntil(() => row(0) == askers[2], 5), "second accept: " + row(0));
        var saved = JSON.Parse(ServerFixture.server.DbJson(me.Name));
        Assert.True(saved["friends"][askers[0]] != null);
        Assert.True(saved["friends"][askers[1]] != null);
        Assert.Equal(3, saved["invitesReceived"].Count);

        panel.Close();
        Assert.True(Host.RunUntil(() => panel == null, 2), "the requests panel stays after Close");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SearchAPlayerAddThemAndVisit()
    {
        using (var other = new OtherPlayer())
        {
            Play.ToOpening();
            Prefabs();
            Home<MainMenuHandler>();
            var friends = OpenFriends();
            var menu = friends.GetComponentInChildren<openMiniMenuAddFrd>();
            menu.OpenMenu();
            Host.Run(0.8f);
            Assert.Equal(1f, menu.secondMenu.GetComponent<CanvasGroup>().alpha);
            menu.secondMenu.GetComponentInChildren<openAddFriend>().OnPointerClick(new PointerEventData());
            var search = SearchPopup.root;

            search.inpField.text = other.Name;
            search.onSearchClick();
            Assert.True(Host.RunUntil(() => search.searchBtn.interactable, 10));
            Assert.Equal(other.Name, search.nameField.text);
            Assert.Equal("Online", search.onlineField.text);
            Assert.Equal("1,000", search.CoinsField.text);
            Assert.True(search.PlayersStats.activeSelf);

            search.onAddClick();
            Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<alertScript>().Any(a => a.description.text == "Friend request sent !"), 10));
            Assert.Equal(Play.User, other.Next("ainv").GetString());
            Assert.True(JSON.Parse(ServerFixture.server.DbJson(Play.User))["invitesSent"][other.Name] != null);

            string found = null;
            NodeIOClient.RemoteCall("searchPlayer", other.Name).onString(s => found = s);
            Assert.True(Host.RunUntil(() => found != null, 10));
            Assert.Equal(other.Name, found);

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
        search.inpField.text = "nobody" + Play.User;
        search.onSearchClick();
        Assert.True(Host.RunUntil(() => search.theNothing.activeSelf, 10));
        search.enterClick();
        Assert.True(Host.RunUntil(() => loadingMenu.main != null, 2));
        Assert.True(Host.RunUntil(() => loadingMenu.main == null, 3), "the loading screen stays after a refused visit");

        // A player's data of 256 to 511 bytes, as the server sends it at log-in.
        string data = "{\"id\":\"" + Play.User + "\",\"coins\":5,\"treats\":0,\"xp\":0,\"outfit\":{},\"room\":{},\"inv\":{},\"friends\":{}}";
        data = data.Substring(0, data.Length - 1) + new string(' ', 300 - data.Length) + "}";
        var socket = (Action<byte[]>)typeof(HybridWebSocket.WebSocket).GetField("OnMessage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(NodeIOClient.Socket);
        Host.Post(() => socket(new Writer(Writer.SessionHeader).Str("ldb").LongStr(data).ToArray()));
        Host.Run(0.5f);
        Assert.Equal(5, (int)NodeIOClient.db["coins"]);
        Assert.Null(Object.FindObjectOfType<transitionData>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ChatInTheStreetShowsBubblesOverThePets()
    {
        using (var other = new OtherPlayer())
        {
            other.Send(Writer.Session("es").Str("street").Int(500));
            var jedr = other.Next("jedr");
            jedr.GetString();
            jedr.GetString();
            short room = jedr.GetShort();
            uint otherId = (uint)other.Next("aps").GetInt();
            Play.ToOpening();
            Prefabs();
            ServerManager.currentShop = "street";
            var shop = Home<ShopHandler>();
            Assert.True(Host.RunUntil(() => shop.players.ContainsKey(otherId), 10), string.Join("\n", Host.Errors));

            // Typed on the chat keyboard: the first key is upper case.
            new GameObject("ChatBtn").AddComponent<openChatPopup>().openChat();
            Host.Run(0.1f);
            var keyboard = KeyboardScript.main;
            foreach (var key in new[] { "H", "i" })
                Click(keyboard.GetComponentsInChildren<KeyScript>().First(k => k.GetComponentInChildren<Text>().text == key).transform);
            keyboard.GetComponentInChildren<sendMsgBtn>().sendMsg();
            Assert.Equal("Hi", ChatFrom(other, shop.myId));
            Assert.True(Host.RunUntil(() => Bubble(shop.Player) == "Hi" && KeyboardScript.main == null, 5), Bubble(shop.Player));

            // The other player's line, its long word broken every ten characters.
            other.Send(Writer.Room(room, "c").Str("Look abcdefghijklmnopqrstuvwxy"));
            Assert.True(Host.RunUntil(() => Bubble(shop.players[otherId]) != null && Bubble(shop.players[otherId]).EndsWith("y"), 5));
            Assert.Equal("Look abcdefghij-\nklmnopqrst-\nuvwxy", Bubble(shop.players[otherId]));

            // The chat field sends on Return.
            var field = new GameObject("ChatInput").AddComponent<InputField>();
            field.gameObject.AddComponent<ChatInputScript>();
            Host.Frame();
            field.text = "Bye";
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
        Host.SceneLoading = scene => { fill(scene); if (scene == "Visiting") Home<friendHouseHandler>(); };
        Play.LogIn(user, "secret");
        Assert.True(Host.RunUntil(() => Play.Scene == "Opening", 30), Scenes.Screen());
        Prefabs();
    }

    static FriendsPopup OpenFriends()
    {
        new GameObject("FriendsBtn").AddComponent<openPopup>().openFriends();
        var popup = Object.FindObjectOfType<FriendsPopup>();
        Assert.True(Host.RunUntil(() => FriendsPopup.main != null, 2), string.Join("\n", Host.Errors));
        return popup;
    }

    static void Click(Transform button) { button.GetComponent<Button>().OnPointerClick(new PointerEventData()); }

    static string Bubble(GameObject pet)
    {
        var bubble = pet.GetComponentInChildren<chatBubble>();
        return bubble == null ? null : bubble.txtfield.text;
    }

    /// <summary>A screen's handler with its fields set as the scene holds them (its Awake makes it ServerManager's screen).</summary>
    static T Home<T>() where T : MonoBehaviour
    {
        Roulette.opened = true; // the wheel's own automatic showing is J12's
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
        var holder = new GameObject("prefabs");
        holder.SetActive(false);
        Object.DontDestroyOnLoad(holder);
        Func<string, GameObject> put = name =>
        {
            var go = Go(Path.GetFileName(name), holder);
            go.AddComponent<CanvasGroup>();
            Put(name, go);
            return go;
        };
        foreach (var item in new[] { "apple/food", "gift01/toy", "appleseed/garden", "plot01/garden", "wallpaper01Display/wallpaper", "tile01Display/tile" })
        {
            var go = put("items/" + item.Split('/')[0]);
            var info = go.AddComponent<itemInfo>();
            info.generalType = "item";
            info.type = item.Split('/')[1];
            if (item.Contains("Display")) go.AddComponent<tileAndWallpaperSize>();
            go.AddComponent<SpriteRenderer>();
        }
        Fill(put("popups/Alert").AddComponent<alertScript>());
        Fill(put("loadingScene").AddComponent<loadingMenu>());
        Go("fade", put("transitionScene")).AddComponent<transitionData>();
        Fill(put("popups/SearchPopup").AddComponent<SearchPopup>());
        Put("basics/PlayerShop", Pet(holder, "PlayerShop", true).gameObject);
        var bubble = put("popups/cBubble");
        bubble.AddComponent<chatBubble>().txtfield = Add<Text>(bubble, "txt");
        Keyboard(put("popups/KeyboardChat"));
        Friends(put("popups/friends"));
    }

    /// <summary>Lists the asset in the content index (as a downloaded bundle naming it would) and puts it in.</summary>
    void Put(string name, GameObject prefab)
    {
        name = name.ToLower();
        if (!AssetBundleHandler.gameAssets.ContainsKey(name))
        {
            AssetBundleHandler.gameAssets[name] = new KeyValuePair<int, string>(AssetBundleHandler.gameAssets["null"].Key, "assets/game/" + name + ".prefab");
            addedAssets.Add(name);
        }
        AssetBundle.Put(AssetBundleHandler.gameAssets[name].Value, prefab);
    }

    static void Friends(GameObject root)
    {
        var popup = root.AddComponent<FriendsPopup>();
        popup.socialfriends = Go("SocialFriends", root);
        Add<Button>(popup.socialfriends, "navigateright");
        Add<Button>(popup.socialfriends, "navigateleft");
        popup.FriendsList = Enumerable.Range(0, 6).Select(i =>
        {
            var slot = Go("slot" + i, popup.socialfriends);
            slot.AddComponent<FriendSlotScript>();
            var loaded = Go("FriendLoaded", slot);
            Add<Text>(loaded, "NameField");
            Pet(loaded, "Bot", false);
            Go("NoFriend", slot);
            return slot;
        }).ToArray();
        popup.newIcon = Go("newIcon", root);
        popup.newIcon.SetActive(false);
        Fill(popup);

        var menu = Go("MiniMenu", root).AddComponent<openMiniMenuAddFrd>();
        menu.firstMenu = Go("first", menu.gameObject);
        menu.secondMenu = Go("second", menu.gameObject);
        menu.secondMenu.AddComponent<CanvasGroup>();
        menu.secondMenu.SetActive(false);
        Go("AddFriend", menu.secondMenu).AddComponent<openAddFriend>();

        var requests = Go("FriendRequests", root);
        requests.AddComponent<CanvasGroup>();
        var panel = requests.AddComponent<FriendRequestsPopup>();
        panel.fpop = popup;
        Add<Button>(requests, "navigateright");
        Add<Button>(requests, "navigateleft");
        panel.FriendsList = Enumerable.Range(0, 4).Select(i =>
        {
            var row = Go("request" + i, requests);
            row.AddComponent<FriendRequestSlot>();
            Add<Text>(row, "NameField");
            Pet(row, "Bot", false);
            Add<Button>(row, "AcceptBtn");
            return row;
        }).ToArray();
        Fill(panel);
        requests.SetActive(false);
    }

    /// <summary>The chat keyboard: 28 letter keys in a row, shift and number keys, the field and its send button.</summary>
    static void Keyboard(GameObject root)
    {
        var keyboard = root.AddComponent<KeyboardScript>();
        for (int i = 0; i < 28; i++)
        {
            var key = Add<Button>(root, "key" + i);
            key.transform.position = new Vector3(i, 0, 0);
            key.gameObject.AddComponent<KeyScript>();
            Add<Text>(key.gameObject, "Text");
        }
        Add<Button>(root, "ShiftBtn");
        Add<Button>(root, "numBtn");
        var field = Add<InputField>(root, "field");
        field.textComponent = Add<Text>(field.gameObject, "Text");
        keyboard.inp = field.gameObject.AddComponent<KeyboardInputScript>();
        Add<sendMsgBtn>(root, "send").inp = field.textComponent;
    }

    /// <summary>A pet with every part its PetSetUp fills; a walking one (PetHome) has a body with an Animator.</summary>
    static PetSetUp Pet(GameObject parent, string name, bool walks)
    {
        var go = Go(name, parent);
        var pet = go.AddComponent<PetSetUp>();
        foreach (var f in typeof(PetSetUp).GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (f.FieldType == typeof(GameObject) && f.Name != "playerCanvas") f.SetValue(pet, Go(f.Name, go));
        if (walks)
        {
            var home = go.AddComponent<PetHome>();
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
            if (f.GetValue(script) is Object set && set != null) continue;
            var t = f.FieldType;
            if (t == typeof(GameObject))
            {
                var go = f.Name == "Player" || f.Name == "PlayerVisited" ? Pet(script.gameObject, f.Name, true).gameObject : Go(f.Name, script.gameObject);
                go.AddComponent<CanvasGroup>();
                if (f.Name.StartsWith("roof")) go.AddComponent<BoxCollider2D>();
                f.SetValue(script, go);
            }
            else if (t == typeof(PetSetUp)) f.SetValue(script, Pet(script.gameObject, f.Name, false));
            else if (typeof(Transform).IsAssignableFrom(t)) f.SetValue(script, Go(f.Name, script.gameObject).transform);
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
            {
                var c = Go(f.Name, script.gameObject).AddComponent(t);
                if (t.Assembly == typeof(ServerManager).Assembly) Fill(c);
                f.SetValue(script, c);
            }
        }
        return script;
    }

    static GameObject Go(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static T Add<T>(GameObject parent, string name) where T : Component { return Go(name, parent).AddComponent<T>(); }

    static string ChatFrom(OtherPlayer other, uint id)
    {
        while (true)
        {
            var chat = other.Next("c");
            if ((uint)chat.GetInt() == id) return chat.GetString();
        }
    }

    /// <summary>A second player: a raw websocket client speaking the game's binary messages (src/Message.cs).</summary>
    sealed class OtherPlayer : IDisposable
    {
        public readonly string Name = Play.NewUser() + "o";
        readonly ClientWebSocket socket = new ClientWebSocket();

        /// <summary>Registers (password "secret", as Play does), connects and waits for its data.</summary>
        public OtherPlayer()
        {
            string host = Scenes.serverHost;
            string token = new HttpClient().GetStringAsync("http://" + host + ":6661/?cmd=login&type=su&username=" + Name + "&password=secret").Result;
            socket.ConnectAsync(new Uri("ws://" + host + ":6660"), CancellationToken.None).Wait();
            Send(new Writer(Writer.Handshake).Str(token).Str("NewComer"));
            Next("ldb");
        }

        public void Send(Writer message) { socket.SendAsync(message.ToArray(), WebSocketMessageType.Binary, true, CancellationToken.None).Wait(); }

        /// <summary>Skips messages until one of this type (session or room) arrives; reads on after its type.</summary>
        public Reader Next(string type)
        {
            var buffer = new byte[1 << 16];
            using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                while (true)
                {
                    var data = new MemoryStream();
                    WebSocketReceiveResult r;
                    do
                    {
                        r = socket.ReceiveAsync(buffer, timeout.Token).Result;
                        data.Write(buffer, 0, r.Count);
                    } while (!r.EndOfMessage);
                    var message = new Reader(data.ToArray());
                    if (message.GetByte() == Writer.RoomHeader) message.GetShort();
                    if (message.GetString() == type) return message;
                }
        }

        public void Dispose() { socket.Abort(); socket.Dispose(); }
    }
}
