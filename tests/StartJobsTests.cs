/*
 * Tests the start-up jobs and smaller screens: registering, Facebook log-in, ping and a dropped
 * connection, server alerts, a log-in that cannot reach the server, several popups, the room
 * layout export, and the bundle cache. Each test brings the game up through Play, then calls
 * components directly and waits on Host.RunUntil. Most tests end by asserting that Host.Errors is
 * empty. The shared server from ServerFixture is read for stored records and is also changed: one
 * test drops a user, and another sets the bundle list and resets it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

/// <summary>The start's jobs (register, Facebook, connection), alerts, the small popups, the room export and the content cache.</summary>
[Collection("game")]
public class StartJobsTests
{
    /// <summary>
    /// The fixture's server, shared by every test in the "game" collection.
    /// </summary>
    static Server.GameServer server { get { return ServerFixture.server; } }

    // ---- J3 register ----

    [Fact]
    public void RegisterOpensPrivacyThenAcceptCreatesTheAccountAndLogsIn()
    {
        // This name is registered first so that the next register attempt finds it taken.
        var taken = Play.NewUser();
        Play.Register(taken, "other");
        var login = Play.Boot();
        // The privacy prefab must exist before clickedRegister opens it.
        PrivacyPrefab();

        // A taken name: the server's answer is shown and the form can be used again.
        Scenes.Type("username", taken);
        Scenes.Type("password", "secret");
        login.clickedRegister();
        // Register shows the privacy popup under the canvas; accepting it sends the request.
        var privacy = GameObject.Find("/Canvas").GetComponentInChildren<privacyFunctions>();
        privacy.Accept();
        // Waits for the "Loading..." state to be replaced by the server's answer.
        Assert.True(Host.RunUntil(() => login.state.text != "Loading...", 30));
        Assert.Equal("Username already taken", login.state.text);
        Assert.True(login.registerbtn.interactable && login.loginbtn.interactable);
        // The privacy popup then closes itself.
        Assert.True(Host.RunUntil(() => privacy == null, 5));

        var user = Play.NewUser();
        Scenes.Type("username", user);
        login.clickedRegister();
        GameObject.Find("/Canvas").GetComponentInChildren<privacyFunctions>().Accept();
        // A new name reaches the Opening scene, the server stores a record for it, and the name is
        // saved under "user".
        Assert.True(Host.RunUntil(() => Play.Scene == "Opening", 30), Scenes.Screen());
        Assert.NotNull(server.DbJson(user));
        Assert.Equal(user, PlayerPrefs.GetString("user"));
        Assert.Empty(Host.Errors);
    }

    // ---- J4 Facebook ----

    [Fact]
    public void FacebookLogInShowsTheSignInRefusalAndOnlyASignedInPlayerReachesTheServer()
    {
        var login = Play.Boot();
        // With no signed-in Facebook session, the refusal is shown and the log-in button stays
        // usable.
        login.connectToFB();
        Assert.True(Host.RunUntil(() => !string.IsNullOrEmpty(login.state.text), 5));
        Assert.Equal("Facebook sign-in is not available here", login.state.text);
        Assert.True(login.loginbtn.interactable);

        // Signed in: the token goes to the server (type=fb), whose check refuses it.
        FB.SetLoggedInForTest("token-from-test");
        login.connectToFB();
        // The state first reads "Loading FB..." and then changes to the server's answer.
        Assert.True(Host.RunUntil(() => login.state.text == "Loading FB...", 5));
        Assert.True(Host.RunUntil(() => login.state.text != "Loading FB...", 30));
        Assert.Equal("Wrong username/password", login.state.text);
        Assert.True(login.loginbtn.interactable && login.registerbtn.interactable);
        // A refused token leaves the game on Intro.
        Assert.Equal("Intro", Play.Scene);
        Assert.Empty(Host.Errors);
    }

    // ---- J5 ping and a closed socket ----

    [Fact]
    public void ConnectionPingsAndAClosedSocketGoesBackToIntro()
    {
        Play.ToOpening();
        var hurdle = Inactive("HurdleHandler");
        hurdle.AddComponent<HurdleHandler>().Player = Pet(hurdle, true);
        hurdle.SetActive(true);
        var manager = ServerManager.root;
        // The ping label ends in "ms", for example "42ms"; the number before it must parse and be
        // at least 0.
        Assert.True(Host.RunUntil(() => manager.pingField.text.EndsWith("ms"), 20), Scenes.Screen());
        Assert.True(int.Parse(manager.pingField.text.Replace("ms", "")) >= 0);

        // After the server drops the socket, the game returns to Intro, the old manager is
        // destroyed (Unity's == null) and a new ServerManager.root exists.
        server.Drop(Play.User);
        Assert.True(Host.RunUntil(() => Play.Scene == "Intro" && LoginManager.main != null, 20), Scenes.Screen());
        Assert.True(manager == null);
        Assert.NotNull(ServerManager.root);

        // The log-in screen works again from there.
        Play.LogIn(Play.User, "secret");
        Assert.True(Host.RunUntil(() => Play.Scene == "Opening", 30), Scenes.Screen());
        Assert.Empty(Host.Errors);
    }

    // ---- J26 alerts ----

    [Fact]
    public void AServerAlertOpensTheAlertPopupWithItsText()
    {
        Play.ToOpening();
        // The alert must be placed under this object, as the parent-name check below requires.
        new GameObject("Canvas");
        AlertPrefab(null);
        var words = Inactive("WordsGameHandler");
        var handler = words.AddComponent<WordsGameHandler>();
        Currencies(words, out handler.level, out handler.coins, out handler.treats);
        handler.Player = Pet(words, true);
        words.SetActive(true);
        Host.Frame();

        // Four beds cost more than the 1000 coins a new player has: the server refuses with `a`.
        var bed = new GameObject("bed").AddComponent<itemBuy>();
        // 4 × 300 = 1,200, more than the 1000 coins held.
        bed.shop = "furniture"; bed.itemToBuy = "bed01"; bed.price = 300;
        var popup = Inactive("BuyUi");
        popup.AddComponent<CanvasGroup>();
        var buy = popup.AddComponent<buyPopup>();
        buy.inner = Child<CanvasGroup>(popup, "inner").gameObject;
        buy.amount = 4;
        // The popup's Buy passes through to the bed's Buy with the amount of 4.
        buy.callback = bed.Buy;
        popup.SetActive(true);
        buy.Buy();

        Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<alertScript>() != null, 20));
        var alert = UnityEngine.Object.FindObjectOfType<alertScript>();
        Assert.Equal("You don't have enough coins!", alert.description.text);
        // The alert's item field is expected to be "pirateparrot".
        Assert.Equal("pirateparrot", alert.item);
        Assert.Equal("Canvas", alert.transform.parent.name);
        Host.Run(1);
        // After a second the alert's fade-in has finished, with alpha at 1.
        Assert.Equal(1f, alert.inner.GetComponent<CanvasGroup>().alpha, 3);
        // The refused purchase leaves the coins at 1000 and adds no bed01 to the record.
        Assert.Equal(1000, (int)Play.ServerDb()["coins"]);
        Assert.DoesNotContain("bed01", server.DbJson(Play.User));
        alert.Close();
        Host.Frame();
        Assert.True(alert == null);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LogInWithTheServerUnreachableSaysLoginFailedWithAlerts()
    {
        var login = Play.Boot();
        AlertPrefab(null);
        // The server host is changed before log-in, and the request is expected to fail with a
        // network error.
        ServerManager.server = "[::1]";
        Play.LogIn("nobody", "secret");
        Assert.True(Host.RunUntil(() => login.state.text != "Loading...", 30));
        Assert.Equal("Login failed", login.state.text);
        var texts = GameObject.Find("/Canvas").GetComponentsInChildren<alertScript>().Select(a => a.description.text).ToList();
        // Two alerts are shown: the first reads "isNetworkError", and the second must have some
        // text.
        Assert.Equal(2, texts.Count);
        Assert.Equal("isNetworkError", texts[0]);
        Assert.False(string.IsNullOrEmpty(texts[1]));
        Assert.True(login.loginbtn.interactable && login.registerbtn.interactable);
        Assert.Empty(Host.Errors);
    }

    // ---- J27 popups ----

    [Fact]
    public void PetInfoCreditsSettingsAndDevTogglePopupsOpenAndClose()
    {
        Play.Boot();
        var canvas = GameObject.Find("/Canvas");

        var dev = GameObject.Find("DevToggle");
        // With the toggle off the main server is chosen; with it on, the local one.
        dev.GetComponent<Toggle>().isOn = false;
        dev.GetComponent<DevToggleScript>().checkToggle();
        Assert.Equal(ServerManager.mainServer, ServerManager.server);
        dev.GetComponent<Toggle>().isOn = true;
        dev.GetComponent<DevToggleScript>().checkToggle();
        Assert.Equal(ServerManager.localServer, ServerManager.server);

        var credits = Content.Prefab("popups/credits");
        credits.AddComponent<CanvasGroup>();
        credits.AddComponent<ClosePopup>();
        canvas.AddComponent<openPopup>().OpenCredits();
        var shown = canvas.GetComponentInChildren<ClosePopup>();
        Host.Run(0.6f);
        Assert.Equal(1f, shown.GetComponent<CanvasGroup>().alpha, 3);
        // After 0.6 the credits popup has faded fully in and sits at y = −5.
        Assert.Equal(-5f, shown.GetComponent<RectTransform>().anchoredPosition.y, 3);
        shown.Close();
        Host.Run(0.6f);
        Assert.True(shown == null);

        var info = new GameObject("petInfo").AddComponent<petInfoPopup>();
        info.malebtn = Child<Button>(info.gameObject, "male").gameObject;
        info.femalebtn = Child<Button>(info.gameObject, "female").gameObject;
        info.malebtn.GetComponent<Button>().interactable = false;
        // setFemale sets gender 0 and disables the female button while enabling male; setMale sets
        // 1 and disables male.
        info.setFemale();
        Assert.Equal(0, info.currentGender);
        Assert.True(info.malebtn.GetComponent<Button>().interactable);
        Assert.False(info.femalebtn.GetComponent<Button>().interactable);
        info.setMale();
        Assert.Equal(1, info.currentGender);
        Assert.False(info.malebtn.GetComponent<Button>().interactable);

        var settings = new GameObject("settings").AddComponent<settingsBtn>();
        settings.inner = Child<Image>(settings.gameObject, "panel").gameObject;
        settings.inner.SetActive(false);
        // Each click on the settings button flips whether the inner panel is shown.
        settings.OnPointerClick(new PointerEventData());
        Assert.True(settings.inner.activeSelf);
        settings.OnPointerClick(new PointerEventData());
        Assert.False(settings.inner.activeSelf);

        // popupAnimationScript, opened as selectRoomButton opens it, then hidden.
        var rooms = Inactive("roomsPopup");
        var anim = rooms.AddComponent<popupAnimationScript>();
        anim.bg = Child<Image>(rooms, "bg").gameObject;
        anim.inner = Child<CanvasGroup>(rooms, "inner").gameObject;
        var button = new GameObject("rooms").AddComponent<selectRoomButton>();
        button.thing = anim;
        button.OnPointerClick(new PointerEventData());
        Host.Run(0.8f);
        Assert.True(rooms.activeSelf);
        // Once shown, the backdrop is at half alpha and catches raycasts, and the inner group is
        // fully visible.
        Assert.Equal(0.5f, anim.bg.GetComponent<Image>().color.a, 3);
        Assert.Equal(1f, anim.inner.GetComponent<CanvasGroup>().alpha, 3);
        Assert.True(anim.bg.GetComponent<Image>().raycastTarget);
        // Hide stops the inner group blocking raycasts at once; 0.8 later the root is inactive.
        anim.Hide();
        Assert.False(anim.inner.GetComponent<CanvasGroup>().blocksRaycasts);
        Host.Run(0.8f);
        Assert.False(rooms.activeSelf);
        Assert.Empty(Host.Errors);
    }

    // ---- J28 room export ----

    [Fact]
    public void RoomLayoutIsExportedAsJson()
    {
        Play.ToOpening();
        ServerManager.currentShop = "furniture";
        // getData logs the room as two JSON lines, the items and then the prices, which are
        // captured through logMessageReceived.
        var room = new GameObject("room").AddComponent<adminJSONRoom>();

        // The bed has an id, so it is keyed as "1"; its x of −12.3456 is expected back as −12.35.
        var bed = Child<itemInfo>(room.gameObject, "bed01");
        bed.id = "1"; bed.itemName = "bed01";
        bed.transform.position = new Vector3(-12.3456f, -2.5f, 0);
        bed.GetComponent<SortingGroup>().sortingOrder = 3;

        // The lamp has no id, so it is keyed as its name plus child index, lamp01 + 1 = "lamp011";
        // the stand likewise becomes "stand2".
        var lamp = Child<itemInfo>(room.gameObject, "lamp01");
        lamp.itemName = "lamp01";
        lamp.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        var seller = lamp.gameObject.AddComponent<itemBuy>();
        // A null currency is expected to be exported as "g".
        seller.itemToBuy = "lamp01"; seller.price = 120; seller.currency = null;

        var stand = Child<itemInfo>(room.gameObject, "stand");
        stand.itemName = "stand";
        var tag = stand.gameObject.AddComponent<priceTagData>();
        tag.priceint = 5; tag.currency = "t";
        // The kinematic body is expected under rem.rb as true.
        stand.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;

        var lines = new List<string>();
        Application.LogCallback keep = (line, stack, type) => lines.Add(line);
        Application.logMessageReceived += keep;
        // The handler is removed in finally so that it never outlives this test.
        try { room.getData(); }
        finally { Application.logMessageReceived -= keep; }

        // The export's two lines are the last two logged.
        var items = JSON.Parse(lines[lines.Count - 2]);
        var prices = JSON.Parse(lines[lines.Count - 1]);
        Assert.Equal("bed01", (string)items["1"]["n"]);
        Assert.Equal("bed01", (string)items["1"]["buy"]);
        Assert.Equal(-12.35, (double)items["1"]["x"], 3);
        Assert.Equal(3, (int)items["1"]["sortingId"]);
        Assert.Equal("lamp01", (string)items["lamp011"]["buy"]);
        Assert.Equal(0.5, (double)items["lamp011"]["s"], 3);
        Assert.Equal(5, (int)items["stand2"]["data"]["p"]);
        Assert.True((bool)items["stand2"]["rem"]["rb"]);
        Assert.Equal(120, (int)prices["lamp01"]["p"]);
        Assert.Equal("g", (string)prices["lamp01"]["c"]);
        Assert.Empty(Host.Errors);
    }

    // ---- content cache ----

    [Fact]
    public void TheNextStartClearsCachedBundlesNoLongerListed()
    {
        var versions = new List<Hash128>();
        try
        {
            // The first boot with two bundles listed caches both and saves the list under
            // "currentBundles".
            server.BundleList = "game_aaa1;game_bbb2";
            Play.Boot();
            Assert.Equal("game_aaa1;game_bbb2", PlayerPrefs.GetString("currentBundles"));
            Caching.GetCachedVersions("game_bbb2", versions);
            Assert.Single(versions);

            // Booting again with game_bbb2 no longer listed clears its cached version, keeps
            // game_aaa1's, and saves the shorter list.
            server.BundleList = "game_aaa1";
            Play.Boot();
            Caching.GetCachedVersions("game_bbb2", versions);
            Assert.Empty(versions);
            Caching.GetCachedVersions("game_aaa1", versions);
            Assert.Single(versions);
            Assert.Equal("game_aaa1", PlayerPrefs.GetString("currentBundles"));
        }
        finally { server.BundleList = null; }
    }

    // ---- scene objects and prefabs, as the scenes and bundles would hold them ----

    static void PrivacyPrefab()
    {
        // The privacy popup prefab that registering opens.
        var privacy = Content.Prefab("popups/privacy");
        privacy.AddComponent<CanvasGroup>();
        privacy.AddComponent<privacyFunctions>();
    }
}
