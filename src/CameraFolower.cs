/*
 * Smoothly moves a camera rig toward a target transform each frame and keeps an audio listener's
 * local z tied to the rig's height. Following starts only after SetFolower is called. The first
 * call snaps the rig onto the target.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class CameraFolower : MonoBehaviour
{
    public AudioListener BattleAudioListener;
    [SerializeField]private Transform BattleAudioListenerTransform;
    [SerializeField]private Transform cameraTransform;
    private Transform cachedTr;
    private Transform transformToFolow;
    private bool folow;
    [SerializeField] private float speed = 1f;
    private float baseOffset;

    private void Awake()
    {
        // Stores the camera's world z negated, so a z of -10 gives 10.
        baseOffset = -cameraTransform.position.z;
        cachedTr = transform;
    }

    private void Update()
    {
        if (!folow)
        {
            return;
        }
        
        if (transformToFolow == null)
        {
            return;
        }

        // Each frame closes a deltaTime * speed share of the gap; assigning a Vector2 sets the
        // rig's z to 0.
        cachedTr.position = Vector2.Lerp(cachedTr.position, transformToFolow.position,
            Time.deltaTime * speed);
        
        // Listener local z is baseOffset plus rig y, so an offset of 10 at y 3 gives 13.
        BattleAudioListenerTransform.localPosition = new Vector3(0f, 0f, baseOffset + cachedTr.position.y);
    }

    public void SetFolower(Transform _transformToFolow)
    {
        folow = true;
        // Snaps only the first time; later calls just retarget, and the rig glides to the new
        // target.
        if (transformToFolow == null)
        {
            cachedTr.position = _transformToFolow.position;
        }
        transformToFolow = _transformToFolow;
    }
}
