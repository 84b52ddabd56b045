using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(UnityEngine.UI.Image))]
public class DestroyOverTimeAlphaChange : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve curve;
    [SerializeField]
    private UnityEngine.UI.Image image;
    private float timeSinceStart = 0;
    // Start is called before the first frame update

    void Start()
    {
        // Lives exactly as long as the last curve key's time; the curve needs at least one key.
        Destroy(gameObject, curve.keys[curve.length - 1].time);
    }

    // Update is called once per frame
    void Update()
    {
        timeSinceStart += Time.deltaTime;
        // Only alpha comes from the curve; the tint is forced to white.
        Color color = new Color(1, 1, 1, curve.Evaluate(timeSinceStart));
        image.color = color;
    }
}
