/*
 * Shows a countdown to the next UTC midnight in a text field, refreshed once a second. Each time
 * the UTC day changes while it runs, it adds one to a currency counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class MidnightCountdown : MonoBehaviour
{

    int cday;
    public Text time_f;
    public CurrencyFunctions spinTXT;


    // Start is called before the first frame update
    void Start()
    {
        // Only the day of month is stored and compared, so the change is caught on the first tick
        // after UTC midnight.
        cday = System.DateTime.UtcNow.Date.Day;
        InvokeRepeating("updateTime", 0f, 1f);
    }

    public void updateTime()
    {
        Debug.Log("test wait");
        // update day
        if (cday != System.DateTime.UtcNow.Date.Day)
        {
            cday = System.DateTime.UtcNow.Date.Day;
            spinTXT.updateAmount(spinTXT.currencyAmount + 1);
        }

        // Date.AddDays(1) is the coming midnight. At 21:15:30 UTC the difference is 02:44:30, and
        // Hours stays below 24, so D2 always fits.
        var nextMid = System.DateTime.UtcNow.Date.AddDays(1) - System.DateTime.UtcNow;
        var niceFormat = string.Format("{0:D2}:{1:D2}:{2:D2}", nextMid.Hours, nextMid.Minutes, nextMid.Seconds);
        time_f.text = niceFormat;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
