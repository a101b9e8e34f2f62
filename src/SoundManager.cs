/*
 * Plays effect clips either on the singleton's own AudioSource or on a new temporary GameObject
 * for each call.
 */
using UnityEngine;

/// <summary>
/// 音效：Play 在本物体的 AudioSource 上播放一次；静态 PlaySound 新建一个 AudioSource 播放（不循环的播完销毁）。
/// </summary>
public class SoundManager : UnitySingleton<SoundManager>
{
    public AudioSource Source;

    protected override void Awake()
    {
        base.Awake();
        // Awake uses the inspector source, else one on this object, else adds one, so Play always
        // has a source to use.
        if (Source == null)
        {
            Source = GetComponent<AudioSource>();
        }
        if (Source == null)
        {
            Source = gameObject.AddComponent<AudioSource>();
        }
    }

    public void Play(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        Source.PlayOneShot(clip);
    }

    public static AudioSource PlaySound(AudioClip clip, bool loop, float volume)
    {
        if (clip == null)
        {
            return null;
        }

        var go = new GameObject("Sound_" + clip.name);
        var source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        source.volume = volume;
        source.Play();
        if (!loop)
        {
            // The object is destroyed after the clip's length. Looping sources are left to the
            // caller, who gets the AudioSource back.
            Destroy(go, clip.length);
        }
        return source;
    }
}
