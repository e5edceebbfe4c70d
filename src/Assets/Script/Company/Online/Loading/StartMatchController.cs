/*
 * Shows the pre-match banner and runs a one-shot start callback. Start writes the local username
 * and the paired competitor's name into the label. startCount registers the callback and activates
 * the object. startGame fires every registered callback once, then drops the event, so any later
 * call returns early.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StartMatchController : MonoBehaviour
{
    public Text text;
    public static float sceneInitializeStandardTime = 1;
    public static float startMatchCountStandardTime = 3;
    Animator _animator;
    /// <summary>
    /// Lazily fetches and caches the Animator on first read.
    /// </summary>
    Animator _Animator => _animator == null ? _animator = GetComponent<Animator>() : _animator;
    public UnityEvent onStartCompleted = new UnityEvent();
    void Start()
    {
        text.text = FOnUsername.getUsername() + " <size=42>vs</size> " + OnlineLoadingCommunicate.pairedInformation.competitorName;
    }

    public void startCount(System.Action a)
    {
        onStartCompleted.AddListener(delegate { a(); });
        gameObject.SetActive(true);
    }

    public void startGame()
    {
        if (onStartCompleted == null)
            return;
        onStartCompleted.Invoke();
        onStartCompleted = null;
    }

    public void fullyHide()
    {
        gameObject.SetActive(false);
    }
}
