/*
 * Plays a countdown on this Image. SetTime shows the parent's first child and starts a coroutine
 * that displays _recs[n] for n from time down to 1, one per second. Each step plays a sound,
 * shrinks from double size with a bounce and fades out. It then shows _recs[0], calls
 * ModificationsManager.NextLevel, plays the go sound and shakes the camera. Finally it hides
 * itself and that sibling once the fades end.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModificationsReciprocal : MonoBehaviour
{
    private Image _reciprocal;
    [SerializeField]
    private Sprite[] _recs;
    private int _time;
    // Start is called before the first frame update
    void Start()
    {
        _reciprocal = GetComponent<Image>();   
    }

    public void SetTime(int time)
    {
        // Child 0 of the parent is the object shown behind the countdown and hidden again at the
        // end.
        transform.parent.GetChild(0).gameObject.SetActive(true);
        Debug.Log("倒数321" + time);
        StartCoroutine(StartTime(time));
    }

    IEnumerator StartTime(int time)
    {
        _time = time;
        while(_time>0)
        {
            Singleton<AudioManager>.Instance.PlayEffect("咚",false);
            _reciprocal.DOFade(1f,0.1f);
            _reciprocal.transform.localScale = new Vector3(2,2,2);
            // _recs must hold at least time + 1 sprites. Index 0 is the final frame and 1 to time
            // are the numbers.
            _reciprocal.sprite = _recs[_time];
            _reciprocal.SetNativeSize();
            _reciprocal.transform.DOScale(1,0.3f).SetEase(Ease.OutBounce).onComplete = () => {
                _reciprocal.DOFade(0, 0.5f);
            };
            // One second per number, so SetTime(3) spends 3 s before NextLevel is called.
            yield return new WaitForSeconds(1);
            _time -= 1;
        }
        _reciprocal.transform.localScale = new Vector3(2,2,2);
        _reciprocal.sprite = _recs[0];
        _reciprocal.SetNativeSize();
        ModificationsManager.Instance.NextLevel();
        Singleton<AudioManager>.Instance.PlayEffect("go", false);
        Camera.main.transform.DOPunchPosition(new Vector3(0.5f,0.5f,0.5f),0.2f,10,1).onComplete = () => {
            // After the shake, the camera is put back at (0, 0, -10), whatever its position was
            // before.
            Camera.main.transform.position = new Vector3(0,0,-10);
        };
        _reciprocal.transform.DOScale(1,0.2f).SetEase(Ease.OutBounce).onComplete = () => {
            _reciprocal.transform.DOPunchScale(new Vector3(0.2f,0.2f),0.2f,10,1);
        };
        // Fades fully in and then to half alpha before both objects are deactivated.
        _reciprocal.DOFade(1, 0.2f).onComplete = () =>
        {
            _reciprocal.DOFade(0.5f, 0.3f).onComplete = () =>
            {
                transform.parent.GetChild(0).gameObject.SetActive(false);
                gameObject.SetActive(false);
            }; ;
        };
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
