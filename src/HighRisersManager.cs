/*
 * Scene-wide hub for this game. It forwards calls to the background generator, the UI and the
 * player, applies each level's settings, and handles the message-center events for continuing or
 * quitting after a fail. Instance is set in Awake. The three collaborators are found by object
 * name in Start, so forwarding calls made before Start runs would hit null fields.
 */
using UnityEngine;

public class HighRisersManager : MonoBehaviour
{
    public static HighRisersManager Instance;
    private HighRisersBG _bg;
    private HighRisersUI _ui;
    private HighRisersPlayer _player;
    [SerializeField]
    private GameObject[] _bj;
    [SerializeField]
    private Sprite[] _bgSprites;
    private int _levelindex = 0;
    /// <summary>
    /// Top height for the current level. The end of the tower and the player's limit are set at 1.5
    /// times this value.
    /// </summary>
    private int _maxhigh = 50;
    private bool _isnextUI = true;

    public bool _watchVideoContinue = false;
    private int _watchvideocontinue = 0;
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The screen is set to portrait.
        Screen.orientation = ScreenOrientation.Portrait;
        _bg = GameObject.Find("BG").GetComponent<HighRisersBG>();
        _ui = GameObject.Find("Canvas").GetComponent<HighRisersUI>();
        _player = GameObject.Find("Player").GetComponent<HighRisersPlayer>();
        Time.timeScale = 1;

        // Registered in Start and removed in OnDestroy, so the listeners live exactly as long as
        // this component.
        MessageCenter.AddMsgListener("WVContinueHighRisers",WVContinueHighRisers);
        MessageCenter.AddMsgListener("WVExitHighRisers", WVExitHighRisers);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("WVContinueHighRisers", WVContinueHighRisers);
        MessageCenter.RemoveMsgListener("WVExitHighRisers", WVExitHighRisers);
    }

    private void WVContinueHighRisers(MessageEntity msgEntity)
    {
        Continue();
    }
    private void WVExitHighRisers(MessageEntity msgEntity)
    {
        SetReturn();
    }


    public void SetReturn()
    {
        // The counter adds 1 when a video continue is allowed and 2 otherwise. Only a total of
        // exactly 1 offers the continue UI. For example, the first fail with the flag true gives 1
        // and shows the offer, and the next fail gives 2 and shows the fail screen. With the flag
        // false, the first fail already gives 2.
        if (_watchVideoContinue)
        {
            _watchvideocontinue += 1;
        }
        else
        {
            _watchvideocontinue += 2;
        }
        if (_watchvideocontinue == 1)
        {
                WatchVideoContinue.Instance.SetContinueUI(0, true);
        }
        else
        {
            Singleton<AudioManager>.Instance.PlayEffect("失败界面", false);
            _ui.SetReturnUI();
        }

    }

    public void Continue()
    {
        _player.Continue();
    }


    public void Delivery(Vector3 playerpos, int x)
    {
        _bg.Delivery(playerpos, x);
    }
    public void AddBGLength(float playerY)
    {
        _bg.AddLength(true, playerY);
    }
    public void SetHighText(float high)
    {
        _ui.SetHighTextUI(high);
    }
    public void SetNext()
    {
        // _isnextUI is never set back in this class, so the success panel and sound happen at most
        // once per manager instance.
        if(_isnextUI)
        {
            _isnextUI = false;
            _ui.SetNextUI();
            Singleton<AudioManager>.Instance.PlayEffect("成功界面", false);
        }

    }
    
    /// <summary>
    /// index picks the background sprite, so _bgSprites needs that entry. Cases 0 to 2 set the
    /// heights 50, 100 and 150, giving ends at 75, 150 and 225. They also set player speeds 5, 6
    /// and 7, and levels 1 and 2 turn on fault segments and props. Any other index changes only the
    /// sprite.
    /// </summary>
    public void NextLevel(int index)
    {
        PromptingHand1.Instance.OnTipsPlay();
        _levelindex = index;
        _bj[0].GetComponent<SpriteRenderer>().sprite = _bgSprites[index];
        switch (_levelindex)
        {
            case 0:
                _bj[1].SetActive(true);
                _bj[2].SetActive(true);
                _maxhigh = 50;
                _bg.SetEnd(_maxhigh*1.5f);
                _player.SetDrop(false,0, _maxhigh * 1.5f);
                _player.SetPlayerSpeed(5);

                break;
            case 1:
                _bj[3].SetActive(true);
                _bj[4].SetActive(true);
                _maxhigh = 100;
                _bg.SetEnd(_maxhigh * 1.5f);
                _bg.SetFault(true);
                _player.SetDrop(true,9, _maxhigh * 1.5f);
                _player.SetPlayerSpeed(6);

                break;
            case 2:
                _bj[5].SetActive(true);
                _bj[6].SetActive(true);
                _maxhigh = 150;
                _bg.SetEnd(_maxhigh * 1.5f);
                _bg.SetFault(true);
                _player.SetDrop(true,7, _maxhigh * 1.5f);
                _player.SetPlayerSpeed(7);

                break;
        }

    }

    // Update is called once per frame
    void Update()
    {

    }
}
