using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Background music on one looping source and effects on another, with clips from Resources
/// "Sound/<name>".
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    private AudioSource m_Bgm = null;
    private AudioSource m_Effect = null;
    private string m_BgmName = null;

    //-----------------------------------------------------------------------
    private void Awake()
    {
        m_Bgm = gameObject.AddComponent<AudioSource>();
        m_Bgm.loop = true;
        m_Effect = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// The music already playing under that name goes on without a restart.
    /// </summary>
    public void PlayBGM(string name)
    {
        if (m_BgmName == name && m_Bgm.isPlaying)
        {
            return;
        }
        m_BgmName = name;
        m_Bgm.clip = Resources.Load<AudioClip>("Sound/" + name);
        m_Bgm.Play();
    }

    //-----------------------------------------------------------------------
    public void PlayBGMRandom(List<string> names)
    {
        PlayBGMRandom(names, false);
    }

    /// <summary>
    /// keepCurrent leaves a track of the list playing on, so a restarted stage keeps its music.
    /// </summary>
    public void PlayBGMRandom(List<string> names, bool keepCurrent)
    {
        if (keepCurrent && m_Bgm.isPlaying && names.Contains(m_BgmName))
        {
            return;
        }
        PlayBGM(names[Random.Range(0, names.Count)]);
    }

    //-----------------------------------------------------------------------
    public void PlayOneShot(string name)
    {
        PlayOneShot(name, 1f);
    }

    //-----------------------------------------------------------------------
    public void PlayOneShot(string name, float volume)
    {
        m_Effect.PlayOneShot(Resources.Load<AudioClip>("Sound/" + name), volume);
    }

    //-----------------------------------------------------------------------
    public void StopAllEffect()
    {
        m_Effect.Stop();
    }
}
