/*
 * Runs the level scene's interface: level-select buttons backed by PlayerPrefs, replay, next and
 * exit buttons, an intro animation that then calls PFMgr.Instance.CreateShape, a shape-count tip
 * bar, first-time shape notices, a seek-help panel and an elapsed-time counter. Progress uses
 * PFLevelBtn-plus-index keys, where a value above 1 means unlocked, and PFLevelIndex as the
 * current level. The timer follows the PFOnStartTime and PFOnStopTime messages. SetTipsType fills
 * the tip bar and NextTips counts it down in list order. Listeners added in Start are removed in
 * OnDestroy.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PFUI : MonoBehaviour
{
    /// <summary>
    /// Static, so it survives scene reloads; it is set by MVContinuePFPenguin and cleared only when
    /// a level is chosen or Next is pressed.
    /// </summary>
    public static bool IsHelp;
    public Button[] _againBtns;
    public Button _nextBtn;
    public Button[] _exitBtns;
    public Button SunlightBtn;
    /// <summary>
    /// 关卡界面按钮
    /// </summary>
    [SerializeField] private Button _menuBtn;

    [SerializeField] private Transform _levelBtns;
    /// <summary>
    /// 关卡数字显示
    /// </summary>
    [SerializeField] private Text[] _levelUI;

    /// <summary>
    /// 关卡提示显示
    /// </summary>
    [SerializeField] private Transform[] _levelTipsUI;
    [SerializeField] private Transform _tipsUI;
    /// <summary>
    /// Position in _tipsTypes of the next shape whose count NextTips lowers.
    /// </summary>
    private int _tipsIndex;
    private string[] _tipsTypes;
    [SerializeField]
    private Transform _nextShapeUI;
    /// <summary>
    /// 求助按钮
    /// </summary>
    [SerializeField] private RectTransform _seekHelpBtn;
    [SerializeField]
    private GameObject _seekHelpUI;
    [SerializeField]
    private Sprite[] _seekHelpPres;


    [SerializeField]
    private GameObject _PFtipsUI;

    [SerializeField]
    private Text _timeUI;

    /// <summary>
    /// When set, the help button goes through the continue flow unless IsHelp is already true.
    /// </summary>
    public bool _watchVideoContinue;

    private bool _isTime;
    private float _time;

    /// <summary>
    /// Once set, the timer freezes for the rest of the scene; a later PFOnStartTime cannot restart
    /// it.
    /// </summary>
    private bool _isEndTime;

    void Start()
    {
        #region 读取游戏进度
        if (PlayerPrefs.GetInt("PFLevelBtn0") == 0)
        {
            // Level 0 is always unlocked.
            PlayerPrefs.SetInt("PFLevelBtn0", 2);
        }

        for (int i = 0; i < _levelBtns.childCount; i++)
        {
            // Stops at the first entry of 1 or less, so only the unlocked leading run of buttons
            // gets a click handler.
            if (PlayerPrefs.GetInt("PFLevelBtn" + i) <= 1)
            {
                break;
            }
            PFLevelBtn levelBtn = _levelBtns.GetChild(i).GetComponent<PFLevelBtn>();
            EventTriggerListener.Get(levelBtn.gameObject).onClick = o =>
            {
                WaitToDoSomething.Instance.StopAllCoroutines();
                // Buttons carry 1-based numbers; the stored index is 0-based.
                PlayerPrefs.SetInt("PFLevelIndex", levelBtn.LevelIndex - 1);
                SceneManager.LoadScene("保护企鹅");
                AudioManager.Instance.StopAllEffectAndVoice();
                PFMgr.FailCount = 0;
                IsHelp = false;
            };

        }
        #endregion
        #region 读取当前关卡提示字样。
        for (int i = 0; i < _levelUI.Length; i++)
        {
            _levelUI[i].text = (PlayerPrefs.GetInt("PFLevelIndex") + 1).ToString();
        }
        #endregion

        // _seekHelpPres needs an entry for every level index.
        _seekHelpUI.GetComponentInChildren<Button>().GetComponent<Image>().sprite = _seekHelpPres[PlayerPrefs.GetInt("PFLevelIndex")];
        PlayTipsLevel();

        //显示关卡选择的按钮。
        _menuBtn.onClick.AddListener(() => { _levelBtns.gameObject.SetActive(true); });
        _levelBtns.GetComponent<Button>().onClick.AddListener(() => { _levelBtns.gameObject.SetActive(false); });
        for (int i = 0; i < _againBtns.Length; i++)
        {
            // Replaying keeps PFMgr.FailCount and IsHelp, so repeated failures can bring up the
            // help button in SetFailCount.
            _againBtns[i].onClick.AddListener(() =>
            {
                WaitToDoSomething.Instance.StopAllCoroutines();
                SceneManager.LoadScene("保护企鹅");
                AudioManager.Instance.StopAllEffectAndVoice();
            });
        }

        _nextBtn.onClick.AddListener(() =>
        {
            WaitToDoSomething.Instance.StopAllCoroutines();
            // Unlocks the entry keyed by the current level index before reloading the scene.
            if (PlayerPrefs.GetInt("PFLevelBtn" + PlayerPrefs.GetInt("PFLevelIndex")) != 2)
            {
                PlayerPrefs.SetInt("PFLevelBtn" + PlayerPrefs.GetInt("PFLevelIndex"), 2);
            }

            SceneManager.LoadScene("保护企鹅");
            AudioManager.Instance.StopAllEffectAndVoice();
            PFMgr.FailCount = 0;
            IsHelp = false;
        });

        for (int i = 0; i < _exitBtns.Length; i++)
        {
            _exitBtns[i].onClick.AddListener(() => { Debug.Log("返回关卡选择");
                SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口");
            });
        }
        #region 提示
        #region 设置黑名称提示
        _nextShapeUI.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            _nextShapeUI.gameObject.SetActive(false);
            // Every child but the last is hidden.
            for (int i = 0; i < _nextShapeUI.childCount-1; i++)
            {
                _nextShapeUI.GetChild(i).gameObject.SetActive(false);
            }
            
        });
        #endregion

        #region 求助按钮
        _seekHelpBtn.GetComponent<Button>().onClick.AddListener(()=> {
            if (_watchVideoContinue)
            {
                //如果是看完视频后进入关卡,直接打开求助界面
                if (IsHelp)
                {
                    _seekHelpUI.SetActive(true);
                }
                else //没有看完视频进入关卡,则先打开继续还是结束界面
                {
                    // Help is opened later by the MVContinuePFPenguin message, which also sets
                    // IsHelp.
                    WatchVideoContinue.Instance.SetContinueUI(0, true);
                }
            }
            else//如果没有接入,直接打开求助界面
            {
                _seekHelpUI.SetActive(true);
            }
            
        });
        _seekHelpUI.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            _seekHelpUI.SetActive(false);
        });
        #endregion

        SunlightBtn.onClick.AddListener(() =>
        {
            // These are the same two messages the shape controller sends when its list runs out,
            // but without the wait.
            MessageCenter.DispatchMessage("PFOnStopTime", null);
            MessageCenter.DispatchMessage("OnCreateAcidRain", null);
        });

        MessageCenter.AddMsgListener("MVContinuePFPenguin",MVContinuePFPenguin);
        MessageCenter.AddMsgListener("PFOnStartTime",OnStartTime);
        MessageCenter.AddMsgListener("PFOnStopTime",OnStopTime);

        #endregion
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("MVContinuePFPenguin", MVContinuePFPenguin);
        MessageCenter.RemoveMsgListener("PFOnStartTime", OnStartTime);
        MessageCenter.RemoveMsgListener("PFOnStopTime", OnStopTime);
    }

    private void MVContinuePFPenguin(MessageEntity msgEntity)
    {
        IsHelp = true;
        _seekHelpUI.SetActive(true);
    }

    /// <summary>
    /// 获取到的形状,分配相应得UI
    /// </summary>
    /// <param name="shapeName"></param>
    public void NextShapeUI(string shapeName)
    {
        // A per-name PlayerPrefs flag makes each notice appear only the first time that shape is
        // seen, across sessions.
        if (PlayerPrefs.GetInt(shapeName) == 0)
        {
            PlayerPrefs.SetInt(shapeName, 1);
            _nextShapeUI.gameObject.SetActive(true);
            _nextShapeUI.Find(shapeName).gameObject.SetActive(true);
        }
    }

    public void SetTipsType(string[] types)
    {
        _tipsTypes = types;
        _tipsUI.DOLocalMoveY(400,1f).SetEase(Ease.InOutBack);

        //将提示的类型存存入到list中,不分顺序
        List<string> tips = new List<string>();
        float pox = 100;
        Image tipsImage = null;

        // Each occurrence adds 1 to its icon's counter, and first occurrences enter tips in order
        // of appearance; e.g. {圆形, 圆形, 木桶} gives counts 2 and 1 and two icons.
        for (int i = 0; i < types.Length; i++)
        {
            if (!tips.Contains(types[i]))
            {
                tips.Add(types[i]);
                tipsImage = _tipsUI.Find(types[i]).GetComponent<Image>();
                tipsImage.transform.GetChild(0).gameObject.SetActive(true);
                AddTipsCount(tipsImage.transform, 1);
            }
            else
            {
                AddTipsCount(_tipsUI.Find(types[i]), 1);
            }
        }

        //设置背板的长度
        RectTransform plate = _tipsUI.GetComponent<RectTransform>();
        // The plate grows 100 per extra icon: 1 icon gives a width of 350, 3 icons give 550.
        plate.sizeDelta = new Vector2(350 + 100 * (tips.Count - 1), 212);

        for (int i = 0; i < tips.Count; i++)
        {
            tipsImage = _tipsUI.Find(tips[i]).GetComponent<Image>();
            // Icons are laid left to right from x 100 with 20 between them; two icons of width 80
            // get centres at 140 and 240.
            pox += tipsImage.GetComponent<RectTransform>().rect.width / 2;
            tipsImage.DOFade(0.5f, 0.5f);//将图标设置变淡
            tipsImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(pox, 20);
            pox += 20+ tipsImage.GetComponent<RectTransform>().rect.width / 2;
        }
    }

    private void OnStartTime(MessageEntity msgEntity)
    {
        if (_isTime) return;
        _isTime = true;
    }
    private void OnStopTime(MessageEntity msgEntity)
    {
        _isEndTime = true;
    }

    private void Update()
    {
        if (_isEndTime) return;
        if (_isTime)
        {
            _time += Time.deltaTime;
            // Shows elapsed time rounded to whole seconds.
            _timeUI.text = Mathf.Round(_time).ToString();
        }
    }

    /// <summary>
    /// 添加提示数量
    /// </summary>
    /// <param name="tips"></param>
    /// <param name="symbol">正负号</param>
    private void AddTipsCount(Transform tips, int symbol)
    {
        Text tipsCount = tips.GetComponentInChildren<Text>();
        // The counter text must parse as a number; symbol is added and the result written back.
        tipsCount.text = (float.Parse(tipsCount.text) + symbol).ToString();
    }

    /// <summary>
    /// 下一个提示
    /// </summary>
    public void NextTips()
    {
        // Needs SetTipsType called first; it lowers the counter of the next type in list order,
        // and after the last one it slides the bar up to y 1000.
        AddTipsCount(_tipsUI.Find(_tipsTypes[_tipsIndex]).transform,-1);
        _tipsIndex++;
        if (_tipsIndex >= _tipsTypes.Length)
        {
            _tipsUI.DOLocalMoveY(1000,1).SetEase(Ease.InOutBack);
        }
    }
    /// <summary>
    /// 关卡改变提示
    /// </summary>
    void PlayTipsLevel()
    {
        Image level = _levelTipsUI[0].GetComponent<Image>();
        // Random.Range with ints excludes 5, so one of the first five fill methods is picked.
        level.fillMethod = (Image.FillMethod)Random.Range(0, 5);
        // Sequence: fill in over 0.5 s, slide the level label in, wait 2 s, hide the label, unfill
        // over 0.3 s, then hide the panel, call PFMgr.Instance.CreateShape, show the tutorial
        // object and maybe the help button.
        level.DOFillAmount(1, 0.5f).onComplete = () =>
        {
            _levelTipsUI[1].DOLocalMoveX(0, 0.5f).SetEase(Ease.InOutBack);
            WaitToDoSomething.Instance.WaitForTimeToDo(2, () =>
            {
                _levelTipsUI[1].gameObject.SetActive(false);
                level.GetComponent<Image>().DOFillAmount(0, 0.3f).onComplete = () =>
                {
                    level.gameObject.SetActive(false);
                    PFMgr.Instance.CreateShape();
                    _PFtipsUI.SetActive(true);

                    //唤醒求助按钮
                    SetFailCount();
                };
            });

        };
    }

    private void SetFailCount()
    {
        // Shown from the second failure on; PFMgr.FailCount is reset here only by Next and level
        // choice.
        if (PFMgr.FailCount >= 2)
        {
            _seekHelpBtn.gameObject.SetActive(true);
            _seekHelpBtn.DOAnchorPosY(-475, 0.5f).SetEase(Ease.InOutBack);
        }
    }
}
