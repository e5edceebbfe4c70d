using UnityEngine;
using UnityEngine.UI;

public class VideoRewardCoinContentController : MonoBehaviour
{
    public Text coin;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Shows the coin amount offered by the video reward popup.
    /// </summary>
    public void setValue(int _coin)
    {
        coin.text = _coin.ToString();
    }
}
