/*
 * Runs an end-of-game sequence of two armatures, left then right, and then moves to the next
 * scene. Each armature's COMPLETE event drives the next step. The left one finishing starts the
 * right, and the right one finishing sets a flag that Update checks until VoiceManager reports its
 * voice done. Either that path or the skip button goes through LoadToMiniGame, which counts plays
 * in PlayerPrefs to choose the scene, and this object is destroyed one second later. SetColor and
 * SetBtnColor let the spawner tint the images and the button.
 */
using DragonBones;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Game_Animations : MonoBehaviour
{
    public Animation animationLeft;
    public Animation animationRight;
    public Image[] imgs;
    [SerializeField]
    private Button _btnSkip;
    DragonBones.UnityArmatureComponent _leftBone;
    DragonBones.UnityArmatureComponent _rightBone;

    private bool _isAnimFinish=false;
    private int _playTimes=0;
    // Use this for initialization
    private void Start ()
	{
	    // GetInt returns 0 when the key is missing, so the first finish stores 1.
	    _playTimes = PlayerPrefs.GetInt("PlayTimes");
	    _btnSkip.onClick.AddListener(OnBtnSkipClick);

        //开头动画
	    _leftBone = animationLeft.gameObject.GetComponent<UnityArmatureComponent>();
	    _rightBone = animationRight.gameObject.GetComponent<UnityArmatureComponent>();
	    // 骨骼动画时间结束时调用
	    _leftBone.AddDBEventListener(EventObject.COMPLETE, OnLeftBoneAnimComplete);
	    _rightBone.AddDBEventListener(EventObject.COMPLETE, OnRightBoneAnimComplete);

        _isAnimFinish = false;
	    // Cleared before the chain starts, so Update waits for the right armature's COMPLETE.
	    PlayLeftBone();
	}

    private void Update()
    {
        if (_isAnimFinish)
        {
            if (VoiceManager.Instance.IsFinishEffect)
            {
                LoadToMiniGame();
                // The shared flag is reset so a later sequence does not act on this finish.
                VoiceManager.Instance.IsFinishEffect = false;
                Destroy(gameObject,1);
            }
        }
    }

    private void OnDoTextComplete()
    {
        PlayLeftBone();
    }

    private void PlayLeftBone()
    {
        animationLeft.gameObject.SetActive(true);
        animationLeft.Play();
        // Plays whichever of Step or Step1 the armature has, once; with neither, no armature
        // animation is started here.
        if (_leftBone.animation.animationNames.Contains("Step"))
        {
            _leftBone.animation.Play("Step", 1);
        }
        else if (_leftBone.animation.animationNames.Contains("Step1"))
        {
            _leftBone.animation.Play("Step1", 1);
        }
    }

    private void OnLeftBoneAnimComplete(string type, EventObject eventObject)
    {
        animationRight.gameObject.SetActive(true);
        animationRight.Play();
        // Restarts the left armature on Step with a play count of -1 while the right one plays its
        // single pass.
        _leftBone.animation.Play("Step", -1);
        if (_rightBone.animation.animationNames.Contains("Step"))
        {
            _rightBone.animation.Play("Step", 1);
        }
        else if (_rightBone.animation.animationNames.Contains("newAnimation"))
        {
            _rightBone.animation.Play("newAnimation", 1);
        }
    }

    private void OnRightBoneAnimComplete(string type, EventObject eventObject)
    {
        // Only sets the flag; the scene change waits in Update for the voice to end.
        _isAnimFinish = true;
        _rightBone.animation.Play("Step",-1);
    }

    private void OnBtnSkipClick()
    {
        LoadToMiniGame();
        // Cancels voices still queued to play after a delay.
        VoiceManager.Instance.StopDelayCallVoices();
        Destroy(gameObject, 1);
    }

    private void LoadToMiniGame()
    {
        // First finish stores 1 and opens level select. The second stores 2 and opens "汉字找茬".
        // Every later one opens level select again. Neither Skip nor the finish can count it twice.
        _btnSkip.interactable = false;
        _isAnimFinish = false;
        _playTimes++;
        PlayerPrefs.SetInt("PlayTimes",_playTimes);
        if (_playTimes == 2)
        {
            SceneMgr.Instance.LoadNextScene("汉字找茬");
        }
        else
        {
            SceneMgr.Instance.LoadNextScene("关卡选择");
        }
    }

    public void SetColor(Color color)
    {
        foreach (Image img in imgs)
        {
            img.color = color;
        }
    }

    public void SetBtnColor(Color color)
    {
        _btnSkip.gameObject.GetComponent<Image>().color = color;
    }
}
