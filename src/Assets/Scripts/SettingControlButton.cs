/*
 * Toggles the stored left-hand setting with two buttons, showing only the one that matches the
 * current choice. If enabled for it, the script reloads the playing scene when it is disabled
 * after a change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingControlButton : MonoBehaviour {
    bool changed;
    public bool resetScene = false;

    Button leftButton;
	Button rightButton;
	// Use this for initialization
	void Start () {
		leftButton = transform.Find ("HandLeft").GetComponentInChildren<Button> ();
		rightButton = transform.Find ("HandRight").GetComponentInChildren<Button> ();

		leftButton.onClick.AddListener(() => {
			// The visible button shows the current side, so clicking the left one switches to
			// right.
			setLeftHand(false);
		});
		rightButton.onClick.AddListener(() => {
			setLeftHand(true);
		});
		setLeftHand(GamePref.isLeftHand ());
        // Cleared after the initial sync so only user clicks count as a change.
        changed = false;
    }

	public void setLeftHand(bool left){
		GamePref.setLeftHand (left);
		leftButton.gameObject.SetActive (left);
		rightButton.gameObject.SetActive (!left);
        changed = true;
    }

    void OnDisable()
    {
        // Reloading on close applies the new hand layout, since playingScene picks the scene by
        // hand.
        if (resetScene && changed)
            SceneManager.playingScene();
    }
}
