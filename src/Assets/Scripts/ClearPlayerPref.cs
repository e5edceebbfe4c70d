/*
 * Deletes every saved PlayerPrefs value, reloads the active scene by build index, then asks the
 * application to quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClearPlayerPref : MonoBehaviour {

	public void clearPlayerPref(){
		PlayerPrefs.DeleteAll ();
		UnityEngine.SceneManagement.SceneManager.LoadScene (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex);
		Application.Quit ();
	}
}
