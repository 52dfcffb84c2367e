/*
 * Plays a comic as a chain of DragonBones armatures, each shown with its own voice line. Once the
 * voice's length has passed, the mask fades to opaque, the current armature is hidden and the next
 * one starts while the mask fades back. After the last armature it loads level select, which the
 * skip button can also do at any time. Voices needs at least as many entries as _boneArr, since
 * _index indexes both.
 */
using DragonBones;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

    public class GameOverAnim : MonoBehaviour
    {
        [SerializeField]
        private Button _btnSkip;
        [SerializeField]
        protected Image _mask;
        [SerializeField]
        protected UnityArmatureComponent[] _boneArr;

        public string[] Voices;

        protected int _index;
        protected AudioClip _ac;


        protected virtual void Start()
        {
            PlayBoneAnim(FadeOut);
            _btnSkip.onClick.AddListener(OnBtnSkipClick);
        }

        public void SetBtnColor(Color color)
        {
            _btnSkip.gameObject.GetComponent<Image>().color = color;
        }

        // 按下跳过时，执行该函数，跳到关卡选择
        protected virtual void OnBtnSkipClick()
        {
            VoiceManager.Instance.StopVoice();
            SceneMgr.Instance.LoadNextScene("关卡选择");
        }

        // 播放骨骼动画
        protected virtual void PlayBoneAnim(Action finishDel)
        {
            _boneArr[_index].gameObject.SetActive(true);
            _boneArr[_index].animation.Play("Step", -1);
            _ac = VoiceManager.Instance.PlayVoices(Voices[_index]);
            // The length of the returned voice clip sets how long this step lasts before finishDel
            // runs.
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(_ac.length, () => { finishDel(); });
        }

        // 淡出
        protected virtual void FadeOut()
        {
            _mask.DOFade(1, 1f).SetEase(Ease.Linear).onComplete = () =>
            {
                _boneArr[_index].gameObject.SetActive(false);
                // Advanced only once the mask is opaque, so the swap between armatures happens out
                // of view.
                _index++;
                if (_index < _boneArr.Length)
                {
                    _mask.DOFade(0, 1);
                    PlayBoneAnim(FadeOut);
                }
                else
                {
                    FinishGameOverAnim();
                }
            };
        }

        // 动画结束
        protected virtual void FinishGameOverAnim()
        {
            Debug.Log("完成小漫画");
            SceneMgr.Instance.LoadNextScene("关卡选择");
        }
    }
