/*
 * Shows a hint hand that bobs diagonally forever and pulses in scale, then hides it on the first
 * mouse click while time is running. OnTipsPlay fades it in and arms the click. The mask object is
 * turned on at start and off when this component is destroyed.
 */
using UnityEngine;
using DG.Tweening;
public class ModificationsHand : MonoBehaviour {
    [SerializeField]
    private GameObject _maskBJ;
    [SerializeField]
    private float _waittime;

    private GameObject _tips;    //提示
    private bool _tipsbool;       //判断提示UI是否是隐藏还是显示
    private bool _onclickbool;    //判断是否开启可以点击状态
    private SpriteRenderer _sprite; //手指图片
    private float _time;            //计时器
    private bool _isplay;
    [SerializeField]
    private LoopType _loop = LoopType.Restart;
    [SerializeField]
    private Ease _ease = Ease.InOutBack;
    void Start()
    {
        _maskBJ.SetActive(true);
        _sprite = GetComponent<SpriteRenderer>();
        // It starts invisible, and OnTipsPlay right after fades it back in over one second.
        _sprite.material.DOFade(0, 0.1f);
        _isplay = false;
        OnTipsPlay();
        transform.DOLocalMove(transform.localPosition + new Vector3(-0.3f, 0.3f, 0), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }

    private void OnDestroy()
    {
        _maskBJ.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
        // With the time scale at zero, as the pause menu sets it, clicks are ignored.
        if(Time.timeScale!=0)
        if (_onclickbool && _isplay)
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
        this._time = _waittime;
        _sprite.material.DOFade(1, 1);
        _onclickbool = true;
        _tipsbool = true;
        SetTips();
        _isplay = true;
    }
    private void OnClick()
    {
        if (_onclickbool)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Clearing _tipsbool lets the current grow and shrink pair finish, then ends the
                // pulse loop, because SetTips checks it before starting another.
                _onclickbool = false;
                _tipsbool = false;
                _sprite.material.DOFade(0, 1);
            }
        }
    }

    private void SetTips()
    {
        if (_tipsbool)
        {
            // Pulses the hand (grow, then shrink) and repeats while the tips are on.
            transform.DOScale(1f, 0.3f).SetEase(_ease).onComplete = () =>
            {
                transform.DOScale(0.7f, 0.5f).SetEase(_ease).onComplete = SetTips;
            };
        }
    }
}
