using UnityEngine;

public class DoNotDestroyOnLoad : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        // Only root objects are kept across scene loads.
        DontDestroyOnLoad(gameObject);
    }
}
