/*
 * Shows the player's online record. Start asks FOnPlayerRecord for the record and shows any value
 * returned at once. The callback later refreshes the display one end of frame after the data
 * arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlinePlayerRecordController : MonoBehaviour
{
    public Text win;
    public Text draw;
    public Text lose;
    public Text mwin;
    public Text win_ratio;
    public Text kills;
    public Text headshot;
    public Text survival_score;
    public Text countdown_score;

    void Start()
    {
        var temp = FOnPlayerRecord.requestPlayerRecord(delegate (FOnPlayerRecord.Records records)
        {
            StartCoroutine(_setRecord(records));
        });
        if(temp != null)
        {
            setRecord(temp);
        }
    }

    System.Collections.IEnumerator _setRecord(FOnPlayerRecord.Records records)
    {
        yield return new WaitForEndOfFrame();
        setRecord(records);
    }

    /// <summary>
    /// Saves the record through FOnPlayerRecord.saveRecord before filling the labels, so every
    /// displayed record is also stored.
    /// </summary>
    public void setRecord(FOnPlayerRecord.Records records)
    {
        FOnPlayerRecord.saveRecord(records);
        win.text = records.win.ToString();
        draw.text = records.draw.ToString();
        lose.text = records.lose.ToString();
        mwin.text = records.mwin.ToString();
        // Draws are left out of the ratio: 3 wins and 1 loss give 75%, and no wins or losses give
        // 0% instead of dividing by zero.
        int played = records.win + records.lose;
        win_ratio.text = (played == 0 ? 0 : Mathf.RoundToInt((float)records.win / played * 100)) + "%";
        kills.text = records.kills.ToString();
        headshot.text = records.headshot.ToString();
        survival_score.text = CountdownController.secondsToString(records.best_survival_time);
        countdown_score.text = records.best_countdown_score.ToString();
    }
}
