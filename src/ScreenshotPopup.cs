/*
 * Shows a saved image file in a popup that fades and scales in, and on a device hands the same
 * file to Android's share sheet through an ACTION_SEND intent. Open stores the path in pathl,
 * which shareSc later passes to the share coroutine and OnDestroy checks before releasing the
 * sprite and texture. Close destroys the popup object, which triggers that cleanup. The static
 * root refers to whichever instance ran Awake last.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScreenshotPopup : MonoBehaviour
{

    public static ScreenshotPopup root;
    public GameObject inner;
    public GameObject loading;

    public Image img;
    private void Awake() {
        root = this;
    }

    public string pathl;

    public void Open(string path){
        gameObject.SetActive(true);
        loading.SetActive(false);
        pathl = path;
        // The inner panel starts at 0.7 scale and zero alpha, then both tween to full over 0.7
        // seconds.
        inner.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
        inner.GetComponent<CanvasGroup>().alpha = 0f;
        inner.GetComponent<CanvasGroup>().DOFade(1f, 0.7f).ForceInit();
        inner.transform.DOScale(1f, 0.7f).SetEase(Ease.InOutBack).ForceInit();
        Texture2D tex = LoadTexture(path);
        // The rect covers the whole texture, the pivot is the bottom-left corner and 100 pixels
        // make one world unit.
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height),new Vector2(0,0), 100.0f);
        this.img.sprite = sprite;
    }

    /// <summary>
    /// Returns null when the file is absent or its bytes fail to decode; on success LoadImage
    /// replaces the 2×2 placeholder size with the image's own size.
    /// </summary>
    public Texture2D LoadTexture(string FilePath) {

        if (File.Exists(FilePath))
        {
            byte[] FileData = File.ReadAllBytes(FilePath);
            Texture2D Tex2D = new Texture2D(2, 2);
            if (Tex2D.LoadImage(FileData))
            {
                return Tex2D; 
            }
        }
        return null; 

    }

    public void Close(){
        Destroy(gameObject);
    }

    private void OnDestroy() {
        // The sprite and texture that Open made go with the popup.
        if (!string.IsNullOrEmpty(pathl) && img.sprite != null) {
            Destroy(img.sprite.texture);
            Destroy(img.sprite);
        }
    }

    /// <summary>
    /// Shares whatever path the last Open stored.
    /// </summary>
    public void shareSc(){
        StartCoroutine(shareScreenshot(pathl));
    }

    private IEnumerator shareScreenshot(string destination)
    {
        string shareSubject = "Picture Share";
        string shareMessage = "Test Link\nhttp://stackoverflow.com/questions/36512784/share-image-on-android-application-from-unity-game";
        string shareText = "Text To share";

        Debug.Log(destination);
        // In the editor nothing is sent; only the path is logged and the coroutine yields once.
        if(!Application.isEditor){
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText + shareMessage);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), shareSubject);

            intentObject.Call<AndroidJavaObject>("setType", "image/png");

            // The intent is started from Unity's current activity, read through the UnityPlayer
            // class.
            AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");

            currentActivity.Call ("startActivity", intentObject);
        }
        yield return null;
    }

    void Update()
    {
    }
}
