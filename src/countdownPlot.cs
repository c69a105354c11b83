/*
 * Once a second, shows the time left until the plot's nextChange as hours, minutes and seconds.
 */
using UnityEngine.UI;
using System;

public class countdownPlot : UnityEngine.MonoBehaviour
{
    public PlotRealScript plot;
    public Text textToUpdate;

    void Start()
    {
        InvokeRepeating("updateTime",0, 1);
    }

    public void updateTime(){
        TimeSpan timeleft=plot.nextChange-DateTime.UtcNow;
    // Days are not shown, so 1 day and 2 hours left reads 02:00:00.
    string timestr = String.Format("{0:D2}:{1:D2}:{2:D2}", timeleft.Hours, timeleft.Minutes, timeleft.Seconds);
        textToUpdate.text=timestr;

    }
    void Update()
    {

    }

}
