using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the root canvas: tells the UI which way the screen is held and announces changes.
/// Its RectTransform is the canvas size.
/// </summary>
public class UIRoot : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so layouts can read the orientation from their own Awake.
    /// </summary>
    public static UIRoot Instance { get; private set; }

    /// <summary>
    /// Raised from Update when the orientation flips; OnPostChangeOrientation follows once every
    /// layout has had OnChangeOrientation.
    /// </summary>
    public static event Callbacks.DeviceOrientationCallback OnChangeOrientation;
    public static event Callbacks.DeviceOrientationCallback OnPostChangeOrientation;

    [SerializeField] private CanvasScaler scaler;
    [SerializeField] private AudioListener mainAudioListener;

    public Orientation CurrentOrientation { get; private set; }

    public CanvasScaler Scaler
    {
        get { return scaler; }
    }

    /// <summary>
    /// The menu's listener; battle scenes switch it off while theirs is in use.
    /// </summary>
    public AudioListener MainAudioListener
    {
        get { return mainAudioListener; }
    }

    private void Awake()
    {
        Instance = this;
        if (scaler == null)
        {
            scaler = GetComponent<CanvasScaler>();
        }
        if (mainAudioListener == null)
        {
            mainAudioListener = FindObjectOfType<AudioListener>();
        }
        CurrentOrientation = ReadOrientation();
    }

    private void Update()
    {
        Orientation orientation = ReadOrientation();
        if (orientation == CurrentOrientation)
        {
            return;
        }
        CurrentOrientation = orientation;
        if (OnChangeOrientation != null)
        {
            OnChangeOrientation(orientation);
        }
        if (OnPostChangeOrientation != null)
        {
            OnPostChangeOrientation(orientation);
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// A square screen counts as landscape.
    /// </summary>
    private static Orientation ReadOrientation()
    {
        return Screen.width >= Screen.height ? Orientation.Landscape : Orientation.Portrait;
    }
}
