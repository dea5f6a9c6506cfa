/*
 * Keeps an AudioSource's mute state in line with a shared flag held by the PersistentValues
 * singleton, picking the sound-effects or the music flag by the serialized controller type. Start
 * copies the flag onto the source, and MuteAudio writes a new value to both the flag and the
 * source.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    private enum ControllerType
    {
        BGM,
        SOUNDS
    }
    [SerializeField]
    private ControllerType _controllerType;
    AudioSource source;
	// Use this for initialization
	void Start ()
    {
        source = GetComponent<AudioSource>();
        if (source != null)
        {
            if (_controllerType == ControllerType.SOUNDS)
            {
                source.mute = Singleton<PersistentValues>.Instance.isSoundMuted;
            }
            else if (_controllerType == ControllerType.BGM)
            {
                source.mute = Singleton<PersistentValues>.Instance.isBGMMuted;
            }
        }
	}

    /// <summary>
    /// If this object has no AudioSource, nothing is stored, so the shared flag stays unchanged.
    /// </summary>
    public void MuteAudio(bool Muted)
    {
        if(source == null)
        {
            source = GetComponent<AudioSource>();
        }
        if (source != null)
        {
            if (_controllerType == ControllerType.SOUNDS)
            {
                source.mute = Singleton<PersistentValues>.Instance.isSoundMuted = Muted;
            }
            else if (_controllerType == ControllerType.BGM)
            {
                source.mute = Singleton<PersistentValues>.Instance.isBGMMuted = Muted;
            }
        }
    }
}
