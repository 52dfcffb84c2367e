/*
 * Runs a tutorial overlay. On start it grows the danger markers, starts each arrow's repeating
 * fade 1.2 seconds after the previous one, and pulses the dialogue boxes. SetTips1 opens a tip
 * sequence by showing props and playing a voice line. Each click on this object (OnMouseDown) then
 * shows the next prop and voice for the current step and moves to the following step, until step 3
 * or 7 hides the overlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HighRisersTips : MonoBehaviour
{
    /// <summary>
    /// _prop[0] is shown at the start of every sequence, and index 1's parent is what steps 3 and 7
    /// hide to close the overlay.
    /// </summary>
    [SerializeField] GameObject[] _prop;
    /// <summary>
    /// Current step: OnMouseDown reads it to choose what to show, then adds one to it.
    /// </summary>
    private int _tips;
    [SerializeField] Transform[] _danger;
    [SerializeField] Transform[] _arrow;
    [SerializeField] Transform[] _dialogueBox;
    [SerializeField] Transform _next;
    [SerializeField] Transform[] _hand;
    private bool _isMouse = false;

    void Start()
    {
        for (int i = 0; i < _danger.Length; i++)
        {
            _danger[i].DOScale(2, 1f);
        }

        // Running the arrows as a coroutine staggers their fade loops 1.2 seconds apart instead of
        // starting them in sync.
        StartCoroutine(Arrow());
        SetDialogueBox();
    }

    private void SetDialogueBox()
    {
        for (int i = 0; i < _dialogueBox.Length; i++)
        {
            _dialogueBox[i].DOScale(1.2f, 0.5f).SetLoops(-1,LoopType.Yoyo);
        }
    }

    IEnumerator Hand() 
    {
        // Shows each hand alone for two seconds, one after another, while it rocks to 30 degrees
        // and back.
        for (int i = 0; i < _hand.Length; i++)
        {
            _hand[i].gameObject.SetActive(true);

            _hand[i].DORotate(new Vector3(0,0,30),0.5f).SetLoops(-1,LoopType.Yoyo);

            yield return new WaitForSeconds(2);

            _hand[i].gameObject.SetActive(false);
        }
    }

    IEnumerator Arrow() 
    {
        for (int i = 0; i < _arrow.Length; i++)
        {
            _arrow[i].GetComponent<SpriteRenderer>().DOFade(0,1).SetLoops(-1);

            yield return new WaitForSeconds(1.2f);
        }
    }

    public void SetTips1(int tips)
    {
        // Clicks do nothing until this runs, because _isMouse starts false.
        _isMouse = true;

        _tips = tips;
        _prop[0].SetActive(true);
        _prop[tips].SetActive(true);

        if (_tips == 1)
        {
            StartCoroutine(Hand());
            VoiceManager.Instance.PlayVoices("避开镂空楼层");
        }
        else
        {
            VoiceManager.Instance.PlayVoices("传送门");
        }
    }

    private void OnMouseDown() 
    {
        if (_isMouse)
        {
            Singleton<AudioManager>.Instance.PlayEffect("点击", false);
            _next.DOScale(12, 0.3f).onComplete = delegate ()
            {
                _next.DOScale(10, 0.3f);
            };

            // Example: after SetTips1(1), the first click runs case 1 and the second runs case 2,
            // each moving _tips forward. The third click hits case 3, which returns without
            // advancing. SetTips1(4) walks through cases 4 to 7 the same way.
            switch (_tips)
            {
                case 1:
                    _prop[2].SetActive(true);
                    _dialogueBox[0].parent.gameObject.SetActive(false);
                    VoiceManager.Instance.PlayVoices("单个手指点击跳跃一层");
                    break;
                case 2:
                    _prop[3].SetActive(true);
                    _dialogueBox[1].gameObject.SetActive(false);
                    _dialogueBox[2].gameObject.SetActive(false);
                    VoiceManager.Instance.PlayVoices("多个手指点击跳跃多层");
                    break;
                case 3:
                    _prop[0].SetActive(false);
                    _prop[1].transform.parent.gameObject.SetActive(false);
                    return;
                case 4:
                    _prop[5].SetActive(true);
                    VoiceManager.Instance.PlayVoices("向上传送道具");
                    break;
                case 5:
                    _prop[6].SetActive(true);
                    VoiceManager.Instance.PlayVoices("向下传送道具");
                    break;
                case 6:
                    _prop[8].SetActive(true);
                    VoiceManager.Instance.PlayVoices("坍塌楼层");
                    break;
                case 7:
                    _prop[0].SetActive(false);
                    _prop[1].transform.parent.gameObject.SetActive(false);
                    return;
            }

            _tips += 1;
        }
    }

    void Update()
    {
        
    }
}
