/*
 * Runs a countdown bar that crops an image and shows the remaining value as four digits. SetMaxPro
 * fills and stops the bar. SetProgress starts a countdown that ends in ModificationsManager.Fail
 * when it reaches zero. SetPro(true) drains the bar at double speed and reports a mark for each
 * further tenth lost, while SetPro(false) stops it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MddificationsNorPro : MonoBehaviour
{
    public static MddificationsNorPro Instance;
    public float MaxProgress;
    [SerializeField]
    private Image _img;
    private float _targetProgress;
    [SerializeField]
    private Text[] _timeUI;
    public float Speed=5;


    private float _curProgress = 0;
    private bool _isStart = false;
    private bool _isFail = true;
    private float _value;


    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        
    }
    void Update()
    {
        if (_isStart)
        {
            if(_curProgress > 0)
            {
                // Speed is in units per second, so at Speed 2 a value of 6 reaches 0 after 3
                // seconds; the clamp keeps it from going negative.
                _curProgress -= Time.deltaTime * Speed;
                _curProgress = _curProgress >= 0 ? _curProgress : 0;
                ResetTexture();
                // Each label shows one whole digit of the remaining value, from hundredths up to
                // tens: 12.34 fills them as 4, 3, 2, 1.
                _timeUI[0].text = ((int)(_curProgress / 0.01 % 10)).ToString();
                _timeUI[1].text = ((int)(_curProgress / 0.1 % 10)).ToString();
                _timeUI[2].text = ((int)(_curProgress / 1f % 10)).ToString();
                _timeUI[3].text = ((int)(_curProgress / 10f % 10)).ToString();
                // In draining mode, each time the remaining percentage falls below _value a mark
                // is added and the threshold drops by another 10.
                if(!_isFail)
                if(_curProgress/MaxProgress*100<_value)
                {
                    _value -= 10;
                    ModificationsManager.Instance.AddMark();
                }
            }
            else
            {
                // Clearing the flag stops Update from calling Fail again on later frames.
                _isStart = false;
                if(_isFail)
                ModificationsManager.Instance.Fail();
            }
        }
    }
    /// <summary>
    /// Crops the sprite from its left edge in proportion to the remaining value, kept between 1
    /// pixel and the full width: a 400-pixel texture at 2.5 of 10 keeps 100 pixels.
    /// </summary>
    void ResetTexture()
    {
        Texture2D tex = _img.sprite.texture;
        float width = tex.width * _curProgress / MaxProgress;
        float height = tex.height;
        //设置最小宽度
        width = width > 0 ? width : 1;
        //设置最大宽度
        width = width < tex.width ? width : tex.width;
        Sprite s = Sprite.Create(tex, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        _img.sprite = s;
        _img.SetNativeSize();
    }

    public void SetProgress(float progress)
    {
        Debug.Log("倒数时间为" + progress);
        Speed = 1;
        MaxProgress = progress;
        _isStart = true;
        _isFail = true;
        _curProgress = progress;
    }

    public void SetPro(bool b)
    {
        if (b)
        {
            Speed = 2;
        }
        else
        {
            Speed = 1;
        }
        Debug.Log(Speed);
        _isStart = b; 
        _isFail = !b;
        // The first threshold sits 10 points below the current percentage, so stopping at 6 of 10
        // sets it to 50.
        _value = _curProgress / MaxProgress * 100-10;


    }

    public void  SetMaxPro(float max)
    {
        MaxProgress = max;
        _curProgress = max;
        _isStart = false;
        ResetTexture();
    }


}
