using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Needs an Image on the same object, whose sprite it switches between the two set sprites.
/// </summary>
public class ObjectSwitchImage : MonoBehaviour
{
    public Sprite type1Sprite;
    public Sprite type2Sprite;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void type1()
    {
        GetComponent<Image>().sprite = type1Sprite;
    }

    public void type2()
    {
        GetComponent<Image>().sprite = type2Sprite;
    }
}
