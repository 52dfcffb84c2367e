/*
 * Drives the level-select and result screens of the HighRisers scene, keeping the unlocked-level
 * count in PlayerPrefs. Start unlocks buttons up to that count and wires every button. Choosing a
 * level plays its unlock animation and then hands the level index to HighRisersManager. The result
 * panels slide in through chained DOTween callbacks. The static flags outlive scene reloads, so a
 * tip or unlock animation shows once until a flag is set again.
 */
using DragonBones;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class HighRisersUI : MonoBehaviour
{
    /// <summary>
    /// When true, the next Start plays the unlock animation on the highest unlocked level instead
    /// of enabling it at once; set by the next button after raising the saved count.
    /// </summary>
    public static bool Tips1 = true;
    public static bool Tips2 = true;
    public static bool Unlocking = true;

    [SerializeField]
    private Text     _hightext;

    [SerializeField]
    private Button   _nextUIbtn;
    [SerializeField]
    private Button[] _returnbtn;
    [SerializeField]
    private Button   _againBtn;
    [SerializeField]
    private Button[] _levelbtns;


    [SerializeField]
    private GameObject    _pauseUI;
    [SerializeField]
    private HighRisersTips _tips;
    private int              _levelindex;
    /// <summary>
    /// Target height for the chosen level: 50, 100 or 150. Unlock derives the level index from it,
    /// and SetHighTextUI shows it.
    /// </summary>
    private int              _maxHigh;
    /// <summary>
    /// Holds the armature of the last button visited by the loop in Start, which SetButton later
    /// detaches from OnIdle.
    /// </summary>
    private UnityArmatureComponent _levelDB;

    void Start()
    {
        // A missing key reads as 0, so the first run starts with one unlocked level.
        if (PlayerPrefs.GetInt("HighRisersLevel") == 0)
        {
            PlayerPrefs.SetInt("HighRisersLevel", 1);
        }

        for (int i = 0; i < PlayerPrefs.GetInt("HighRisersLevel"); i++)
        {
            _levelDB = _levelbtns[i].transform.GetComponentInChildren<UnityArmatureComponent>();
            Debug.Log(_levelDB);
            // Any animation finishing on any of these armatures calls OnIdle, which enables all
            // unlocked buttons and slides their locks away.
            _levelDB.AddDBEventListener(EventObject.COMPLETE, OnIdle);

            // With a count of 2 and Unlocking set, button 0 is enabled directly while button 1
            // plays "Unlock" and stays locked until OnIdle runs.
            if (Unlocking&&i==PlayerPrefs.GetInt("HighRisersLevel")-1)
            {
                Unlocking = false;
                Singleton<AudioManager>.Instance.PlayEffect("解锁", false);
                _levelDB.animation.Play("Unlock", 1);
                continue;
            }

            _levelbtns[i].interactable = true;
            _levelbtns[i].transform.Find("锁").gameObject.SetActive(false);
            _levelDB.animation.Play("Idle", 1);

        }

        _againBtn.onClick.AddListener(delegate 
        {
            Singleton<AudioManager>.Instance.PlayEffect("点击",false);
            SceneManager.LoadSceneAsync("HighRisers");
        });
        _nextUIbtn.onClick.AddListener(delegate
        {
            // Only raises the saved count, so replaying an earlier level never lowers progress;
            // _levelindex is the count that finishing the chosen level unlocks.
            if (PlayerPrefs.GetInt("HighRisersLevel")<_levelindex)
            {
                PlayerPrefs.SetInt("HighRisersLevel", _levelindex);
                Unlocking = true;
            }
            Singleton<AudioManager>.Instance.PlayEffect("点击", false);
            SceneManager.LoadSceneAsync("HighRisers");
        });

        _levelbtns[0].onClick.AddListener(delegate 
        {
            // Disabling the button at once blocks a second click while the unlock animation plays.
            _levelbtns[0].interactable = false;
            _maxHigh = 50;
            Singleton<AudioManager>.Instance.PlayEffect("点击", false);
            Singleton<AudioManager>.Instance.PlayBGM("宇宙");
            Time.timeScale = 1;
            SetButton(0);
            _levelindex = 2;
            if (Tips1)
            {
                Tips1 = false;
                // Tips1 is static, so the delayed tip appears only on the first selection of level
                // 0 per run.
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1f, () =>
                {
                    _tips.SetTips1(1);
                });
            }
        });

        _levelbtns[1].onClick.AddListener(delegate 
        {
            _levelbtns[1].interactable = false;
            if (Tips2)
            {
                Tips2 = false;
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1f, () =>
                {
                    _tips.SetTips1(4);
                });
            }
            Singleton<AudioManager>.Instance.PlayEffect("点击", false);
            Singleton<AudioManager>.Instance.PlayBGM("水里背景");
            _maxHigh = 100;
            Time.timeScale = 1;
            SetButton(1);
            _levelindex = 3;
        });

        // Level 2 leaves _levelindex unchanged, so the next button cannot raise the count above 3.
        _levelbtns[2].onClick.AddListener(delegate 
        {
            _levelbtns[2].interactable = false;
            _maxHigh = 150;
            Singleton<AudioManager>.Instance.PlayEffect("点击", false);
            Singleton<AudioManager>.Instance.PlayBGM("森林背景");
            Time.timeScale = 1;
            SetButton(2);
        });
        _returnbtn[0].onClick.AddListener(OnReturnbtn);
        _returnbtn[1].onClick.AddListener(OnReturnbtn);
    }

    private void OnReturnbtn()
    {
        SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口");
    }

    private void SetButton(int levelindex)
    {
        // Detaching OnIdle first stops the chosen button's animation from re-running the unlock
        // pass; the Unlock handler then takes over.
        _levelDB.RemoveDBEventListener(EventObject.COMPLETE, OnIdle);
        UnityArmatureComponent levelDB = _levelbtns[levelindex].transform.GetComponentInChildren<UnityArmatureComponent>();
        levelDB.animation.Play("Unlock", 1);
        levelDB.AddDBEventListener(EventObject.COMPLETE, Unlock);
    }

    private void Unlock(string type, EventObject eventObject)
    {
        // Converts _maxHigh back to a zero-based level: 50 gives 0, 100 gives 1, 150 gives 2.
        // Hiding the buttons' parent then closes the level-select panel.
        HighRisersManager.Instance.NextLevel(_maxHigh / 50 - 1);
        _levelbtns[0].transform.parent.gameObject.SetActive(false);
    }

    private void OnIdle(string type, EventObject eventObject)
    {
        int _acthiveLeves = PlayerPrefs.GetInt("HighRisersLevel");
        // Each threshold unlocks one more button, so a count of 3 unlocks all three. Button 0
        // slides its lock to a different Y than the others.
        if (_acthiveLeves >= 1)
        {
            UnlockLevel(0, -1500);
        }
        if (_acthiveLeves >=2)
        {
            UnlockLevel(1, -1000);
        }
        if (_acthiveLeves >= 3)
        {
            UnlockLevel(2, -1000);
        }
    }

    private void UnlockLevel(int index,int moveY)
    {
        _levelbtns[index].interactable = true;

        Transform lock1 = _levelbtns[index].transform.Find("锁");

        // The lock is deactivated only after its 0.5 second slide ends.
        lock1.DOLocalMoveY(moveY, 0.5f).onComplete = delegate { lock1.gameObject.SetActive(false); };
        // A play count of 0 makes DragonBones loop the idle animation instead of playing it once.
        _levelbtns[index].transform.GetComponentInChildren<UnityArmatureComponent>().animation.Play("Idle", 0);
    }

    public void SetHighTextUI(float h)
    {
        // Rounds up, so a height of 37.2 shows "38"; the child text then shows "/50" for level 0.
        _hightext.text = Mathf.CeilToInt(h).ToString();
        _hightext.transform.GetChild(0).GetComponent<Text>().text = "/" + _maxHigh.ToString();
    }

    [SerializeField]
    private GameObject _nextUI;
    public void SetNextUI()
    {
        // Hides the pause panel and clears its time-scale flag before the result panel is shown.
        _pauseUI.SetActive(false);
        _pauseUI.GetComponent<ModificationsPause>().SetTimeScaleBool(false);
        GameObject a = _nextUI.transform.parent.gameObject;
        a.SetActive(true);

        _nextUI.transform.DOLocalMoveX(0, 0.2f);
        // Each step starts in the previous tween's callback: the panel slides in, bounces down to
        // -240, and then the two buttons spread to x 200 and -200.
        _nextUIbtn.transform.parent.DOLocalMoveX(0, 0.5f).onComplete = delegate
        {
            _nextUIbtn.transform.parent.DOLocalMoveY(-240, 0.5f).SetEase(Ease.OutBounce).onComplete = delegate
            {
                _nextUIbtn.transform.DOLocalMoveX(200, 0.2f);
                _returnbtn[0].transform.DOLocalMoveX(-200, 0.2f);
            };
        };
    }

    [SerializeField]
    private GameObject _returnUI;
    public void SetReturnUI()
    {
        _pauseUI.SetActive(false);
        _pauseUI.GetComponent<ModificationsPause>().SetTimeScaleBool(false);
        GameObject a = _returnUI.transform.parent.gameObject;
        a.SetActive(true);

        _returnUI.transform.DOLocalMoveX(0, 0.2f);
        // Same sequence as SetNextUI, using the retry and second return buttons.
        _returnbtn[1].transform.parent.DOLocalMoveX(0, 0.5f).onComplete = delegate
        {
            _returnbtn[1].transform.parent.DOLocalMoveY(-240, 0.5f).SetEase(Ease.OutBounce).onComplete = delegate
            {
                _againBtn.transform.DOLocalMoveX(200, 0.2f);
                _returnbtn[1].transform.DOLocalMoveX(-200, 0.2f).onComplete = delegate {};
              };
        };
    }

    public void ClickError()
    {
        // Shakes the level-select panel for 0.1 seconds, then resets its rotation to identity so
        // no tilt is left behind.
        _levelbtns[0].transform.parent.DOPunchRotation(new Vector3(0, 0, 1), 0.1f, 10, 1).onComplete = delegate 
        {
            _levelbtns[0].transform.parent.rotation = Quaternion.Euler(Vector3.zero);
        };
        Singleton<AudioManager>.Instance.PlayEffect("点击错误",false);
    }

    void Update()
    {

    }
}
