/*
 * Wraps scene loading for the game's main scenes, and most loads first run freeMemory. Bare
 * SceneManager in this project names this class, so Unity's loader is written out in full.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneManager{
	public static void playingScene(){
		freeMemory ();
		// Left-handed players get PlayingScene, all others PlayingSceneRight.
		if (GamePref.isLeftHand ())
			UnityEngine.SceneManagement.SceneManager.LoadScene ("PlayingScene");
		else
			UnityEngine.SceneManagement.SceneManager.LoadScene ("PlayingSceneRight");
	}
	public static void startMenu(){
		freeMemory ();
		UnityEngine.SceneManagement.SceneManager.LoadScene ("StartScene");
	}
	public static void twoPlayer(){
		freeMemory ();
		UnityEngine.SceneManagement.SceneManager.LoadScene ("TwoPlayer");
	}
	public static void onlinePlay(){
		freeMemory ();
		UnityEngine.SceneManagement.SceneManager.LoadScene ("OnlinePlay");
	}

	public static void resetCurrentScene(){
		// Reloads without freeMemory, so a paused timeScale of 0 carries into the reloaded scene.
		UnityEngine.SceneManagement.SceneManager.LoadScene (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex);
	}

	public static void freeMemory () {
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
		// Resets timeScale so a scene left while paused starts running.
		Time.timeScale = 1;
	}
}
