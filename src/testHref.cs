/*
 * Logs the name of each link clicked in the TextPic on this GameObject, listening only while the
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class testHref : MonoBehaviour {
    public TextPic textPic;

    private void Awake()
    {
        // Set in Awake because Unity runs Awake before OnEnable, which adds the listener.
        textPic = GetComponent<TextPic>();
    }

    private void OnEnable()
    {
        textPic.onHrefClick.AddListener(OnHrefClick);
    }

    private void OnDisable()
    {
        textPic.onHrefClick.RemoveListener(OnHrefClick);
    }

    private void OnHrefClick(string hrefName)
    {
        Debug.Log("Click on the " + hrefName);
    }
}
[System.Serializable] public class ColorChangedEvent : UnityEngine.Events.UnityEvent<Color> { }
public class HSVChangedEvent : UnityEngine.Events.UnityEvent<float, float, float> { }
