/*
 * Draws a dotted throw preview. preview places the dots along start + force·t + gravity·t²/2
 * across previewTime, shrinking and fading them by scaleCurve and colorCurve. hide switches the
 * whole guide off. The dots property builds the dots lazily and builds a new set whenever
 * numberOfDot differs from the current count.
 */
using UnityEngine;

public class BowGuideController : MonoBehaviour
{
    public Transform dotPrefab;
    public int numberOfDot;
    public float previewTime;
    public AnimationCurve scaleCurve;
    public AnimationCurve colorCurve;

    public Transform[] _dots;
    private Transform[] dots
    {
        get
        {
            if (_dots == null || _dots.Length != numberOfDot)
            {
                _dots = new Transform[numberOfDot];

                for (int i = 0; i < numberOfDot; i++)
                {
                    _dots[i] = Instantiate(dotPrefab, transform, false);
                    _dots[i].gameObject.SetActive(true);
                }
            }

            return _dots;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    public void preview(Vector2 force, Vector2 gravity, Color color)
    {
        var _dots = dots;


        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        // Spreads times so the last dot lands at previewTime: 5 dots over 1 s give 0.25 s steps.
        // numberOfDot must be above 1.
        float step = previewTime / (numberOfDot - 1);

        Vector3 start = transform.position;
        for (int i = 0; i < _dots.Length; i++)
        {
            float t = i * step;
            _dots[i].transform.position = start + new Vector3(force.x * t + gravity.x * t * t / 2, force.y * t + gravity.y * t * t / 2, 0);

            // delta runs from 0 to 1 along the dots and samples both curves; the final alpha is
            // the given alpha times colorCurve.
            var delta = (i/(_dots.Length - 1f));
            float scale = scaleCurve.Evaluate(delta);
            _dots[i].transform.localScale = new Vector3(scale, scale, scale);

            var renderer = _dots[i].transform.GetComponentInChildren<SpriteRenderer>();
            Color newColor = new Color(color.r, color.g, color.b, color.a * colorCurve.Evaluate(delta));
            renderer.color = newColor;
        }
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }
}
