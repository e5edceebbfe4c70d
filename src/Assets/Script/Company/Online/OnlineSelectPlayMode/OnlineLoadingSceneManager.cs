/*
 * Loads the online flow's scenes by name, each after calling the project's
 * SceneManager.freeMemory. Unity's scene loader is written out in full because the unqualified
 * SceneManager here resolves to the project's own class.
 */
using UnityEngine.SceneManagement;

public static class OnlineSceneManager
{
    public static void loadSelectMode()
    {
        SceneManager.freeMemory();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Select Play Mode");
    }

    public static void loadLoading()
    {
        SceneManager.freeMemory();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
    }

    public static void loadCountdown()
    {
        SceneManager.freeMemory();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Countdown");
    }

    public static void loadSurvival()
    {
        SceneManager.freeMemory();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Survival");
    }
}
