using UnityEngine;
using UnityEngine.UI;

public class VideoRewardItemContentController : MonoBehaviour
{
    public Text number;
    public Image icon;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Shows the offered count and the icon for one reward item.
    /// </summary>
    public void setValue(int _number, Sprite sprite)
    {
        number.text = _number.ToString();
        icon.sprite = sprite;
    }
}
