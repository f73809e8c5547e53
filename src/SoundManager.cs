/*
 * Plays music and sound effects through static calls backed by one SoundManager object, found or
 * created on demand and kept across scene loads. Clips come from a SoundPool asset in Resources:
 * music plays through one looping source, and each effect clip gets its own source. Those sources
 * are built on first access when none are assigned in the Inspector. Volume and mute settings are
 * stored in PlayerPrefs and pushed onto the sources by Initialize, which Awake runs.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Loaded once from Resources on first use and shared by every call.
    /// </summary>
    private static SoundPool _soundPool = null;
    private static SoundManager _instance;

    [SerializeField]
    private AudioSource _bgmSource;
    /// <summary>
    /// Parent of the effect sources created at runtime; it isn't serialized, so a fresh instance
    /// builds it on demand.
    /// </summary>
    private Transform _seParent;
    /// <summary>
    /// When empty, SeSources fills this with one source per SoundPool effect clip; an array
    /// assigned in the Inspector is used as it is.
    /// </summary>
    [SerializeField]
    private AudioSource[] _seSources;

    public static class Volume
    {
        private const string BgmKey = "SoundManager.Volume.BgmKey";
        private const string SeKey = "SoundManager.Volume.SeKey";

        /// <summary>
        /// Reads default to 1 when never saved; the setter applies the value to the music source,
        /// creating that source if needed, then persists it.
        /// </summary>
        public static float Bgm
        {
            get
            {
                return PlayerPrefs.GetFloat(BgmKey, 1.0f);
            }
            set
            {
                BgmSource.volume = value;
                PlayerPrefs.SetFloat(BgmKey, value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Applies one volume to every effect source, which can build all of them on the first
        /// call.
        /// </summary>
        public static float Se
        {
            get
            {
                return PlayerPrefs.GetFloat(SeKey, 1.0f);
            }
            set
            {
                for (int i = 0, max = SoundManager.SeSources.Length; i < max; i++)
                {
                    SeSources[i].volume = value;
                }
                PlayerPrefs.SetFloat(SeKey, value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Reassigns each stored value to itself so that the setters push it onto the sources.
        /// </summary>
        public static void Initialize()
        {
            Bgm = Bgm;
            Se = Se;
        }
    }

    public static class Mute
    {
        private const string BgmKey = "SoundManager.Mute.BgmKey";
        private const string SeKey = "SoundManager.Mute.SeKey";

        /// <summary>
        /// Stored as 1 for muted and 0 otherwise; the default is unmuted.
        /// </summary>
        public static bool Bgm
        {
            get
            {
                return PlayerPrefs.GetInt(BgmKey, 0) == 1;
            }
            set
            {
                BgmSource.mute = value;
                PlayerPrefs.SetInt(BgmKey, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public static bool Se
        {
            get
            {
                return PlayerPrefs.GetInt(SeKey, 0) == 1;
            }
            set
            {
                for (int i = 0, max = SoundManager.SeSources.Length; i < max; i++)
                {
                    SeSources[i].mute = value;
                }
                PlayerPrefs.SetInt(SeKey, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public static void Initialize()
        {
            Bgm = Bgm;
            Se = Se;
        }
    }

    public static void Initialize()
    {
        Volume.Initialize();
        Mute.Initialize();
    }

    void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Loaded from Resources by the type name, so the asset must be named SoundPool inside a
    /// Resources folder; the result is null when no such asset exists.
    /// </summary>
    private static SoundPool SoundPool
    {
        get
        {
            if (_soundPool == null)
            {
                _soundPool = Resources.Load<SoundPool>(typeof(SoundPool).Name);
            }
            return _soundPool;
        }
    }

    /// <summary>
    /// Uses the scene's SoundManager when one exists, and otherwise creates one that also carries
    /// an AudioListener. DontDestroyOnLoad is applied only while the application is playing.
    /// </summary>
    private static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundManager>();
                if (_instance == null)
                {
                    var gameObject = new GameObject(typeof(SoundManager).Name);
                    _instance = gameObject.AddComponent<SoundManager>();
                    gameObject.AddComponent<AudioListener>();
                }
                if (Application.isPlaying && _instance != null)
                {
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Creates a named object, parented only when a parent is given.
    /// </summary>
    private static GameObject CreateGameObject(string name, Transform parent = null)
    {
        var obj = new GameObject(name);
        if (parent != null)
        {
            obj.transform.SetParent(parent);
        }
        return obj;
    }

    static T CreateComponent<T>(string name, Transform parent = null) where T : Component
    {
        return CreateGameObject(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Created under the manager on demand, set to loop and not to play on awake.
    /// </summary>
    static AudioSource BgmSource
    {
        get
        {
            if (Instance._bgmSource == null)
            {
                Instance._bgmSource = CreateComponent<AudioSource>("Bgm", Instance.transform);
                Instance._bgmSource.loop = true;
                Instance._bgmSource.playOnAwake = false;
            }
            return Instance._bgmSource;
        }
    }

    /// <summary>
    /// Example: a SoundPool with three effect clips yields three child sources under "Se", each
    /// named after its clip.
    /// </summary>
    public static AudioSource[] SeSources
    {
        get
        {
            if (Instance._seSources == null || Instance._seSources.Length == 0)
            {
                if (Instance._seParent == null)
                {
                    Instance._seParent = CreateGameObject("Se", Instance.transform).transform;
                }
                Instance._seSources = new AudioSource[SoundPool.Se.Length];
                for (int i = 0, max = Instance._seSources.Length; i < max; i++)
                {
                    Instance._seSources[i] = CreateComponent<AudioSource>(SoundPool.Se[i].name, Instance._seParent);
                    Instance._seSources[i].clip = SoundPool.Se[i];
                    Instance._seSources[i].loop = false;
                    Instance._seSources[i].playOnAwake = false;
                }
            }
            return Instance._seSources;
        }
    }

    /// <summary>
    /// Requesting the clip that is already loaded returns without restarting it; a name with no
    /// matching clip leaves the current music untouched.
    /// </summary>
    public static void PlayBgm(string name)
    {
        //音楽が流れてないと聞こえないので
        Volume.Bgm = 1.0f;

        if(BgmSource.clip != null && BgmSource.clip.name == name)
        {
            return;
        }

        for (int i = 0, max = SoundPool.Bgm.Length; i < max; i++)
        {
            if(SoundPool.Bgm[i].name == name)
            {
                BgmSource.Stop();
                BgmSource.clip = SoundPool.Bgm[i];
                BgmSource.Play();
                break;
            }
        }
    }

    /// <summary>
    /// Plays the first source whose clip name matches; since each clip has its own source, a repeat
    /// call restarts that effect. loop is set after Play and stays on the source for later plays.
    /// </summary>
    public static void PlaySe(string name,bool loop = false)
    {
        for (int i = 0, max = SeSources.Length; i < max; i++)
        {
            if(SeSources[i].clip.name == name)
            {
                SeSources[i].Play();
                SeSources[i].loop = loop;
                break;
            }
        }
    }

    public static void StopBgm()
    {
        BgmSource.Stop();
    }

    public static void StopSe()
    {
        for (int i = 0, max = SeSources.Length; i < max; i++)
        {
            SeSources[i].Stop();
        }
    }

    /// <summary>
    /// Stops only the first source whose clip name matches.
    /// </summary>
    public static void StopSe(string name)
    {
        for (int i = 0, max = SeSources.Length; i < max; i++)
        {
            if (SeSources[i].clip.name == name)
            {
                SeSources[i].Stop();
                break;
            }
        }
    }
}
