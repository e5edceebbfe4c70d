using UnityEngine;

/// <summary>
/// Reparents itself to the enclosing Canvas and removes itself once its particles have finished.
/// </summary>
public class BottleBreakAnimation : MonoBehaviour
{
    ParticleSystem particle;
    // Start is called before the first frame update
    void Start()
    {
        particle = GetComponentInChildren<ParticleSystem>(true);
        transform.SetParent(GetComponentInParent<Canvas>().transform);
    }

    // Update is called once per frame
    void Update()
    {
        if (!particle.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
