/*
 * Shows a score as the text of the "Value" child and adds to it by reparsing that text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBarController : MonoBehaviour, ScoreBarInterface
{
    Text valueText;

    private void Awake()
    {
        valueText = this.transform.Find("Value").GetComponent<Text>();
    }

    public void initValue(int score)
    {
        valueText.text = score.ToString();
    }

    public void addScore(int amount, Vector2 pos)
    {
        // The label must already hold an integer: "40" plus 10 shows "50".
        valueText.text = (int.Parse(valueText.text) + amount).ToString();
    }
}
