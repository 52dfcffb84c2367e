/*
 * Drives a claw-machine hook as a per-frame state machine: Update dispatches on _hookState to a
 * movement or grip routine, and each routine advances the hook a little and switches state when it
 * reaches its limit. Movement goes through Rigidbody2D.MovePosition from the cached _hookX/_hookY.
 * The grip is modelled by shrinking or growing the distance of the second DistanceJoint2D on
 * _DJGo. ChangeHookState and MoveHorizontal are public, and trigger contacts and "CatchItem"
 * messages push the hook into Close or Up. A typical cycle is Down, Close, Up, then horizontal
 * return, ending in Open or Idle depending on IsHold.
 */
using UnityEngine;

public class TheHookCtrl : MonoBehaviour
{
    public bool IsHold;
    public Vector2 StartPos = new Vector2(4.4f, 5.5f);
    public Vector2 EndPos = new Vector2(4.4f, 5.5f);
    [HideInInspector]
    public HookState _hookState = HookState.Idle;

    [SerializeField]
    GameObject _DJGo;

    DistanceJoint2D _dj;
    /// <summary>
    /// Cached hook position that every MovePosition target is built from; Start seeds it from
    /// StartPos.
    /// </summary>
    float _hookX, _hookY;
    bool _isCatch;
    Rigidbody2D _hookRb;

    public enum HookState
    {
        Disable,
        Idle,
        Down,
        Up,
        Open,
        Close,
        ReturnBack
    }

    void Awake()
    {
        MessageCenter.AddMsgListener("CatchItem",OnCatchItem);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("CatchItem",OnCatchItem);
    }

    /// <summary>
    /// A "ColWall" key ends the descent and starts the rise at once. Any other key must carry a
    /// bool in Value[0], which HookClose reads to stop tightening.
    /// </summary>
    void OnCatchItem(MessageEntity me)
    {
        Singleton<AudioManager>.Instance.StopEffect("爪子下落");
        if (me.Key == "ColWall")
        {
            _hookState = HookState.Up;
            MessageCenter.DispatchMessage("ShowTips", new MessageEntity(null, new object[] { true }));
            Singleton<AudioManager>.Instance.PlayEffect("金属碰撞", false);
        }
        else { _isCatch = (bool)me.Value[0];}
    }

    void Start()
    {
        _hookRb = GetComponent<Rigidbody2D>();
        // Index 1 takes the second joint, so Start throws if _DJGo has fewer than two.
        _dj = _DJGo.GetComponents<DistanceJoint2D>()[1];
        transform.position = StartPos;
        _hookX = StartPos.x;
        _hookY = StartPos.y;
    }

    void Update()
    {
        switch (_hookState)
        {
            case HookState.Idle:
                break;
            case HookState.Down:
                MoveDown();
                break;
            case HookState.Up:
                MoveUp();
                break;
            case HookState.Open:
                HookOpen();
                break;
            case HookState.Close:
                HookClose();
                break;
            case HookState.ReturnBack:
                MoveToOriginPos();
                break;
            default:
                break;
        }
    }

    public void ChangeHookState(HookState hookState)
    {
        _hookState = hookState;
    }

    /// <summary>
    /// The clamp applies only after an overshoot. At _hookX = 4.45 the value snaps to 4.4 without
    /// moving, and the next call moves again. Speed is 3 units per second times dir.
    /// </summary>
    public void MoveHorizontal(int dir)
    {
        if (_hookX < -4.4f)
        {
            _hookX = -4.4f;
        }
        else if (_hookX > 4.4f)
        {
            _hookX = 4.4f;
        }
        else
        {
            _hookX += Time.deltaTime * 3 * dir;
            _hookRb.MovePosition(new Vector2(_hookX, _hookY));
        }
    }

    void MoveVertical(int dir)
    {
        _hookY += Time.deltaTime * 3 * dir;
        _hookRb.MovePosition(new Vector2(_hookX, _hookY));
    }

    void MoveDown()
    {
        // Descends until y falls to 2, then starts closing in that same frame.
        if (_hookY > 2f)
        {
            MoveVertical(-1);
        }
        else
        {
            HookClose();
        }
    }

    void MoveUp()
    {
        if (_hookY < EndPos.y)
        {
            MoveVertical(1);
        }
        else
        {
            MoveToOriginPos();
        }
    }

    void MoveToOriginPos()
    {
        // Within 0.1 of EndPos.x counts as arrived, because frame-sized steps rarely land exactly
        // on it.
        if (Mathf.Abs(_hookX - EndPos.x) > 0.1)
        {
            if (_hookX > EndPos.x)
            {
                MoveHorizontal(-1);
            }
            else
            {
                MoveHorizontal(1);
            }
        }
        else
        {
            if (!IsHold) {HookOpen();}
            else {_hookState = HookState.Idle;}
        }
    }

    void HookClose()
    {
        // The joint shrinks by 1 unit per second. From 1.65 it reaches 1.1 in about 0.55 s, unless
        // the catch flag ends closing early.
        if (_isCatch) { _hookState = HookState.Up; }
        else if (_dj.distance > 1.1f)
        {
            _dj.distance -= Time.deltaTime;
        }
        else
        {
            _hookState = HookState.Up;
        }
    }

    void HookOpen()
    {
        // Opening lengthens the joint back to 1.65, then the hook idles.
        if (_dj.distance < 1.65f)
        {
            _dj.distance += Time.deltaTime;
        }
        else
        {
            _hookState = HookState.Idle;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Touching an item or toy starts closing. Two specific object names also dispatch GetItem
        // with their own keys.
        if (col.tag == "Item" || col.tag=="Toy")
        {
            _hookState = HookState.Close;
            if (col.gameObject.name == "电钻")
            {
                MessageCenter.DispatchMessage("GetItem", new MessageEntity("Driller", new object[0]));
            }
            if (col.gameObject.name == "能量石")
            {
                MessageCenter.DispatchMessage("GetItem", new MessageEntity("EnergyStone", new object[0]));
            }
            MessageCenter.DispatchMessage("ShowTips", new MessageEntity(null, new object[] { false }));
        }
    }
}
