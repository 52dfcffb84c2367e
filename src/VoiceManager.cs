/*
 * Plays voice clips loaded once from Resources/Audio/Voices through a single AudioSource on a
 * persistent singleton, either one clip by name or an array played one after another, with each
 * next clip scheduled by a coroutine that waits the current clip's length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class VoiceManager : MonoBehaviour
{
    public static VoiceManager Instance;
    private Dictionary<string, AudioClip> _voiceDictionary;
    private AudioSource _voiceSource;
    private int _index;

    //是否清空
    [HideInInspector]
    public bool IsFinishEffect;
    private void Awake()
    {
        if (Instance == null)
        {
            //初始化
            Instance = this;
            DontDestroyOnLoad(this.gameObject);

            _voiceSource = GetComponent<AudioSource>();
            LoadVoice();
        }
        // This check runs after the block above too, so only copies that did not become Instance
        // destroy themselves.
        if (Instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        ///禁止自动播放
        _voiceSource.playOnAwake = false;
        _voiceSource.loop = false;
    }
    #region 语音播放

    //加载语音
    private void LoadVoice()
    {
        _voiceDictionary = new Dictionary<string, AudioClip>();
        AudioClip[] cs = Resources.LoadAll<AudioClip>("Audio/Voices");
        foreach (AudioClip c in cs)
        {
            // Add throws if two clips in the folder share a name.
            _voiceDictionary.Add(c.name, c);
        }
    }

    //播放单个语音
    public AudioClip PlayVoices(string voiceName)
    {
        if (_voiceDictionary.ContainsKey(voiceName))
        {
            _voiceSource.clip = _voiceDictionary[voiceName];
            _voiceSource.Play();
            // Unknown names play nothing and return null.
            return _voiceSource.clip;
        }
        else
            return null;
    }
    public void ChangeVoiceMuteState(bool state)
    {
        _voiceSource.mute = state;
    }
    public void StopVoice()
    {
        _voiceSource.Stop();
        _voiceSource.clip = null;
    }
    #endregion

    #region 多个语言通过延时播放

    //播放多个语音
    // next is true only for the delayed call that goes on with the same sequence.
    public void PlayVoices(string[] voiceNames, bool next = false)
    {

        if (voiceNames == null || voiceNames.Length <= 0)
            return;
        //设置最后一个语音播放结束
        // A call from outside also drops a pending sequence and starts from the first name.
        if (_index == 1000 || !next)
        {
            // Example with names a, b: the first call resets _index to 0 and plays a; after a's
            // length _index becomes 1 and b plays; then _index 2 equals the length, so
            // IsFinishEffect is set and the 1000 sentinel stops the chain.
            StopAllCoroutines();
            _index = 0;
        }
        if (_index >= voiceNames.Length)
        {
            IsFinishEffect = true;
            StopDelayCallVoices();
        }
        else if (_voiceDictionary.ContainsKey(voiceNames[_index]))
        {
            // A name missing from the dictionary plays nothing and starts no coroutine, so the
            // sequence ends there without setting IsFinishEffect.
            _voiceSource.clip = _voiceDictionary[voiceNames[_index]];
            _voiceSource.Play();
            IsFinishEffect = false;
            StartCoroutine(DelayCallBack1(_voiceSource.clip.length, voiceNames));
        }

    }

    //延时播放
    private IEnumerator DelayCallBack1(float time, string[] voiceNames)
    {
        yield return new WaitForSeconds(time);
        _index++;
        PlayVoices(voiceNames, true);
    }
    //暂停延时回调播放语音
    public void StopDelayCallVoices()
    {
        _voiceSource.Stop();
        _voiceSource.clip = null;
        _index = 1000;
        StopAllCoroutines();
    }
    #endregion
}
