/*
 * Plays background music, sound effects and voice lines from Resources, caching each loaded clip
 * under the name it was requested with and keeping one mute state per channel in PlayerPrefs.
 * Effects and voices run on pooled GameObjects. A play call reuses the first inactive one or
 * creates a new one, and a coroutine deactivates it after the clip's length so it counts as free
 * again. Mute and recover calls write 0 or the default volume both to the live sources and to
 * PlayerPrefs, and every later play reads its starting volume back from PlayerPrefs. Every created
 * audio object survives scene loads, as does the manager itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : Singleton<AudioManager>
{
    /// <summary>
    /// Clip cache shared by all three channels and keyed by the name passed to PlayBGM, PlayEffect
    /// or PlayVoice, so a name used on two channels gets whichever clip was loaded first.
    /// </summary>
    private Dictionary<string, AudioClip> dicAudio = new Dictionary<string, AudioClip>();
    // 当前场景存在的BGM
    private GameObject objBGM = null;
    // 正在播放的音效池
    private List<AudioData> listEffectPool = new List<AudioData>();
    /// <summary>
    /// Voice slots, pooled the same way as effects; a slot is free when its GameObject is inactive.
    /// </summary>
    private List<AudioData> listVoicePool = new List<AudioData>();
    // Each pooled object's pending free; a sound stopped early drops it, so it can't cut off the next sound in the slot
    private Dictionary<GameObject, Coroutine> dicFreeSlot = new Dictionary<GameObject, Coroutine>();
    //是否静音
    private bool muteBGM = false;
    private bool muteEffect = false;
    private bool muteVoice = false;

    /// <summary>
    /// When set, both Awake and OnClickVoice force the voice channel back to muted after they run.
    /// </summary>
    public bool muteVoiceForever = false;

    //默认声音大小
    private float defaultBGMVolume = 0.4f;
    private float defaultEffectVolume = 1;
    private float defaultVoiceVolume = 1;

    void Awake()
    {
        //第二次实例化“自己”，销毁掉，只保留一个实例
        if (Instance.gameObject != gameObject)
        {
            // A second copy is destroyed before it can touch PlayerPrefs, and the return keeps the
            // rest of Awake from running on it.
            Destroy(gameObject);
            return;
        }
        // Keeps the manager, its coroutines and its caches alive across scene loads.
        DontDestroyOnLoad(gameObject);

        if (!PlayerPrefs.HasKey("BGMVolume"))
            PlayerPrefs.SetFloat("BGMVolume", defaultBGMVolume);
        // A stored 0.4 gives muteBGM false and a stored 0 gives true; any stored value other than
        // exactly 0.4 also counts as muted.
        muteBGM = PlayerPrefs.GetFloat("BGMVolume") == defaultBGMVolume ? false : true;

        if (!PlayerPrefs.HasKey("EffectVolume"))
            PlayerPrefs.SetFloat("EffectVolume", defaultEffectVolume);
        muteEffect = PlayerPrefs.GetFloat("EffectVolume") == defaultEffectVolume ? false : true;

        if (!PlayerPrefs.HasKey("VoiceVolume"))
            PlayerPrefs.SetFloat("VoiceVolume", defaultVoiceVolume);
        muteVoice = PlayerPrefs.GetFloat("VoiceVolume") == defaultVoiceVolume ? false : true;

        // Runs after the flags are loaded, so MuteVoice's early return sees the stored state; when
        // voice was unmuted it also stores 0, so the next launch starts muted too.
        if (muteVoiceForever)
            MuteVoice();
    }

    #region 静音和开关音频播放

    public bool IsMuteBGM()
    {
        return muteBGM;
    }

    public bool IsMuteEffect()
    {
        return muteEffect;
    }

    public bool IsMuteVoice()
    {
        return muteVoice;
    }

    //BGM按钮
    public void OnClickBGM()
    {
        // The current flag picks the direction, and either direction also updates PlayerPrefs.
        if (muteBGM)
        {
            RecoverBGM();
        }
        else
        {
            MuteBGM();
        }
    }

    //Effect按钮
    public void OnClickEffect()
    {
        if (muteEffect)
        {
            RecoverEffect();
        }
        else
        {
            MuteEffect();
        }
    }

    //Voice按钮
    public void OnClickVoice()
    {
        if (muteVoice)
        {
            RecoverVoice();
        }
        else
        {
            MuteVoice();
        }

        // Re-mutes straight after a recover, so with muteVoiceForever set the button never leaves
        // voice audible.
        if (muteVoiceForever)
            MuteVoice();
    }

    //使BGM静音
    public void MuteBGM()
    {
        // The early return keeps a repeat call from rewriting PlayerPrefs.
        if (muteBGM)
            return;
        muteBGM = true;
        // objBGM stays null until the first PlayBGM, so muting before then only stores 0 for that
        // play to read.
        if (objBGM != null)
            objBGM.GetComponent<AudioSource>().volume = 0;
        PlayerPrefs.SetFloat("BGMVolume", 0);
    }

    //使Effect静音
    public void MuteEffect()
    {
        if (muteEffect)
            return;
        muteEffect = true;
        // Only pooled sources are changed here; effects started later also begin at 0 because each
        // play reads EffectVolume.
        foreach (AudioData tempData in listEffectPool)
        {
            tempData.audio.volume = 0;
        }
        PlayerPrefs.SetFloat("EffectVolume", 0);
    }

    //使Voice静音
    public void MuteVoice()
    {
        if (muteVoice)
            return;
        muteVoice = true;
        foreach (AudioData tempData in listVoicePool)
        {
            tempData.audio.volume = 0;
        }
        PlayerPrefs.SetFloat("VoiceVolume", 0);
    }

    //恢复BGM
    public void RecoverBGM()
    {
        // Unlike the mute methods there is no early return, so calling this while unmuted just
        // rewrites the same values.
        muteBGM = false;
        if (objBGM != null)
            objBGM.GetComponent<AudioSource>().volume = defaultBGMVolume;
        PlayerPrefs.SetFloat("BGMVolume", defaultBGMVolume);
    }

    //恢复Effect
    public void RecoverEffect()
    {
        muteEffect = false;
        foreach (AudioData tempData in listEffectPool)
        {
            tempData.audio.volume = defaultEffectVolume;
        }
        PlayerPrefs.SetFloat("EffectVolume", defaultEffectVolume);
    }

    //恢复Voice
    public void RecoverVoice()
    {
        muteVoice = false;
        foreach (AudioData tempData in listVoicePool)
        {
            tempData.audio.volume = defaultVoiceVolume;
        }
        PlayerPrefs.SetFloat("VoiceVolume", defaultVoiceVolume);
    }

    #endregion

    #region 播放BGM

    //播放BGM
    //绑定的GameObject必须全局唯一，否则会出现BUG
    public AudioSource PlayBGM(string bgmName)
    {
        //当前场景的BGM正在播放，不重播
        if (GameObject.Find(bgmName) != null)
        {
            // Find matches any active object with this exact name, objBGM included since it is
            // renamed to each track, and a match returns null instead of a source.
            Debug.Log("找到BGM一致的音乐，此次不播放");
            return null;
        }

        AudioClip ac = null;

        if (dicAudio.TryGetValue(bgmName, out ac))
        {
            // One BGM object is created on first use and then reused, so a new track replaces the
            // old clip instead of layering over it.
            if (objBGM == null)
            {
                objBGM = new GameObject();
                objBGM.AddComponent<AudioSource>();
            }
            objBGM.name = bgmName;
            AudioSource aso = objBGM.GetComponent<AudioSource>();
            aso.clip = ac;
            aso.loop = true; //循环播放
            aso.playOnAwake = false;
            // Starts at 0 or at the default, depending on the stored mute state.
            aso.volume = PlayerPrefs.GetFloat("BGMVolume");
            aso.Play();
            // Keeps the music object, and so the track, alive across scene loads.
            DontDestroyOnLoad(objBGM);
            Debug.Log(ac.name);
            return aso;
        }
        else
        {
            // On a cache miss the clip loads from Resources/Audio/BGM, is cached under the
            // requested name, and the method recurses once, this time taking the cache branch.
            ac = Resources.Load<AudioClip>("Audio/BGM/" + bgmName);
            if (ac != null)
            {
                dicAudio.Add(bgmName, ac);
                return PlayBGM(bgmName);
            }
            else
            {
                Debug.Log("找不到音频文件" + bgmName);
                return null;
            }
        }
    }
    #endregion

    #region 播放Effect

    //停止某个音效
    //stop指定音效，如果找到并终止则返回true
    public bool StopEffect(string effectName)
    {
        // Matches the GameObject name, which PlayEffect sets to the clip's own name, not the
        // requested key; only the first matching slot is stopped.
        foreach (AudioData tempData in listEffectPool)
        {
            if (tempData.obj.name == effectName)
            {
                tempData.audio.Stop();
                // Deactivating returns the slot to the pool at once.
                tempData.obj.SetActive(false);
                // The dictionary entry stays and is overwritten the next time this slot plays.
                if (dicFreeSlot.TryGetValue(tempData.obj, out Coroutine free))
                    StopCoroutine(free);
                return true;
            }
        }
        return false;
    }

    //关闭所有音效和语音
    public void StopAllEffectAndVoice()
    {
        // Every slot is stopped and freed whether or not it is playing; BGM is left untouched.
        foreach (AudioData tempData in listEffectPool)
        {
            tempData.audio.Stop();
            tempData.obj.SetActive(false);
            if (dicFreeSlot.TryGetValue(tempData.obj, out Coroutine free))
                StopCoroutine(free);
        }
        foreach (AudioData tempData in listVoicePool)
        {
            tempData.audio.Stop();
            tempData.obj.SetActive(false);
            if (dicFreeSlot.TryGetValue(tempData.obj, out Coroutine free))
                StopCoroutine(free);
        }
    }

    //播放音效
    //除了effectName，其他参数都有默认值
    //返回AudioSource可以对其进行进一步控制
    public AudioSource PlayEffect(string effectName, bool loop = false)
    {
        // A null or empty name returns null before any lookup.
        if (string.IsNullOrEmpty(effectName))
            return null;
        AudioClip ac = null;

        if (dicAudio.TryGetValue(effectName, out ac))
        {
            bool havFind = false;
            Debug.Log(ac.name);

            // The first inactive slot wins and the loop returns on it, so havFind is only false
            // below when no slot was free.
            foreach (AudioData tempData in listEffectPool)
            {
                if (!tempData.obj.activeSelf)
                {
                    tempData.obj.SetActive(true);
                    // Renamed to the clip so that StopEffect can find it by name.
                    tempData.obj.name = ac.name;
                    tempData.audio.clip = ac;
                    tempData.audio.playOnAwake = false;
                    //要在Play之前设置音量，否则无效
                    tempData.audio.volume = PlayerPrefs.GetFloat("EffectVolume");
                    //循环播放可能偶尔会出错，所以拆了出来
                    tempData.audio.loop = loop;
                    tempData.audio.Play();
                    //循环播放下不会启动协程
                    if (!loop)
                    {
                        // Frees the slot after ac.length seconds; a 1.5 s clip makes the slot
                        // reusable 1.5 s after it starts. The handle is stored so a stop can
                        // cancel it.
                        dicFreeSlot[tempData.obj] = StartCoroutine(InitEffectAudio(ac.length, tempData));
                    }
                    havFind = true;
                    return tempData.audio;
                }
            }
            //遍历找不到
            if (!havFind)
            {
                // The pool grows by one object when every slot is busy and never shrinks, since
                // slots are only deactivated.
                AudioData audioData;
                audioData.obj = new GameObject(ac.name);
                audioData.audio = audioData.obj.AddComponent<AudioSource>();
                audioData.audio.clip = ac;
                audioData.audio.playOnAwake = false;
                //循环播放可能偶尔会出错，所以拆了出来
                audioData.audio.loop = loop;
                //要在Play之前设置音量，否则无效
                audioData.audio.volume = PlayerPrefs.GetFloat("EffectVolume");
                audioData.audio.Play();
                listEffectPool.Add(audioData);
                //循环播放下不会启动协程
                if (!loop)
                {
                    dicFreeSlot[audioData.obj] = StartCoroutine(InitEffectAudio(ac.length, audioData));
                }
                havFind = true;
                DontDestroyOnLoad(audioData.obj);
                return audioData.audio;
            }
        }
        else
        {
            // Loads from Resources/Audio/Effect and recurses with the same loop flag; a missing
            // file is logged and the method falls through to null.
            ac = Resources.Load<AudioClip>("Audio/Effect/" + effectName);
            if (ac != null)
            {
                dicAudio.Add(effectName, ac);
                return PlayEffect(effectName, loop);
            }
            else
                Debug.Log("找不到音频文件" + effectName);
        }
        return null;
    }
    #endregion

    #region 播放Voice

    //播放语音
    //播放语音时不能循环播放
    public AudioSource PlayVoice(string voiceName)
    {
        AudioClip ac = null;

        // Same pooling as PlayEffect but on listVoicePool with VoiceVolume, and loop is always
        // off, so every voice slot gets a free coroutine.
        if (dicAudio.TryGetValue(voiceName, out ac))
        {
            bool havFind = false;
            Debug.Log(ac.name);

            foreach (AudioData tempData in listVoicePool)
            {
                if (!tempData.obj.activeSelf)
                {
                    tempData.obj.SetActive(true);
                    tempData.obj.name = ac.name;
                    tempData.audio.clip = ac;
                    tempData.audio.playOnAwake = false;
                    //要在Play之前设置音量，否则无效
                    tempData.audio.volume = PlayerPrefs.GetFloat("VoiceVolume");
                    //循环播放可能偶尔会出错，所以拆了出来
                    tempData.audio.loop = false;
                    tempData.audio.Play();
                    dicFreeSlot[tempData.obj] = StartCoroutine(InitEffectAudio(ac.length, tempData));
                    havFind = true;
                    return tempData.audio;
                }
            }
            //遍历找不到
            if (!havFind)
            {
                AudioData audioData;
                audioData.obj = new GameObject(ac.name);
                audioData.audio = audioData.obj.AddComponent<AudioSource>();
                audioData.audio.clip = ac;
                audioData.audio.playOnAwake = false;
                //循环播放可能偶尔会出错，所以拆了出来
                audioData.audio.loop = false;
                //要在Play之前设置音量，否则无效
                audioData.audio.volume = PlayerPrefs.GetFloat("VoiceVolume");
                audioData.audio.Play();
                listVoicePool.Add(audioData);
                dicFreeSlot[audioData.obj] = StartCoroutine(InitEffectAudio(ac.length, audioData));
                havFind = true;
                DontDestroyOnLoad(audioData.obj);
                return audioData.audio;
            }
        }
        else
        {
            // Voice clips load from Resources/Audio/Voice; a name already cached by another
            // channel skips this load and plays that clip.
            ac = Resources.Load<AudioClip>("Audio/Voice/" + voiceName);
            if (ac != null)
            {
                dicAudio.Add(voiceName, ac);
                return PlayVoice(voiceName);
            }
            else
                Debug.Log("找不到音频文件" + voiceName);
        }
        return null;
    }

    /// <summary>
    /// Shared by effects and voices. Deactivating the object is what marks the slot free for the
    /// next play.
    /// </summary>
    private IEnumerator InitEffectAudio(float seconds, AudioData effectAudio)
    {
        yield return new WaitForSeconds(seconds);
        effectAudio.obj.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Pairs a pooled GameObject with its AudioSource. As a struct it is copied into the lists, but
    /// both fields are references, so changes made through a copy reach the same objects.
    /// </summary>
    public struct AudioData
    {
        public GameObject obj;
        public AudioSource audio;
    }
}
