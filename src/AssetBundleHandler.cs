/*
 * Downloads the game's asset bundles at startup and indexes their assets by short code. Start
 * builds a platform URL and fetches a version text. If its first field differs from
 * Application.version, an outdated alert is shown. Otherwise the second field's
 * semicolon-separated bundle list is queued and downloaded one bundle at a time, each completion
 * starting the next. When the queue empties, stale cache entries are cleared, the static
 * gameAssets index is built over the static gameBundles list, and Library.LoadScene is called for
 * Intro two seconds later, while a repeating UpdatePerc drives the progress bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using UnityEngine;
using DG.Tweening;

public class AssetBundleHandler : MonoBehaviour {
	/// <summary>
	/// Filled in download order; each gameAssets value pairs an index into this list with the full
	/// asset path.
	/// </summary>
	public static List<AssetBundle> gameBundles = new List<AssetBundle>();
	public static Dictionary<string, KeyValuePair<int, string>> gameAssets = new Dictionary<string, KeyValuePair<int, string>>();
	public string extra = "";
	public string cdnUrl = "https://cdn.example/gtfo/petpals/";
	private string version = "newborn", newVersion = "";

	public Text textAlert, textLoading;
	public Image fillBar;

	/// <summary>
	/// Entries still to download, each of the form name_hash; UpdatePerc compares its count with
	/// bundlesNum.
	/// </summary>
	private List<string> bundleNames = new List<string>();
	private UnityWebRequestAsyncOperation loader;
    private int bundlesNum;
    public static bool enableAssetdb = false;
    
	void Awake(){
		DontDestroyOnLoad(this.gameObject);
		fillBar.fillAmount = 0;
		textLoading.text = "0%";
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void Start(){
		startDownload();
	}

	void startDownload(){
		if(Application.platform == RuntimePlatform.Android){
			extra = "android";	
		}else if(Application.platform == RuntimePlatform.WebGLPlayer){
			extra = "webgl";
		}else{
			extra = "android";
		}
		Debug.Log("extra = "+extra);
		// The current time in the query string makes each request URL differ, so no cache answers
		// with an old version file.
		StartCoroutine(GetText(cdnUrl+"v"+Application.version+"/"+extra+"/version.txt?v="+System.DateTime.Now.ToString()));
	}

	IEnumerator GetText(string uri) {
		while(!Caching.ready){
			yield return null;
		}
		UnityWebRequest www = UnityWebRequest.Get(uri);
		Debug.Log(uri);
        yield return www.SendWebRequest();

        if(www.isNetworkError || www.isHttpError) {
            Alert("error : "+www.error);
        }else {
            Alert("result : "+www.downloadHandler.text);
            // Fields are split on the literal &;&;&; with the first holding the required app
            // version and the second the bundle list passed to checkVersions.
            string[] parts = www.downloadHandler.text.Split(new string[]{"&;&;&;"}, System.StringSplitOptions.None);
            string command = parts[0];
            Debug.Log("c version : "+command);
            
            if(command != Application.version){
                command = "fupdate";
            }else{
                command = "version";
            }
            Debug.Log("command : "+command);
            switch(command){
                case "fupdate":
                    Alert("Version outdated, update your game on the PlayStore", SendToPlaystore);
                break;
                case "version":
                    checkVersions(parts[1]);
                break;
            }
        }
        www.Dispose();
    }

    void checkVersions(string str){
    	foreach(string bundle in str.Split(';')){
    		List<Hash128> versions = new List<Hash128>();
    		Caching.GetCachedVersions(bundle.Split('_')[0], versions);
    		bundleNames.Add(bundle);
    	}
        bundlesNum = bundleNames.Count;
        InvokeRepeating(nameof(UpdatePerc), 1, 0.3f);
    	this.downloadNext();
    	this.newVersion = str;
    }

    void downloadNext(){
    	if(bundleNames.Count == 0){
    		downloadFinished(); return;
    	}
    	string bundle = bundleNames[0];
    	bundleNames.RemoveAt(0);
    	downloadBundle(bundle);
    }

    void downloadFinished(){
    	cleanCache();
    	createPool();
    	runGame();
    }

    void createPool(){
    	for(int i = 0; i < gameBundles.Count; i++){
    		Debug.Log("got bundle : "+gameBundles[i]);
    		string[] assetNames = gameBundles[i].GetAllAssetNames();
			Debug.Log("this asset bundle has "+assetNames.Length+" assets.");
			foreach(string assetName in assetNames){
				// Drops the first two path segments and the extension: for
				// assets/bundles/items/cat.prefab the first slash is at 6, the search from 8 finds
				// the slash at 14, leaving items/cat.prefab and then items/cat.
				string assetCode = assetName.Substring(assetName.IndexOf('/', assetName.IndexOf('/') + 2) + 1);
				assetCode = assetCode.Substring(0, assetCode.LastIndexOf('.'));
				// Keyed by code, so a later bundle's asset with the same code replaces an earlier
				// one.
				gameAssets[assetCode] = new KeyValuePair<int, string>(i, assetName);
			}
    	}
    }

    void downloadBundle(string bundle){
    	Alert("downloading : "+bundle);
        // The hash after the underscore selects the cached version, so an unchanged hash loads
        // from cache; a CRC of 0 skips the CRC check.
        UnityWebRequest uwr = UnityWebRequestAssetBundle.GetAssetBundle(cdnUrl+"v"+Application.version+"/"+extra+"/"+bundle, Hash128.Parse(bundle.Split('_')[1]), 0);
        loader = uwr.SendWebRequest();

        loader.completed += delegate(AsyncOperation aop){
            // On failure downloadNext is not called, so the chain stops with this alert shown.
            if(uwr.isHttpError || uwr.isNetworkError){
                Alert("Error downloading game data!");
            }else{
                Alert("Downloaded");
                gameBundles.Add(DownloadHandlerAssetBundle.GetContent(uwr));
                downloadNext();
            }
            uwr.Dispose();
        };
    }

    void cleanCache(){
    	foreach(string bundle in PlayerPrefs.GetString("currentBundles", "").Split(';')){
    		// Names stored by the previous run that are not substrings of the new list have their
    		// cached versions cleared; entries of two characters or fewer, such as the empty
    		// string from an unset pref, are skipped.
    		if(bundle.Length > 2 && !this.newVersion.Contains(bundle)){
    			Debug.Log("deleting cache for : "+bundle);
    			Caching.ClearAllCachedVersions(bundle);
    		}
    	}
    	PlayerPrefs.SetString("currentBundles", this.newVersion);
    }

    void runGame(){
    	Debug.Log("running game every day bruh");
        // One last progress update, then CancelInvoke stops the repeating UpdatePerc started in
        // checkVersions.
        UpdatePerc();
        CancelInvoke();

        Invoke(nameof(loadScene), 2);
    }

    void loadScene(){
        Library.LoadScene("Intro");
    }

    void Alert(string str){
    	textAlert.text = str;
    	Debug.Log("Alert : "+str);
    }

    void SendToPlaystore(){
    }

    void Alert(string str, System.Action onClick){
    	Alert(str);
    }

    public void UpdatePerc(){
        if(loader != null){
            Debug.Log("called");
            // Counts finished bundles plus the fraction of the current one: with 4 bundles and 3
            // still queued the first is loading, so the fill is (4-3-1+progress)/4, reaching 0.25
            // when it completes.
            fillBar.DOFillAmount((bundlesNum - bundleNames.Count - 1 + loader.progress)/bundlesNum, 0.3f);
            textLoading.text = Mathf.Floor((bundlesNum - bundleNames.Count - 1 + loader.progress)/bundlesNum*100f)+"%";
        }
    }

	void Update(){
	}
}
