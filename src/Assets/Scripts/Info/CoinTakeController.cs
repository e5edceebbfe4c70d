/*
 * On spawn, adds cost to GamePref and to the scene's collectedCoin and shows the amount. It pops
 * in over 0.1 s, then after 0.7 s flies for 0.7 s to the CoinController image and is destroyed on
 * arrival.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinTakeController : MonoBehaviour
{
    public int cost = 10;

    // Start is called before the first frame update
    void Start()
    {
        transform.Find("number").GetComponent<Text>().text = cost.ToString();

        GamePref.addCoin(cost);

        FindObjectOfType<PlayingSceneController>().collectedCoin += cost;
        transform.localScale = new Vector2(0, 0);

        iTween.ScaleTo(gameObject, iTween.Hash("x", 1, "y", 1, "z", 1, "easeType", "linear", "time", 0.1f));

        float delayTime = 0.7f;
        float moveTime = 0.7f;

        var obj = FindObjectOfType<CoinController>();
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", obj.transform.GetComponentInChildren<Image>().transform.position,
            "easeType", "linear",
            "time", moveTime,
            "delay", delayTime
        ));

        // The counter update is timed to the coin's arrival, 1.4 s after spawn.
        obj.updateUI(delayTime + moveTime, 0.6f);

        Destroy(gameObject, delayTime + moveTime);
    }
}
