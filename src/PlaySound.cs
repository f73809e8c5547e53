/*
 * Plays or stops one named sound through SoundManager, as background music when _bgm is set and as
 * an effect otherwise, and can start it whenever the object is enabled.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    [SerializeField]
    private bool _bgm;
    [SerializeField]
    private bool _onEnable;
    [SerializeField]
    private string _name = string.Empty;

    private void OnEnable()
    {
        if (_onEnable)
        {
            Play();
        }
    }

    public void Play()
    {
        if (_bgm)
        {
            SoundManager.PlayBgm(_name);
        }
        else
        {
            SoundManager.PlaySe(_name);
        }
    }

    public void Stop()
    {
        if (_bgm)
        {
            SoundManager.StopBgm();
        }
        else
        {
            SoundManager.StopSe(_name);
        }
    }
}
