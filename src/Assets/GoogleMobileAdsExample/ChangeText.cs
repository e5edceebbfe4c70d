using UnityEngine;
using UnityEngine.UI;

public class ChangeText : MonoBehaviour
{
    public Text text;
    // Start is called before the first frame update
    void Start()
    {

    }

    public void changeText(string message)
    {
        text.text = message;
    }
    public void addValue(int value)
    {
        // Throws FormatException unless the current text is a whole number.
        text.text = (int.Parse(text.text) + value).ToString();
    }
}
