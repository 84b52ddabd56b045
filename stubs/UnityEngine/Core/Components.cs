// Stand-in for the Unity engine's built-in components. Nothing is rendered or played: renderers,
// cameras and audio keep their settings, the Animator keeps its parameters, and 2D physics finds no
// contact (contacts are the engine's part; a test that needs one calls the handler as the engine would).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material materialField;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return materialField; }
            set { materialField = value; }
        }

        /// <summary>The renderer's own copy of its material, made on first use as the engine does.</summary>
        public Material material
        {
            get
            {
                if (materialField == null || !ownMaterial)
                {
                    materialField = materialField == null ? new Material((Shader)null) : new Material(materialField);
                    ownMaterial = true;
                }
                return materialField;
            }
            set
            {
                materialField = value;
                ownMaterial = true;
            }
        }

        private bool ownMaterial;

        /// <summary>
        /// A zero-size box at the transform's position, where Unity bounds the drawn mesh or sprite
        /// in world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public int sortingOrder { get; set; }

        /// <summary>
        /// Leaves the block untouched, where Unity fills it with the renderer's current overrides;
        /// SetPropertyBlock below likewise applies nothing.
        /// </summary>
        public void GetPropertyBlock(MaterialPropertyBlock block)
        {
        }

        public void SetPropertyBlock(MaterialPropertyBlock block)
        {
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public bool flipX { get; set; }

        public bool flipY { get; set; }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Returns whatever camera FindObjectOfType finds and ignores tags, where Unity picks the
        /// first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        public float orthographicSize { get; set; } = 5f;

        public bool orthographic { get; set; } = true;

        /// <summary>Viewport of an orthographic camera looking down the z axis at its own position.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            // Always treats the camera as orthographic, whatever the orthographic flag says, and
            // ignores its rotation; z is the raw offset, where Unity gives the distance from the
            // camera.
            float aspect = (float)Screen.width / Screen.height;
            Vector3 local = position - transform.position;
            return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }

    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool mute { get; set; }

        public bool playOnAwake { get; set; } = true;

        public float spatialBlend { get; set; }

        public float minDistance { get; set; } = 1f;

        public float maxDistance { get; set; } = 500f;

        public AudioRolloffMode rolloffMode { get; set; }

        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying turns true for any clip that is set and stays true until Stop or Pause, since
        /// nothing ever plays to an end; PlayOneShot below plays nothing and leaves isPlaying
        /// unchanged.
        /// </summary>
        public void Play() => isPlaying = clip != null;

        public void Stop() => isPlaying = false;

        public void Pause() => isPlaying = false;

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    /// <summary>Keeps the parameters the game sets; states and their behaviours belong to assets that are not here.</summary>
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        private readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>
        /// Uses string.GetHashCode, so ids differ from Unity's fixed hashes and, on .NET Core,
        /// change from one run to the next.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();

        public void SetTrigger(string name) => parameters[StringToHash(name)] = true;

        public void SetTrigger(int id) => parameters[id] = true;

        public void ResetTrigger(string name) => parameters[StringToHash(name)] = false;

        public void ResetTrigger(int id) => parameters[id] = false;

        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;

        public void SetBool(int id, bool value) => parameters[id] = value;

        public bool GetBool(string name) => parameters.TryGetValue(StringToHash(name), out object v) && (bool)v;

        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;

        public void SetInteger(int id, int value) => parameters[id] = value;

        public int GetInteger(string name) => parameters.TryGetValue(StringToHash(name), out object v) ? (int)v : 0;

        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;

        public void SetFloat(int id, float value) => parameters[id] = value;

        public float GetFloat(string name) => parameters.TryGetValue(StringToHash(name), out object v) ? (float)v : 0f;

        /// <summary>The state behaviour of the given type, made once per Animator as a state would carry it.</summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            // When no behaviour of the type exists, one is made, where Unity returns null.
            T found = behaviours.Find(b => b is T) as T;
            if (found == null)
            {
                found = ScriptableObject.CreateInstance<T>();
                behaviours.Add(found);
            }
            return found;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public Vector2 offset { get; set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; set; }

        public GameObject gameObject => collider?.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }

        public Vector2 point { get; set; }

        public Transform transform => collider?.transform;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => default(RaycastHit2D);
    }

    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }

        public int sortingOrder { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        private float alpha = 1f;

        public bool cull { get; set; }

        public void SetAlpha(float value) => alpha = value;

        public float GetAlpha() => alpha;

        public Color GetColor() => new Color(1f, 1f, 1f, alpha);

        /// <summary>
        /// Keeps only the alpha, and GetColor gives white with that alpha, where Unity keeps the
        /// whole color.
        /// </summary>
        public void SetColor(Color color) => alpha = color.a;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Returns the world point unchanged and ignores the camera, where Unity projects it into
        /// screen pixels.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }
}
