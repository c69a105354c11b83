/*
 * Handles the login screen. It restores a saved username and password digest from PlayerPrefs,
 * then logs in through the Facebook SDK, the username/password form, registration after a privacy
 * popup, or LoginWith. Each path disables the buttons, sends a GET request with cmd=login to the
 * game server, and handles the reply in completedLogin or completedLoginFB. A reply containing "|"
 * is stored as ServerManager.loginToken and followed by ServerManager.root.connectUser. Any other
 * outcome shows a message, plays the egghit animation and re-enables the buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using Facebook.Unity;


public class LoginManager : MonoBehaviour
{
	public Transform loginNormal;
	public Animator playerAnimator;
    public PetSetUp playerSetUp;
    public Button loginbtn;
	public Button registerbtn;
    public Button randbtn;
    public Text state;
	/// <summary>
	/// psw holds the hex MD5 digest that completedLogin saved after an earlier successful login,
	/// not the typed password.
	/// </summary>
	private string usersaved= "";
	private string psw = "";
    public static LoginManager main;
	/// <summary>
	/// lastUser and lastPsw hold the credentials of the request in flight, so completedLogin can
	/// save them to PlayerPrefs on success.
	/// </summary>
	public string lastUser;
    public string lastPsw;
    /// <summary>
    /// DependenciesVersion is appended to the version in the Facebook and form login requests, but
    /// not in the register or LoginWith requests.
    /// </summary>
    public string DependenciesVersion="";
    GameObject devToggle;
    // Use this for initialization
    void Start()
    {
        devToggle = GameObject.Find("DevToggle");
        // Moves the dev toggle far off screen instead of disabling it.
        devToggle.GetComponent<RectTransform>().position= new Vector3(-9999, -9999, -9999);
        main = this;
		usersaved = PlayerPrefs.GetString ("user", "");
		// With saved credentials, only the placeholders show the username and a masked password.
		// The fields stay empty, so clickedLogin relies on clickedAlready to pick the saved
		// values.
		if (usersaved != "") {

			psw = PlayerPrefs.GetString ("psw", "");
			loginNormal.Find ("username/Placeholder").GetComponent<Text> ().text = usersaved;
			loginNormal.Find ("password/Placeholder").GetComponent<Text> ().text = "********";
		}

    }

    /// <summary>
    /// Set by clickedOnField once the user touches a field; it switches clickedLogin from the saved
    /// credentials to the typed ones.
    /// </summary>
    bool clickedAlready=false;

    public void clickedOnField()
    {
        clickedAlready = true;
    }

    void Awake()
    {
        // Awake runs before Start, so SDK initialisation is requested early; connectToFB does
        // nothing until it has finished.
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(null, null,null);
        }
    }
    // Update is called once per frame
    void Update()
    {
		

    }

    public void connectToFB()
    {
        if (FB.IsInitialized)
        {
            var perms = new List<string>() { "public_profile", "email" };
            FB.LogInWithReadPermissions(perms, AuthCallback);
        }
    }

    public void AuthCallback(IResult result)
    {
        state.text = result.Error;
        if (FB.IsLoggedIn)
        {
            // The server request is sent only if the SDK reports a logged-in user; otherwise the
            // result's error text in state is all that remains.
            ConnectFb(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString);
        }
    }

    public void ConnectFb(string token)
    {
		playerAnimator.CrossFade("walk", 0.3f);
        state.text = "Loading FB...";

		loginbtn.interactable = false;
		registerbtn.interactable = false;


		UnityWebRequest req = UnityWebRequest.Get("http://" + ServerManager.server + ":6661/?cmd=login&type=fb&vers=" + Application.version+DependenciesVersion+ "&access_token=" + token);
        Debug.Log("http://" + ServerManager.server + ":6661/?cmd=login&type=fb");
        req.SendWebRequest().completed += completedLoginFB;

    }

    private void completedLoginFB(UnityEngine.AsyncOperation obj)
    {
        UnityWebRequest req = ((UnityWebRequestAsyncOperation)obj).webRequest;
		// Unlike completedLogin, a success here saves nothing to PlayerPrefs, and failures
		// re-enable only the login and register buttons, not randbtn.
		if (req.isDone && !req.isNetworkError && !req.isHttpError)
		{
			string parsed = req.downloadHandler.text;
			if (parsed.Contains("|"))
			{
				state.text="Logged in!";
				playerAnimator.CrossFade("wave",0.3f);
				ServerManager.loginToken = parsed;
				ServerManager.root.connectUser();
			}
			else
			{
				state.text="Wrong username/password";
				playerAnimator.CrossFade("egghit",0.3f);
				loginbtn.interactable = true;
				registerbtn.interactable = true;

			}


		}
		else
		{
			state.text="Login failed";
			Debug.Log("error on login");
			playerAnimator.CrossFade("egghit",0.3f);
			loginbtn.interactable = true;
			registerbtn.interactable = true;

		}
		req.Dispose();
    }
    public void clickedLogin()
    {
        playerAnimator.CrossFade("walk", 0.3f);
        string username = loginNormal.Find("username/Text").GetComponent<Text>().text;
        state.text = "Loading...";

        string password = loginNormal.Find("password").GetComponent<InputField>().text;
		loginbtn.interactable = false;
		registerbtn.interactable = false;
        // Without touching the fields, the user logs in with the saved username and stored digest.
        // Otherwise the typed password is hashed.
        if(!clickedAlready)
        {
            lastUser = usersaved;
            lastPsw = psw;
        }
        else
        {
            lastUser = username;
            lastPsw = MD5(password);
        }

        // The password is sent as the hex digest; hex characters need no URL escaping.
        UnityWebRequest req = UnityWebRequest.Get("http://" + ServerManager.server + ":6661/?cmd=login&type=db&vers=" + Application.version+DependenciesVersion + "&username=" + UnityWebRequest.EscapeURL(lastUser ?? "") + "&password=" + lastPsw);

        req.SendWebRequest().completed += completedLogin;
    }

    public void clickedRegister()
    {

        // Opens the privacy popup only if none is open; the registration request itself is sent by
        // acceptedRegister.
        if (privacyFunctions.main==null)
        {
            GameObject privacy = Instantiate(Library.LoadAsset("popups/privacy"), GameObject.Find("/Canvas").transform);
            privacy.GetComponent<privacyFunctions>().Open();
        }
    }
        public void acceptedRegister()
    {
        playerAnimator.CrossFade("walk", 0.3f);
        string username = loginNormal.Find("username/Text").GetComponent<Text>().text;
        state.text = "Loading...";

        string password = loginNormal.Find("password").GetComponent<InputField>().text;
        loginbtn.interactable = false;
        registerbtn.interactable = false;
		lastUser = username;
		lastPsw = MD5(password);

        // Registration (type=su) sends the typed password escaped, while lastPsw keeps its digest,
        // so a success stores the same digest form the db login uses.
        UnityWebRequest req = UnityWebRequest.Get("http://" + ServerManager.server + ":6661/?cmd=login&type=su&vers=" + Application.version + "&username=" + UnityWebRequest.EscapeURL(lastUser ?? "") + "&password=" + UnityWebRequest.EscapeURL(password ?? ""));

        req.SendWebRequest().completed += completedLogin;
    }
    /// <summary>
    /// psw is sent as given and unescaped, so callers must pass it in the form the server expects.
    /// This path also disables randbtn.
    /// </summary>
    public void LoginWith(string username,string psw)
    {

        playerAnimator.CrossFade("walk", 0.3f);


        loginbtn.interactable = false;
        registerbtn.interactable = false;
        randbtn.interactable = false;
		lastUser = username;
        lastPsw = psw;


        UnityWebRequest req = UnityWebRequest.Get("http://" + ServerManager.server + ":6661/?cmd=login&type=db&vers=" + Application.version + "&username=" + UnityWebRequest.EscapeURL(username ?? "") + "&password=" + psw);
Debug.Log("http://" + ServerManager.server + ":6661/?cmd=login&type=db&vers=" + Application.version + "&username=" + username);
        req.SendWebRequest().completed += completedLogin;
    }
    private void completedLogin(UnityEngine.AsyncOperation obj)
    {
		
        UnityWebRequest req = ((UnityWebRequestAsyncOperation)obj).webRequest;
        if (req.isDone && !req.isNetworkError && !req.isHttpError)
        {
            string parsed = req.downloadHandler.text;
            // The checks run in order: a "|" means a token, then "blocked", then an exact "wrong
            // login". Any other reply text is shown to the user verbatim.
            if (parsed.Contains("|"))
            {   
                PlayerPrefs.SetString("user", lastUser);
                PlayerPrefs.SetString("psw", lastPsw);
                state.text="Logged in!";
                playerAnimator.CrossFade("wave",0.3f);
                ServerManager.loginToken = parsed;
                ServerManager.root.connectUser();
            }
            else if(parsed.Contains("blocked"))
            {
                state.text="Too many failed login attempts. Try again later";
                playerAnimator.CrossFade("egghit",0.3f);
                loginbtn.interactable = true;
                registerbtn.interactable = true;
                randbtn.interactable = true;
            }
			else if(parsed=="wrong login")
            {
                state.text="Wrong username/password";
                playerAnimator.CrossFade("egghit",0.3f);
                loginbtn.interactable = true;
                registerbtn.interactable = true;
                randbtn.interactable = true;

            }
            else
            {
                state.text=parsed;
                playerAnimator.CrossFade("egghit",0.3f);
                loginbtn.interactable = true;
                registerbtn.interactable = true;
                randbtn.interactable = true;

            }
            

        }
        else
        {
            state.text="Login failed";
            // Each failing condition raises its own alert and req.error is alerted as well, so one
            // failure can show several alerts.
            if (!req.isDone)
            {
                MainFunctions.Alert("req is not done","belratia");
            }
            if (req.isNetworkError)
            {
                MainFunctions.Alert("isNetworkError", "belratia");
            }
            if (req.isHttpError)
            {
                MainFunctions.Alert("isHttpError", "belratia");
            }
            MainFunctions.Alert(req.error, "belratia");

            Debug.Log("error on login");
            playerAnimator.CrossFade("egghit",0.3f);
            loginbtn.interactable = true;
            registerbtn.interactable = true;
            randbtn.interactable = true;

        }
        // The request is disposed after its reply has been read on every branch.
        req.Dispose();
    }
/// <summary>
/// Returns the 32-character lowercase hex MD5 of the input: 16 hash bytes, each written as two hex
/// digits. ASCII encoding turns non-ASCII characters into '?' before hashing.
/// </summary>
public string MD5(string input)
{
    var md5 = System.Security.Cryptography.MD5.Create();
    byte[] inputBytes = Encoding.ASCII.GetBytes(input);
    byte[] hash = md5.ComputeHash(inputBytes);
    
    // Convert the byte array to hexadecimal string
    StringBuilder sb = new StringBuilder();
    for (int i = 0; i < hash.Length; i++)
    {
        sb.Append(hash[i].ToString("X2"));
    }
    return sb.ToString().ToLower();
}
}
