using UnityEngine;

public class PauseMenuController : MonoBehaviour {
	// Use this for initialization
	void Start () {

	}

	/// <summary>
	/// Restores normal time whenever the menu is hidden or destroyed.
	/// </summary>
	void OnDisable(){
		Time.timeScale = 1;
	}
	/// <summary>
	/// Freezes the game while the pause menu is active.
	/// </summary>
	void OnEnable(){
		Time.timeScale = 0;
	}
}
