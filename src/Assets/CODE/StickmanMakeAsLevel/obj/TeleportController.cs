using UnityEngine;

public class TeleportController : MonoBehaviour
{
    TeleStation[] childs;
    // Start is called before the first frame update
    void Start()
    {
        // Sized to the child count at Start; children added later get no TeleStation.
        childs = new TeleStation[transform.childCount];
        for (int i = 0; i < this.transform.childCount; i++)
        {
            childs[i] = transform.GetChild(i).gameObject.AddComponent<TeleStation>();
        }
    }
}
