/*
 * Keeps one persistent audio manager that plays looping background music on its own AudioSource
 * and, while a per-scene player exists, plays run and jump sounds on two child sources. Clips are
 * cached in a dictionary keyed by AudioName. The main-menu clip is loaded asynchronously in Init,
 * the race track can be pushed in through AddClipToDict, and the others are fetched on demand by
 * LoadMusicClip from assets ResourceManager already holds. InitRunMusicPlayer must run before
 * PlayAudioEffect can make any sound. ClearEffectPlayer tears that player down and resets the
 * run-loop flag, so the next scene assigns its run clip again.
 */
using UnityEngine;
using System.Collections.Generic;


public class AudioManager : MonoBehaviour {

    public enum AudioName {
        None = 0,
        /// <summary>
        /// 游戏中背景音乐
        /// </summary>
        InCombat = 1,
        /// <summary>
        /// 非游戏内背景音乐
        /// </summary>
        OutOfCombat = 2,
        /// <summary>
        /// 移动音效
        /// </summary>
        RunEffect = 3,
        /// <summary>
        /// 跳跃音效
        /// </summary>
        JumpEffect = 4,
    }


    /// <summary>
    /// Set in Awake by the one copy that survives.
    /// </summary>
    public static AudioManager Instance;

    private AudioSource _audioSource;    //背景音乐播放器
    private Dictionary<AudioName, AudioClip> _audioNameToClipDict = new Dictionary<AudioName, AudioClip>();
    private Transform _cacheTran;

    private GameObject _audioPlayerObj;//每一个跑酷场景内部动态创建一个音源组件播放器
    private AudioSource _runMusicSource;
    private AudioSource _audioEffectSource;
    /// <summary>
    /// True once the run clip has been assigned to _runMusicSource and started; after that
    /// PlayAudioEffect only pauses or unpauses it. ClearEffectPlayer sets it back to false.
    /// </summary>
    private bool _isRunMusicSeted;


    void Awake() {
        // When another AudioManager already exists, this one destroys its GameObject and returns
        // before Init, so the first one is kept across scene loads.
        if (FindObjectsOfType(typeof(AudioManager)).Length > 1) {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;

        Init();
    }

    /// <summary>
    /// The background source is created looping at volume 0.2. The load callback stores or replaces
    /// the OutOfCombat clip and starts it, so music begins whenever the asset arrives.
    /// </summary>
    public void Init() {
        _cacheTran = transform;
        _audioSource = gameObject.AddComponent<AudioSource>();
        _audioSource.volume = 0.2f;
        _audioSource.loop = true;

        //OnlyPlayDefaultMusic
        ResourceManager.Instance.LoadAsset("Music/Main/MainBgMusic", o => {
            if (_audioNameToClipDict.ContainsKey(AudioName.OutOfCombat)) {
                _audioNameToClipDict[AudioName.OutOfCombat] = o as AudioClip;
            } else {
                _audioNameToClipDict.Add(AudioName.OutOfCombat, o as AudioClip);
            }
            _audioSource.clip = _audioNameToClipDict[AudioName.OutOfCombat];
            _audioSource.Play();
        }, false, false);
    }

    public void PlayMusic(AudioName audioName, float volume = 0.2f) {
        if (GameDefine.isShowLog) {
            Log.Debug("播放音效" + audioName.ToString());
        }

        // Execution does not return here; it continues into the dictionary lookup below.
        if (audioName == AudioName.None) {
            _audioSource.clip = null;
            _audioSource.Pause();
        }

        if (_audioNameToClipDict != null) {
            if (_audioNameToClipDict.ContainsKey(audioName)) {
                _audioSource.clip = _audioNameToClipDict[audioName];
                _audioSource.Play();
            } else {
                // LoadMusicClip is synchronous and only finds clips that are already loaded; if
                // the clip is absent, nothing is played and the source keeps its current clip.
                LoadMusicClip(audioName);
                if (_audioNameToClipDict.ContainsKey(audioName)) {
                    _audioSource.clip = _audioNameToClipDict[audioName];
                    _audioSource.Play();
                }
            }
        }
    }

    public void PlayAudioEffect(bool isPlay, AudioName audioName, float audioVolume = 0.2f) {
        // The run sound uses the dedicated looping source. The first call that finds the clip sets
        // the volume and clip and starts it, and every call then pauses or unpauses it by isPlay,
        // so the loop is toggled rather than restarted.
        if (audioName == AudioName.RunEffect && _runMusicSource != null) {
            if (!_audioNameToClipDict.ContainsKey(audioName)) {
                LoadMusicClip(audioName);
            }
            if (_audioNameToClipDict.ContainsKey(audioName) && !_isRunMusicSeted) {
                _runMusicSource.volume = audioVolume;
                _runMusicSource.clip = _audioNameToClipDict[audioName];
                _isRunMusicSeted = true;
                _runMusicSource.Play();
            }
            if (isPlay) {
                _runMusicSource.UnPause();
            }
            else {
                _runMusicSource.Pause();
            }
        }
        else {
            // Other names are played with PlayOneShot, so repeated jumps can overlap, and isPlay
            // false plays nothing. Without an effect source they stay silent, though the branch
            // below still tries to cache the clip.
            if (_audioNameToClipDict.ContainsKey(audioName) && _audioEffectSource != null) {
                if (isPlay) {
                    _audioEffectSource.PlayOneShot(_audioNameToClipDict[audioName], audioVolume);
                }
            }
            else {
                LoadMusicClip(audioName);
                if (isPlay && _audioEffectSource != null && _audioNameToClipDict.ContainsKey(audioName)) {
                    _audioEffectSource.PlayOneShot(_audioNameToClipDict[audioName], audioVolume);
                }
            }
        }
    }

    /// <summary>
    /// Adds a clip only when ResourceManager already holds the asset at the mapped path. It never
    /// starts a load, and a null result leaves the dictionary unchanged, so later calls try again.
    /// </summary>
    private void LoadMusicClip(AudioName name) {
        if (_audioNameToClipDict.ContainsKey(name)) {
            return;
        }
        var clip = ResourceManager.Instance.GetExistsAsset(GetClipPathByType(name)) as AudioClip;
        if (clip != null) {
            _audioNameToClipDict.Add(name, clip);
        }
    }

    /// <summary>
    /// Any path containing "RaceBgMusic" fills the InCombat slot and replaces an earlier clip
    /// there; other paths and objects that are not AudioClips are ignored.
    /// </summary>
    public void AddClipToDict(string clipPath, UnityEngine.Object obj) {
        var audioName = AudioName.None;
        var clip = obj as AudioClip;
        if (clipPath.Contains("RaceBgMusic")) {
            audioName = AudioName.InCombat;
        }

        if (audioName != AudioName.None && clip != null) {
            if (_audioNameToClipDict.ContainsKey(audioName)) {
                _audioNameToClipDict[audioName] = clip;
            } else {
                _audioNameToClipDict.Add(audioName, clip);
            }
        }
    }

    /// <summary>
    /// None and any unlisted name give an empty path.
    /// </summary>
    private string GetClipPathByType(AudioName name) {
        var path = string.Empty;
        switch (name) {
            case AudioName.InCombat:
                path = "Music/Race/RaceBgMusic";
                break;
            case AudioName.JumpEffect:
                path = "Music/Race/JumpMusic";
                break;
            case AudioName.OutOfCombat:
                path = "Music/Main/MainBgMusic";
                break;
            case AudioName.RunEffect:
                path = "Music/Race/RunMusic";
                break;
        }
        return path;
    }

    /// <summary>
    /// Returns early if the player already exists, so repeated calls keep the first one. Otherwise
    /// it creates an unparented root at the world origin with two children: an effect source at
    /// full volume and a looping run source.
    /// </summary>
    public void InitRunMusicPlayer() {
        if (_audioPlayerObj != null) {
            return;
        }
        _audioPlayerObj = new GameObject("AudioPlayer");
        _audioPlayerObj.transform.SetParent(null);
        _audioPlayerObj.transform.position = Vector3.zero;//要还原到没有偏移之前（自己设置）

        GameObject audioEffect = new GameObject("AudioEffectPlayer");
        audioEffect.transform.SetParent(_audioPlayerObj.transform);
        _audioEffectSource = audioEffect.AddComponent<AudioSource>();
        _audioEffectSource.volume = 1f;

        audioEffect = new GameObject("RunMusicPlay");
        audioEffect.transform.SetParent(_audioPlayerObj.transform);
        _runMusicSource = audioEffect.AddComponent<AudioSource>();
        _runMusicSource.loop = true;
    }

    /// <summary>
    /// Destroying the root also removes both child sources; the nulled references make
    /// PlayAudioEffect skip them until InitRunMusicPlayer runs again.
    /// </summary>
    public void ClearEffectPlayer() {
        if (_audioPlayerObj != null) {
            Destroy(_audioPlayerObj);
        }
        _audioPlayerObj = null;
        _audioEffectSource = null;
        _runMusicSource = null;
        _isRunMusicSeted = false;
    }
}
