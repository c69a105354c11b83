/*
 * Captures the screen to a PNG file and shows it in a popup. Clicking the Button on the same
 * object starts a coroutine that waits until the frame has finished rendering and copies the whole
 * screen into a texture. It then writes the texture to a file under the persistent data path and
 * opens a ScreenshotPopup under /Canvas with that file's path. shareScreenshot is a separate
 * coroutine that sends a saved file to an Android share intent.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections;
using SimpleJSON;

public class ScreenshotScript : MonoBehaviour
{
  void Start()
  {
    GetComponent<Button>().onClick.AddListener(onClick);
  }

  void onClick()
  {
    takeScreenShotAndShare();
  }

  void Update()
  {
  }

  private void takeScreenShotAndShare()
  {
    StartCoroutine(takeScreenshotAndSave());
  }

  private IEnumerator takeScreenshotAndSave()
  {
    string path = "";

    // ReadPixels copies from the active render target, so it has to wait here until the frame is
    // fully drawn.
    yield return new WaitForEndOfFrame();

    Texture2D ss = new Texture2D(Screen.width, Screen.height);
    ss.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
    // Apply pushes the pixels read into the texture before it is encoded; Destroy below frees the
    // texture once the PNG bytes exist.
    ss.Apply();
    Directory.CreateDirectory(Application.persistentDataPath + "/PetPalsScreenshots");
    // The file name is fixed, so each capture overwrites the previous one.
    path = Application.persistentDataPath + "/PetPalsScreenshots/img0.png";
    byte[] bytes = ss.EncodeToPNG();
    File.WriteAllBytes(path, bytes);
    Destroy(ss);
    Debug.Log("path = " + path);
    GameObject myPref = Library.LoadAsset("popups/ScreenshotPopup");
    // The popup is parented under the object at /Canvas and receives the saved file path.
    GameObject obj = Instantiate (myPref, GameObject.Find ("/Canvas").transform);
    ScreenshotPopup popup = obj.GetComponent<ScreenshotPopup> ();
    popup.Open (path);
    Debug.Log("copied");
  }

  IEnumerator shareScreenshot(string destination)
  {
    string subjectDataText = "Picture Share";
    string linkText = "Test Link\nhttp://stackoverflow.com/questions/36512784/share-image-on-android-application-from-unity-game";
    string tempText = "Text To share";

    Debug.Log(destination);
    // In the editor the intent is skipped, and only the final yield runs.
    if (!Application.isEditor)
    {
      AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
      AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
      intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

      AndroidJavaObject uriObject = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", "file://" + destination);

      intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
      intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), tempText + linkText);
      intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subjectDataText);
      intentObject.Call<AndroidJavaObject>("setType", "image/png");

      AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      // The intent is started through Unity's current Android activity.
      AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
      currentActivity.Call("startActivity", intentObject);
    }

    yield return null;
  }
}
