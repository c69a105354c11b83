/*
 * Keeps one persistent connection object for the game. It picks a server address, fetches shop
 * data over HTTP, then opens the websocket client with the login token. NodeIOClient fills message
 * queues that Update drains each frame. General messages go to handleMessage, and room messages go
 * to the room's own handler or to the msgHandler component on thing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Networking;
using System;

public class ServerManager : MonoBehaviour {
	NodeIOClient client;

	public GameObject thing;

	public static ServerManager root;
	public NodeRoom cHouse;

	public static JSONNode ShopsData = null;
	public static JSONNode ItemsData = null;

	public static string currentShop = "";
	public static string currentPlace = "";
	public static string loginToken = "null";
	public static string localServer = "127.0.0.1";
	public static string mainServer = "203.0.113.10";

	public static string server = mainServer;
	public bool local = true;

	bool isConnected = false;
	bool connectedHandled = false;

	public Text pingField;

	/// <summary>
	/// When local is set, server is replaced here, before Start reads it to build the websocket
	/// URL.
	/// </summary>
	void Awake(){
		if(local)
			server = "127.0.0.1";
		
		UnityThread.initUnityThread();
		DontDestroyOnLoad(gameObject);
		root = this;
	}
	public void setServer(string ip){
		server = ip;
	}
	void Start () {
		root = this;
		// The websocket uses port 6660, while the HTTP request in Connect uses 6661 on the same
		// host.
		client = new NodeIOClient("ws://"+server+":6660");

		client.joinedRoomHandler = joinedRoom;
		client.leftRoomHandler = leftRoom;
		client.disconnectedHandler = disconnected;
	}
	public void connectUser()
	{
		StartCoroutine(Connect());
	}
	public void onConnected()
	{
		isConnected = true;
	}
	void sendPing()
	{
		Message m = new Message (20);

		m.bytes [0] = Message.HEADER_SESSION;
		// The payload is the string ping followed by the current time in whole milliseconds.
		m.SetString ("ping").SetInt ((int)(Mathf.Floor (Time.time * 1000.0f)));
		NodeIOClient.Socket.Send (m.GetBuffer ());
	}
	private IEnumerator Connect() {
		if(GameObject.Find("DevToggle").GetComponent<Toggle>().isOn)
			server = localServer;
		// Builds the websocket again, so it goes to the server chosen here as the HTTP requests do.
		Start ();

		Debug.Log ("hi server : " + server);

		UnityWebRequest www = UnityWebRequest.Get("http://" +  server + ":6661/?cmd=loadShops&v="+123);
		www.SetRequestHeader("Content-Type", "application/json");

		// The coroutine pauses here until the request finishes; the websocket is connected only
		// when the request succeeded and ShopsData was parsed.
		yield return www.SendWebRequest();
		Debug.Log (99991.ToString ("0000"));

		if(www.isNetworkError || www.isHttpError) {
			Debug.Log(www.error);
		}
		else {
			Debug.Log (www.downloadHandler.text);

			ShopsData = JSON.Parse (www.downloadHandler.text);

			client.Connect (loginToken);
		}
		www.Dispose ();
	}

	private void roomMessage(NodeRoom room, Message msg) {
		if (thing != null) {
			thing.GetComponent<msgHandler<Message>> ().handleRoomMessage (room, msg);
		}
	}
	private void joinedRoom(NodeRoom room) {
		if (room.type == "Home") {
			cHouse = room;
		}
		if (thing != null) {
			thing.GetComponent<msgHandler<Message>> ().handleJoinedRoom (room);
		}
	}
	private void leftRoom(NodeRoom room) {
		if (thing != null) {
			thing.GetComponent<msgHandler<Message>> ().handleLeftRoom (room);
		}
	}

	private void disconnected(string code) {
		// The scene load and Destroy are queued to run during an Update rather than inside the
		// handler call.
		UnityThread.executeInUpdate(() => {
				Library.LoadScene("Intro",true);
				Destroy (gameObject);
		});
	}
	public void test()
	{
		try
		{
		MainFunctions.Alert("Disconnected: hi","dabcow");
		}
		catch(UnityEngine.UnityException e)
		{
			Debug.Log(e.Message);
		}
	}
	void Update () {
		// connectedHandled keeps InvokeRepeating from being scheduled again on later frames; pings
		// start one second after onConnected and repeat every five seconds.
		if (isConnected && !connectedHandled) { connectedHandled = true; InvokeRepeating ("sendPing", 1f, 5f); }

		// General messages stay queued while thing is null and are handled in arrival order once
		// it is set.
		while (client.messages.Count > 0 && thing != null) {
			handleMessage (client.messages.removeAndReturn(0));
		}
		while (client.roomMessages.Count > 0) {
			var msg = client.roomMessages.removeAndReturn(0);
			// A room with its own MsgHandler receives the message directly; otherwise it goes
			// through roomMessage to thing.
			if (msg.Value.MsgHandler != null) {
				msg.Value.MsgHandler (msg.Key);
			} else {
				roomMessage (msg.Value, msg.Key);
			}
		}
	}

	void handleMessage(Message msg) {
		if (thing != null) {
			thing.GetComponent<msgHandler<Message>> ().handleMessage (msg);
		}

		// Reading restarts at index 1, so byte 0 is skipped before the type string is read,
		// whatever the handler above consumed.
		msg.index = 1;

		string type = msg.GetString ();
		switch (type) {
		case "pong":
			// Latency is the current milliseconds minus the carried int: sent at 12000 and
			// received at 12045 gives 45ms.
			pingField.text = ((int)Mathf.Floor (Time.time * 1000.0f) - msg.GetInt ()) + "ms";
			break;
			
		case "vr":
			{
				msg.GetString ();

				byte Status = msg.GetByte ();

				Debug.Log ("got : " + Status);
			

				if (Status == 1) {
					string dbug = msg.GetLongString ();
					NodeIOClient.fdb = SimpleJSON.JSON.Parse (dbug);
					MainFunctions.spawnTrans (() => {
						Library.LoadScene ("Visiting",true);
					},"transitionScene");
					Debug.Log ("db = " + dbug);

				} else {
					// A refused visit: nothing loads, so the loading screen comes down.
					MainFunctions.removeLoading ();
				}
			}
			break;
		}
	}

}
