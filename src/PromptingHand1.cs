/*
 * Shows a pulsing hint hand through a static Instance. OnTipsPlay shows child 0 and starts a scale
 * pulse. The first mouse click hides the hint. After that, Update counts down _waittime seconds of
 * idleness, restarting the count on each click, and replays the hint when it reaches zero.
 */
using UnityEngine;
using DG.Tweening;
using e = DG.Tweening.Ease;

public class PromptingHand1 : MonoBehaviour
{
    public static PromptingHand1 Instance;
    /// <summary>
    /// Idle seconds before the hint reappears; OnClick also restores this value on every click.
    /// </summary>
    [SerializeField]
    private float _waittime;

    /// <summary>
    /// 手
    /// </summary>
    private GameObject _tips;
    /// <summary>
    /// 开启手的播放
    /// </summary>
    private bool _tipsbool;
    /// <summary>
    /// 播放手的点击
    /// </summary>
    private bool _onclickbool;
    private SpriteRenderer _sprite;
    /// <summary>
    /// 时间
    /// </summary>
    private float _time;
    /// <summary>
    /// 是否可运行
    /// </summary>
    private bool _isplay;
    [SerializeField]
    private LoopType _loop = LoopType.Restart;
    [SerializeField]
    private e _ease = e.InOutBack;
    // Start is called before the first frame update
    private void Awake()
    {
        Instance = this;
        _isplay = false;
    }
    void Start()
    {
       _sprite = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // A timeScale of 0 freezes both the dismissal check and the idle countdown.
        if (Time.timeScale != 0 && _isplay)
        {
            OnClick();
        }
    }
    public void OnTipsPlay()
    {
        if (_sprite == null)
        {
            _sprite = GetComponent<SpriteRenderer>();
        }
        _time = _waittime;
        this.transform.GetChild(0).gameObject.SetActive(true);
        _onclickbool = true;
        _tipsbool = true;
        SetTips();

        _isplay = true;
    }
    /// <summary>
    /// 播放点击特效
    /// </summary>
    private void OnClick()
    {
        // While the hint is showing, the first click hides it and starts the idle countdown from
        // the value OnTipsPlay set.
        if(_onclickbool)
        {
            if(Input.GetMouseButtonDown(0))
            {
                _onclickbool = false;
                _tipsbool = false;
                this.transform.GetChild(0).gameObject.SetActive(false);
            }
            return;
        }
        _time -= Time.deltaTime;
        if(Input.GetMouseButtonDown(0))
        {
            _time = _waittime;
        }
        if(_time <= 0)
        {
            OnTipsPlay();
        }
    }
    /// <summary>
    /// 挥手特效
    /// </summary>

    private void SetTips()
    {
        // _tipsbool is checked only when each cycle begins, so after dismissal the current
        // grow-and-shrink cycle finishes and then the chain stops.
        if (_tipsbool)
        {
            var tweener = this.transform.DOScale(1f, 0.3f).SetEase(_ease);

            tweener.onComplete = delegate ()
            {
                tweener = this.transform.DOScale(0.7f, 0.5f).SetEase(_ease);
                tweener.onComplete = delegate ()
               {
                   SetTips();
               }; 
            };
        }
    }
}
