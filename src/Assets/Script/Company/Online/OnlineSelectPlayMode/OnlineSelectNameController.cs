/*
 * Popup that asks for a player name. Start focuses the InputField on the same object as the label.
 * OK ignores blank or whitespace-only text and otherwise raises onOKButton with the untrimmed
 * text. startPopup shows the popup and adds a listener that passes the name on and then hides the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class OnlineSelectNameController : MonoBehaviour
{
    public Text inputField;
    public InputEvent onOKButton = new InputEvent();

    // Start is called before the first frame update
    void Start()
    {
        inputField.GetComponent<InputField>().Select();
        inputField.GetComponent<InputField>().ActivateInputField();
    }

    public void OK()
    {
        if (inputField.text.Trim().Length == 0)
        {
            return;
        }
        onOKButton.Invoke(inputField.text);
    }

    public void startPopup(System.Action<string> action)
    {
        show();
        onOKButton.AddListener(delegate (string name)
        {
            action(name);
            hide();
        });
    }

    public void show()
    {
        gameObject.SetActive(true);
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }

    [System.Serializable]
    public class InputEvent : UnityEvent<string> { }
}
