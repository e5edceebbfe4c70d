// Stands in for the NGUI widgets that PELSAREXGlobal sets on the cross-promotion icon: components
// that only hold their values (nothing is drawn).
using UnityEngine;

public class UI2DSprite : MonoBehaviour
{
    public Sprite sprite2D;
}

public class UIButton : MonoBehaviour
{
    public Sprite normalSprite2D;
}

public class UILabel : MonoBehaviour
{
    public string text;
}
