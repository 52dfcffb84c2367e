/*
 * Drives the round's UI. Start wires the buttons and calls OnStart once, which asks
 * ModificationsManager for the tips panel. Dismissing tips fades it out and starts the countdown
 * through ModificationsManager.Reciprocal. The next button slides its panel away and requests tips
 * again for the following round. Chance tracks three life icons, removes one per hit with a hit
 * animation on the player, and calls Fail when they run out. SetTime forwards the timer to the
 * progress bar.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ModificationsUI : MonoBehaviour
{

    public static bool IsPlayAnim = true;

    public bool IsMiniGame;

    [SerializeField]
    private Text _timeUI;
    [SerializeField]
    private Button _againBtn;
    [SerializeField]
    private Button[] _exitBtns;
    [SerializeField]
    private GameObject _againUI;
    [SerializeField]
    private Button _nextBtn;
    [SerializeField]
    private RectTransform _nextDB;
    private RectTransform _nextUI;
    [SerializeField]
    private Text _levelUI;
    [SerializeField]
    private RectTransform _player;
    private DragonBones.UnityArmatureComponent _playerDB;
    [SerializeField]
    private GameObject _startTips;
    [SerializeField]
    private Image[] _isChinese;
    [SerializeField]
    private Text[] _isChineseText;
    [SerializeField]
    private GameObject _tips;
    private Image[] _tipsUIs;
    private Text _fontCount;
    private Button _tipsBtn;
    [SerializeField]
    private GameObject _mask;
    private int _levelindex = 1;
    private float _time = 10;
    private bool _isStart = false;



    [SerializeField]
    private ModificationsPause _pause;
    [SerializeField]
    private GameObject _chance;
    /// <summary>
    /// Index of the next life icon to remove. It counts down from 2, so _chance is expected to hold
    /// three icons.
    /// </summary>
    private int _child = 2;

    /// <summary>
    /// Ensures OnStart requests tips only once.
    /// </summary>
    private bool _isTipsStart = true;

    void Awake()
    {
    }

    void OnExitBtn()
    {
        SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口");
    }

    // Start is called before the first frame update
    void Start()
    {
        _playerDB = _player.GetComponentInChildren<DragonBones.UnityArmatureComponent>();   
        _nextUI = _nextBtn.transform.parent.GetComponent<RectTransform>();
        _tipsUIs = new Image[_tips.transform.childCount];
        // GetComponentsInChildren also returns an Image on _tips itself. The loops in Tips and
        // OnEndTips start at 1, so element 0 is never faded.
        _tipsUIs = _tips.GetComponentsInChildren<Image>();
        _fontCount = _tips.GetComponentInChildren<Text>();
        _tipsBtn = _tips.GetComponent<Button>();
        _tipsBtn.onClick.AddListener(OnEndTips);
        _againBtn.onClick.AddListener(OnAgainBtn);
        _nextBtn.onClick.AddListener(OnNextBtn);
        for (int i = 0; i < _exitBtns.Length; i++)
        {
            _exitBtns[i].onClick.AddListener(OnExitBtn);
        }
        SetLevelUI();
        OnStart();
    }
    private void OnStart()
    {
        if (!_isTipsStart)
            return;

        _isTipsStart = false;

        _mask.SetActive(false);
        ModificationsManager.Instance.Tips();
    }

    void OnNextBtn()
    {
        Singleton<AudioManager>.Instance.PlayEffect("下一关",false);
        _nextDB.DOLocalMoveY(500, 0.5f);
        // Once the panel has slid out, its parent is hidden and the next round's tips are
        // requested.
        _nextUI.DOAnchorPosY(-500, 0.5f).onComplete = () =>
        {
            _nextUI.transform.parent.gameObject.SetActive(false);
            ModificationsManager.Instance.Tips();
        };
    }
    void OnAgainBtn()
    {
        // Restarts by reloading one of two scenes by name, depending on IsMiniGame.
        if (IsMiniGame)
        {
            SceneManager.LoadScene("汉字找茬");
        }
        else
        {
           SceneManager.LoadScene("老师批改作业");
        }
    }
    public void SetTeacherHappy()
    {
    }

    public void Tips(Sprite font,int count)
    {
        _tips.SetActive(true);
        for (int i = 1; i < _tipsUIs.Length; i++)
        {
            _tipsUIs[i].DOFade(1, 0.5f);
            // Only element 3 receives the sprite passed in, so _tipsUIs needs at least four
            // entries.
            if(i == 3)
            _tipsUIs[i].sprite = font;
        }
        _fontCount.text = count.ToString();
        // The tips button becomes clickable only after the fade-in. OnEndTips disables it again,
        // so the panel cannot be dismissed twice or mid-fade.
        _fontCount.DOFade(1, 0.5f).onComplete = () => {
            _tipsBtn.interactable = true;
        };
    }

    void OnEndTips()
    {
        _tipsBtn.interactable = false;
        for (int i = 1; i < _tipsUIs.Length; i++)
        {
            _tipsUIs[i].DOFade(0, 0.5f);
        }
        // The countdown starts only after the fade-out finishes.
        _fontCount.DOFade(0, 0.5f).onComplete = () => {
            ModificationsManager.Instance.Reciprocal();
            _tips.SetActive(false);
        };
    }

    public void SetLevelUI()
    {
        // Shows the level that ModificationsManager.Tips has just saved.
        _levelUI.text = PlayerPrefs.GetInt("ModiLevelIndex").ToString();
    }

    public void SetNextBtn(string DBName)
    {
        Debug.Log("----------------文字找茬成功加广告-----------");
        _nextUI.transform.parent.gameObject.SetActive(true);
        _nextDB.DOLocalMoveY(0,0.5f).SetEase(Ease.InOutBack);
        _nextUI.DOAnchorPosY(0, 0.5f).SetEase(Ease.InOutBack);
    }

    public void SetAgainUI()
    {
        Debug.Log("----------------文字找茬失败加广告-----------");
        // Sets the pause component's flag to false before the retry panel slides in.
        _pause.SetTimeScaleBool(false);
        _againUI.gameObject.SetActive(true);
        _againUI.transform.DOLocalMoveY(100, 0.5f).SetEase(Ease.OutBack);
        _againBtn.transform.parent.DOLocalMoveY(-250 , 0.5f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// When b is true, one life is removed and the player's hit animation plays. Losing the last
    /// life fails the round. When b is false, all three lives are restored.
    /// </summary>
    public void Chance(bool b)
    {
        if(b)
        {
            // Example: three hits remove icons 2, 1 and 0. The third hit leaves _child at -1 and
            // calls Fail, and any later hit reaches the else branch and calls Fail again.
            if(_child >= 0)
            {
                _chance.transform.GetChild(_child).DOScale(2, 0.5f);
                _chance.transform.GetChild(_child).GetComponent<Image>().DOFade(0, 0.5f);
                _child--;
                // The last life lost fails the round.
                if (_child < 0)
                    ModificationsManager.Instance.Fail();

                // While the return slide is running, a new hit still removes an icon but skips the
                // animation.
                if (isPlayerExit1)
                    return;
                isPlayerExit = true;
                // hit captures this hit's number, so a delayed callback from an older hit sees a
                // mismatch and does nothing.
                int hit = ++playerHits;
                _playerDB.animation.Play("3", 1);
                // The player darts to x -200 and plays animation "3". It waits for that
                // animation's total time minus 3, then slides to 800 and switches to "Static",
                // unless another hit has started meanwhile.
                _player.DOAnchorPosX(-200, 0.1f).onComplete = () => {
                    isPlayerExit = false;
                    float i = _playerDB.animation.lastAnimationState.totalTime;
                    SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(i - 3, () => {
                        if(isPlayerExit || hit != playerHits)
                        {
                            return;
                        }
                        isPlayerExit1 = true;
                        _player.DOAnchorPosX(800, 0.1f).onComplete = () => {
                            isPlayerExit1 = false;
                            if(isPlayerExit)
                            {
                                return;
                            }
                            _playerDB.animation.Play("Static", 1);
                        };

                    });
                };
            }
            else
            {
                ModificationsManager.Instance.Fail();
            }
        }
        else
        {
            // Restores all three lives and rescales and refades every icon in _chance.
            _child = 2;
            for (int i = 0; i < _chance.transform.childCount; i++)
            {
                _chance.transform.GetChild(i).DOScale(1, 0.2f);
                _chance.transform.GetChild(i).GetComponent<Image>().DOFade(1, 0.2f);
            }
        }


    }
    bool isPlayerExit = false;
    bool isPlayerExit1 = false;
    int playerHits = 0;
    public void SetTime(float time)
    {
        // A time of 0 hides the progress bar, and any other value is passed on as the progress.
        if(time == 0)
        {
            MddificationsNorPro.Instance.SetPro(false);
            return;
        }
        MddificationsNorPro.Instance.SetProgress(time);
    }
}
