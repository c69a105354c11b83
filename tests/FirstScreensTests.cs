/*
 * Tests cover the first screens. A Message written with each field type reads back in the same
 * order. Content loads to 100% and ends on the Intro scene. A wrong password is refused, the right
 * one logs in, and the saved log-in is offered on the next start. Connecting loads the player's
 * data, and a manager built with local off still reaches Opening. The tests belong to the shared
 * xunit "game" collection, so none of them runs in parallel with another test in it.
 */
using UnityEngine;
using Xunit;

[Collection("game")]
public class FirstScreensTests
{
    [Fact]
    public void MessageReadsBackEveryFieldTypeItWrites()
    {
        // The chain mixes the typed setters, including the lower-case setByte, and the trailing
        // SetInt(0) is read back with GetUInt; the reads below must follow this exact order, since
        // one field read out of turn would shift every later one.
        var m = Message.Session(100).SetString("héllo").SetInt(-7).SetShort(-2).SetUShort(65000).setByte(9).SetLongString("long");
        m.SetInt(0);
        // A Message built on the written buffer reads from the same bytes, with the header byte at
        // index 0 as the next assert checks.
        var read = new Message(m.GetBuffer());
        Assert.Equal(Message.HEADER_SESSION, read.bytes[0]);
        Assert.Equal("héllo", read.GetString());
        Assert.Equal(-7, read.GetInt());
        Assert.Equal(-2, read.GetShort());
        Assert.Equal(65000, read.GetUShort());
        Assert.Equal(9, read.GetByte());
        Assert.Equal("long", read.GetLongString());
        Assert.Equal(0u, read.GetUInt());
    }

    [Fact]
    public void ContentDownloadsThenLogInScreenOpens()
    {
        Play.Boot();
        Assert.Equal("Intro", Play.Scene);
        Assert.Equal("100%", GameObject.Find("AssetBundleHandler/textLoading").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void WrongPasswordIsRefusedAndRightOneLogsInAndIsRemembered()
    {
        var user = Play.NewUser() + "+sol";
        Play.Register(user, "right");
        var login = Play.Boot();
        Play.LogIn(user, "wrong");
        // The state text reads "Loading..." while the log-in is pending; waiting for it to change,
        // then finding the button interactable again, shows the refusal leaves the screen ready
        // for another try.
        Assert.True(Host.RunUntil(() => login.state.text != "Loading...", 30));
        Assert.Equal("Wrong username/password", login.state.text);
        Assert.True(login.loginbtn.interactable);

        Play.LogIn(user, "right");
        Assert.True(Host.RunUntil(() => login.state.text != "Loading...", 30));
        Assert.Equal("Logged in!", login.state.text);
        // The successful log-in keeps the name under the "user" key of PlayerPrefs, which the next
        // Boot below relies on to offer the saved log-in.
        Assert.Equal(user, PlayerPrefs.GetString("user"));

        // The next start offers the saved log-in.
        login = Play.Boot();
        var relogin = login.randbtn.GetComponent<reLogin>();
        Assert.True(relogin.gameObject.activeSelf);
        relogin.Login();
        Assert.True(Host.RunUntil(() => Play.Scene == "Opening", 30), Scenes.Screen());
    }

    [Fact]
    public void ConnectingLoadsThePlayersDataAndMovesOn()
    {
        Play.ToOpening();
        Assert.Equal(1000, (int)NodeIOClient.db["coins"]);
        Assert.NotNull(ServerManager.ShopsData);
    }

    [Fact]
    public void ConnectingFollowsTheDevToggleForTheWebsocketToo()
    {
        Play.Boot();
        var token = Play.Register(Play.NewUser(), "secret");
        // Local off in the inspector: the manager starts on another server; the dev toggle (on) picks the local one.
        Object.Destroy(ServerManager.root.gameObject);
        // The static server field is set while the new GameObject is still inactive, so the
        // manager first runs with "[::1]" and with local false; only the dev toggle can then lead
        // it to the local server.
        ServerManager.server = "[::1]";
        var go = Inactive("ServerManager");
        var manager = go.AddComponent<ServerManager>();
        manager.local = false;
        manager.pingField = Child<UnityEngine.UI.Text>(go, "ping");
        manager.thing = GameObject.Find("introhandler");
        go.SetActive(true);
        // One frame lets the newly active manager start before the token is set and connectUser is
        // called.
        Host.Frame();
        ServerManager.loginToken = token;
        manager.connectUser();
        Assert.True(Host.RunUntil(() => Play.Scene == "Opening", 30), Scenes.Screen());
    }
}
