/*
 * Level manager for the PF game, reached through the static Instance set in Awake. Start restores
 * the saved level index, clamped to 0–14, activates that level object and subscribes to the timer
 * and hand-tip messages. The timer runs from PFOnStartTime until PFOnStopTime. Victory turns the
 * elapsed time into stars, saves them for the current level, then advances and stores the index.
 * Fail shows the retry UI and blocks later Victory calls and hand tips.
 */
using DG.Tweening;
using UnityEngine;

public class PFMgr : MonoBehaviour
{
    public static PFMgr Instance;

    /// <summary>
    /// This flag is static, so the background music starts only once per app session even when this
    /// object is recreated by a scene load.
    /// </summary>
    public static bool IsPlayBGM = false;
    public static int FailCount = 0;
    [SerializeField]
    private PFOnClickCtrl _onClickScr;
    [SerializeField]
    private GameObject[] _levels;
    [SerializeField]
    private int _index;
    [SerializeField]
    private PFUI _ui;
    [SerializeField]
    private GameObject _nextUI;
    [SerializeField]
    private GameObject _againUI;
    private bool _isTime;
    private float _time;

    private int _star;

    [SerializeField]
    private GameObject _handTips;

    private void Awake()
    {
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        if (!IsPlayBGM)
        {
            IsPlayBGM = true;
            Singleton<AudioManager>.Instance.PlayBGM("PFBGN1");
        }
        // PlayerPrefs returns 0 for a missing key, so a first run starts at level 0. _levels needs
        // at least 15 entries for an index clamped to 14 to be valid.
        if (PlayerPrefs.GetInt("PFLevelIndex") < 0)
        {
            PlayerPrefs.SetInt("PFLevelIndex", 0);
        }

        if (PlayerPrefs.GetInt("PFLevelIndex") > 14)
        {
            PlayerPrefs.SetInt("PFLevelIndex", 14);
        }
        _index = PlayerPrefs.GetInt("PFLevelIndex");
        _levels[_index].SetActive(true);
        MessageCenter.AddMsgListener("PFOnStartTime", OnStartTime);
        MessageCenter.AddMsgListener("PFOnStopTime", OnStopTime);
        MessageCenter.AddMsgListener("PFOnTipsHand", PFOnTipsHand);
    }


    private void PFOnTipsHand(MessageEntity msgEntity)
    {
        if (isFail)
            return;
        _handTips.SetActive((bool)msgEntity.Value[0]);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("PFOnTipsHand", PFOnTipsHand);
        MessageCenter.RemoveMsgListener("PFOnStartTime", OnStartTime);
        MessageCenter.RemoveMsgListener("PFOnStopTime",OnStopTime);
    }

    public void CreateShape()
    {
        var levelCtrl = _levels[_index].GetComponent<PFLevelCtrl>();
        // The UI receives the active level's shape type list, and the click controller receives
        // that list plus the level's acid rain time.
        _onClickScr.OnSetType(levelCtrl.GetTpyes(), levelCtrl.GetAcidRainTime());
        _ui.SetTipsType(levelCtrl.GetTpyes());
    }

    public void CreateNextShapeUI(string ShpaeName)
    {
        _ui.NextShapeUI(ShpaeName);
    }

    private void OnStartTime(MessageEntity msgEntity)
    {
        if (_isTime)
            return;
        _isTime = true;
    }

    private void OnStopTime(MessageEntity msgEntity)
    {
        // Once this flag is set, Update no longer adds to _time, which freezes the value JudgeStar
        // reads.
        _isEndTime = true;
    }
    private bool _isEndTime;
    // Update is called once per frame
    void Update()
    {
        if (_isEndTime)
            return;
        if (_isTime)
        {
            // This uses scaled time, so time spent paused at timeScale 0 is not counted.
            _time += Time.deltaTime;
        }
    }

    private bool isFail;
    public void Fail()
    {
        if (isFail)
            return;
        isFail = true;
        //游戏失败音效
        Singleton<AudioManager>.Instance.PlayEffect("游戏结束", false);
        _againUI.SetActive(true);
        Debug.Log("失败");
        GetComponentInChildren<ParticleSystem>().Stop();
        // The fail count and help flag are updated through a zero-second wait in WaitToDoSomething
        // rather than inline.
        WaitToDoSomething.Instance.WaitForTimeToDo(0,()=> 
        {
            FailCount++;
            PFUI.IsHelp = false;
        });
    }
    public void Victory()
    {
        if (isFail)
            return;
        _nextUI.SetActive(true);
        Debug.Log("胜利");
        Singleton<AudioManager>.Instance.PlayEffect("胜利", false);
        MessageCenter.DispatchMessage("PFOnPlayPenguinDb", new MessageEntity(null, new object[] { "Happy" }));
        GetComponentInChildren<ParticleSystem>().Play();
        // Stars are judged before _index++, so they are saved under the level just finished. After
        // index 14, the next level wraps to 0.
        JudgeStar();
        _index++;
        if (_index >= 15)
        {
            _index = 0;
        }
        PlayerPrefs.SetInt("PFLevelIndex", _index);
        FailCount = 0;
        PFUI.IsHelp = false;
    }
    /// <summary>
    /// 切换到下一个提示
    /// </summary>
    public void NextType()
    {
        _ui.NextTips();
    }

    public void SetIsShape(bool isShape)
    {
        _onClickScr.SetIsShape(isShape);

    }

    /// <summary>
    /// 逐渐显示背景图片
    /// </summary>
    public void SetMask()
    {
        GameObject.Find("遮罩").GetComponent<SpriteRenderer>().DOFade(0.75f, 1);
    }
    /// <summary>
    /// 判断显示星星多少
    /// </summary>
    private void JudgeStar()
    {
        // Thresholds on elapsed seconds: under 20 gives 3 stars, 20 up to 50 gives 2, and 50 or
        // more gives 1. For example, 35 s yields 2 stars.
        if (_time < 20)
        {
            _star = 3;
        }
        else if (_time >= 20 && _time < 50)
        {
            _star = 2;
        }
        else
        {
            _star = 1;
        }
        PFJsonConfig.Instance.SetJson(_index, _star);
    }
}
