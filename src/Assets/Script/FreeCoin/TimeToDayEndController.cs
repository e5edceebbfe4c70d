/*
 * Shows a countdown to local midnight, refreshed once a second from Start.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TimeToDayEndController : MonoBehaviour {
    Text _text;
    public TimeToDayEndController()
    {
    }

    Text myText
    {
        get
        {
            if (_text == null)
                _text = GetComponentInChildren<Text>();
            return _text;
        }
    }
    void Start()
    {
        InvokeRepeating("UpdateView", 0, 1);
    }
    public void UpdateView () {
		
        if (!gameObject.activeInHierarchy)
            return;
        DateTime endTime;
        DateTime now = DateTime.Now;
        // Midnight of today plus one day gives the next midnight. At 21:30:15 the remainder prints
        // 2:29:45, with hours unpadded and minutes and seconds at two digits.
        var todayStarTime = new DateTime(now.Year , DateTime.Now.Month , (DateTime.Now.Day));
        endTime = todayStarTime.AddDays(1);
        var timeToEnd = endTime.Subtract(DateTime.Now);
        string hours = string.Format("{0:D}:{1:D2}:{2:D2}", timeToEnd.Hours, timeToEnd.Minutes, timeToEnd.Seconds);
        myText.text = hours;
    }
}
