/*
 * Toggles game sound from a button, stores the choice in PlayerPrefs under "sound" (1 on, 0 off,
 * on by default) and swaps the button sprite to match.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class SoundButtonController : MonoBehaviour
{
    public Sprite soundOn;
    public Sprite soundOff;

    private Image image;

    static string SOUND = "sound";

    void Awake()
    {
        image = GetComponent<Image>();

        GetComponent<Button>().onClick.AddListener(clicked);

        updateUI();
    }

    void clicked()
    {
        enableSound(!isSoundEnable());
        updateUI();
    }

    void updateUI()
    {
        image.sprite =  isSoundEnable() ? soundOn : soundOff;
    }

    public static void enableSound(bool _isEnableSound)
    {
        PlayerPrefs.SetInt(SOUND, _isEnableSound ? 1 : 0);
        PlayerPrefs.Save();

        _enableAudio(_isEnableSound);
    }

    public static bool isSoundEnable()
    {
        // Reading the setting also applies it to AudioListener.volume, so the refresh in Awake
        // restores the saved mute state on load.
        bool result = PlayerPrefs.GetInt(SOUND, 1) == 1;
        _enableAudio(result);

        return result;
    }

    private static void _enableAudio(bool _isEnableSound)
    {
        AudioListener.volume = _isEnableSound ? 1 : 0;
    }
}
