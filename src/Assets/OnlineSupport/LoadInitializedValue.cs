/*
 * Sends the player back to mode selection when no pairing information exists.
 */
using UnityEngine;

public class LoadInitializedValue : MonoBehaviour
{
    void Awake()
    {
        if (OnlineLoadingCommunicate.pairedInformation==null)
            OnlineSceneManager.loadSelectMode();
    }
}
