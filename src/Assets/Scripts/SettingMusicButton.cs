/*
 * Shows an ON or OFF button that matches the sound setting and flips the setting when the visible
 * one is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingMusicButton  : MonoBehaviour {
    Button onButton;
    Button offButton;

    // Use this for initialization
    void Start () {
        onButton = transform.Find("ON").GetComponentInChildren<Button>();
        offButton = transform.Find("OFF").GetComponentInChildren<Button>();

        onButton.onClick.AddListener(() => {
            // Clicking ON turns sound off, which hides ON and shows OFF.
            enableSound(false);
        });
        offButton.onClick.AddListener(() => {
            enableSound(true);
        });
        // Syncs the buttons with the stored setting on start; this also writes that same value
        // back through enableSound.
        enableSound(SoundButtonController.isSoundEnable());
    }

    private void enableSound(bool enableSound)
    {
        onButton.gameObject.SetActive (enableSound);
        offButton.gameObject.SetActive (!enableSound);
        SoundButtonController.enableSound(enableSound);
    }
}
