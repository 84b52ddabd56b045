/*
 * Animator state behaviour that plays a clip each time its state is entered. It reuses the
 * animator's AudioSource, or adds a 3D one when the object has none, and caches it for later
 * entries.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundPlayerByAnimator : StateMachineBehaviour
{
    private AudioSource source;

    [SerializeField]
    private AudioMixerGroup mixerGroup = null;
    [SerializeField]
    private AudioClip clip = null;
    [SerializeField]
    private float volume = 1;
    [SerializeField]
    private Vector2 distance = new Vector2(100f, 500f);

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (clip != null)
        {
            if (source == null)
            {
                // An existing source is used as found, so the mixer group and distance settings
                // below apply only to a source created here.
                var _source = animator.GetComponent<AudioSource>();
                if (_source == null)
                {
                    _source = animator.gameObject.AddComponent<AudioSource>();
                    _source.outputAudioMixerGroup = mixerGroup;
                    _source.spatialBlend = 1;
                    _source.rolloffMode = AudioRolloffMode.Linear;
                    // Linear rolloff between distance.x and distance.y, which default to 100 and
                    // 500.
                    _source.minDistance = distance.x;
                    _source.maxDistance = distance.y;
                }
                source = _source;
            }
            // Halts the source's current playback before the clip starts.
            source.Stop();
            source.PlayOneShot(clip, volume);
        }
    }
}
