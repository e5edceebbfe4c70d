using UnityEngine;

public class OnlineCountdownScoreViewController : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {

    }
}
