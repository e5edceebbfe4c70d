/*
 * Shows or hides a popup by switching its own GameObject active.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
    public void show()
    {
        gameObject.SetActive(true);
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }
}
