/*
 * Asset holding the music and effect clip lists that SoundManager loads from Resources and
 * searches by name.
 */
using UnityEngine;

public class SoundPool : ScriptableObject
{
    [SerializeField]
    private AudioClip[] _bgm;
    public AudioClip[] Bgm
    {
        get
        {
            return _bgm;
        }
    }

    [SerializeField]
    private AudioClip[] _se;
    public AudioClip[] Se
    {
        get
        {
            return _se;
        }
    }
}
