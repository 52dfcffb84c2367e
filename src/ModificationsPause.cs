/*
 * Slides a pause panel in and out. Time is frozen only after the pause animation finishes and is
 * restored before any resume or exit animation, because these tweens follow the time scale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
public class ModificationsPause : MonoBehaviour
{
    private Button _pausebtn;
    [SerializeField]
    private Image[] _images;
    [SerializeField]
    private Button _continuebtn;
    [SerializeField]
    private Button _returnbtn;
    [SerializeField]
    private GameObject _modi;
    private bool _timescale=true;

    void Start()
    {
        _pausebtn = transform.Find("暂停按钮").GetComponent<Button>();
        _pausebtn.onClick.AddListener(OnPause);
        _continuebtn.onClick.AddListener(OnContinue);
        _returnbtn.onClick.AddListener(OnReturn);
    }

    void OnReturn()
    {
        // The time scale goes back to 1 first so the exit tweens advance before the entry scene is
        // loaded.
        Time.timeScale = 1;
        _images[1].transform.DOLocalMoveX(-1500, 0.2f).onComplete = () =>
        {
            _images[0].DOFade(0, 0.2f);
            transform.DOLocalMoveY(0, 0.2f).onComplete = () =>
            {
                _images[0].gameObject.SetActive(false);
                SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口");
            };
        };
    }


    void OnContinue()
    {
        _modi.SetActive(true);
        Time.timeScale = 1;
        _images[0].gameObject.SetActive(false);
        _images[1].transform.DOLocalMoveX(-2000, 0.2f).onComplete = () =>
        {
            transform.DOLocalMoveY(0, 0.2f).onComplete = () =>
            {

                _images[0].DOFade(0, 0.2f);
            };
        };
    }
    void OnPause()
    {
        // _modi is switched off while paused and back on in OnContinue.
        _modi.SetActive(false);
        transform.DOLocalMoveY(370, 0.2f).onComplete = () =>
        {
            _images[0].gameObject.SetActive(true);
            _images[0].DOFade(0.7f, 0.2f);
            _images[1].transform.DOLocalMoveX(0, 0.2f).onComplete = () =>
            {
                // When the flag is false, the menu opens without freezing time.
                if (_timescale)
                    Time.timeScale = 0;
            };
        };
    }

    /// <summary>
    /// Stores whether later pauses freeze time, then closes the menu.
    /// </summary>
    public void SetTimeScaleBool(bool b)
    {
        _timescale = b;
        OnContinue();
    }
}
