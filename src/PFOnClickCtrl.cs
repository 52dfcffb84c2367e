/*
 * Spawns the level's shapes one at a time from a list of type names, lets the player drag the
 * current one inside a bounded area by mouse or touch, and drops it on a click on this object or a
 * double tap. OnSetType stores the list and starts the chain, and each drop through Whereabouts
 * hands the shape to physics and calls CreateShape for the next one. Once the list is used up,
 * CreateShape stops the timer and schedules the acid-rain message. While a shape is held, Update
 * redraws guide lines reaching down from its points, and this object slides to x 15 on a press or
 * overlap and back to x 0 on a mouse release with no overlap.
 */
using DG.Tweening;
using UnityEngine;

public class PFOnClickCtrl : MonoBehaviour
{
    public bool IsComputer;

    /// <summary>
    /// Prefabs in the order the switch in CreateShape expects, indexes 0 to 4 for the five type
    /// names.
    /// </summary>
    [SerializeField] private GameObject[] _shapePres;

    private GameObject _shape;
    /// <summary>
    /// Position in _types of the next shape to spawn; it only counts up, so each list entry is
    /// spawned once.
    /// </summary>
    private int _index;
    /// <summary>
    /// True from the end of the spawn tween until a drop; it gates all input and the guide lines in
    /// Update.
    /// </summary>
    private bool _isOnClick;
    private bool _isShape;

    /// <summary>
    /// Indexed in step with _points, so it should hold no more entries than GetPos returns, which
    /// is two.
    /// </summary>
    [SerializeField] private SpriteRenderer[] _dottedLines;
    private Transform[] _points;
    private string[] _types;

    //酸雨等待时间
    private float _acidRainTime;

    //偏移位置的碰撞点
    private Vector2 _offset;

    private void Awake()
    {
    }

    private void Start()
    {
    }
    /// <summary>
    /// 设置物体是否在区分块上,并设置箱子自动回归
    /// </summary>
    public void SetIsShape(bool isShape)
    {
        // Overlap sends this object to x 15; clearing it does not move it back, a later mouse
        // release with no overlap does.
        _isShape = isShape;
        if (_isShape) 
            transform.DOMoveX(15, 0.3f).SetEase(Ease.InOutBack);
    }

    public void OnSetType(string[] type, float time)
    {
        _acidRainTime = time;
        _types = type;
        CreateShape();
    }

    private void CreateShape()
    {
        // Example: with three types, the fourth call, after the third drop, takes this branch
        // instead of spawning.
        if (_index >= _types.Length)
        {
            Debug.Log("准备下雨");
            MessageCenter.DispatchMessage("PFOnStopTime", null);
            // The rain message is sent _acidRainTime seconds after the timer is stopped.
            WaitToDoSomething.Instance.WaitForTimeToDo(_acidRainTime, () => { MessageCenter.DispatchMessage("OnCreateAcidRain", null); });
            transform.DOMoveX(15, 0.3f).SetEase(Ease.InOutBack);
            return;
        }

        switch (_types[_index])
        {
            case "三角形":
                _shape = Instantiate(_shapePres[0]);
                break;
            case "圆形":
                _shape = Instantiate(_shapePres[1]);
                break;
            case "木桶":
                _shape = Instantiate(_shapePres[2]);
                break;
            case "装鱼桶":
                _shape = Instantiate(_shapePres[3]);
                break;
            case "长方形":
                _shape = Instantiate(_shapePres[4]);
                break;
        }

        // This is the same array PFShapeCtrl.Start fills, so it holds the points by the time
        // _isOnClick lets TipsDottedLines read them, even though GetPos runs right after
        // Instantiate.
        _points = _shape.GetComponent<PFShapeCtrl>().GetPos();
        // The shape flies to (0, 2), the lower clamp edge used while dragging, and input opens
        // only when this 1 s tween completes.
        _shape.transform.DOMove(new Vector3(0, 2, 0), 1).onComplete = () =>
        {
            _shape.GetComponent<PFPlayAudio>().SetNewTips();
            _isOnClick = true;
            _dottedLines[0].transform.parent.gameObject.SetActive(true);
            MessageCenter.DispatchMessage("PFOnStartTime",null);
        };
        _index++;
    }

    private void Update()
    {
        if (!_isOnClick) return;
        TipsDottedLines();

        // Guide lines keep updating while the pointer is over UI; only dragging and dropping are
        // skipped.
        if (CheckClickUIObj.CheckIsClickUIObj()) return;
        if (IsComputer)
        {
            Computer();
        }
        else
        {
            Phone();
        }
    }

    private void Computer()
    {
        if (Input.GetMouseButtonDown(0))
        {
            transform.DOMoveX(15, 0.3f).SetEase(Ease.InOutBack);
            Vector2 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The grab offset keeps the grabbed point under the cursor; it stays zero until the
            // first press, which blocks dragging before that.
            _offset = position - (Vector2) _shape.transform.position;
        }


        if (Input.GetMouseButton(0) && _offset != Vector2.zero)
        {
            Vector2 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2 endPos = position - _offset;
            // Clamps the target to x in [-9, 9] and y in [2, 5]; e.g. a target of (10.5, 1.5)
            // becomes (9, 2).
            if (endPos.y < 2)
                endPos.y = 2;

            if (endPos.y > 5)
                endPos.y = 5;

            if (endPos.x < -9)
                endPos.x = -9;

            if (endPos.x > 9)
                endPos.x = 9;
            // A short tween each frame smooths the mouse drag; the touch path sets the position
            // directly.
            _shape.transform.DOMove(endPos, 0.1f);
        }
        if(Input.GetMouseButtonUp(0)&&!_isShape)
            transform.DOMoveX(0, 0.3f).SetEase(Ease.InOutBack);
    }

    #region 手机
    private void Phone()
    {
        if (Input.touchCount == 0) return;

        if (Input.GetTouch(0).phase == TouchPhase.Began)
        {
            Vector2 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            _offset = position - (Vector2) _shape.transform.position;
        }

        if (Input.GetTouch(0).phase == TouchPhase.Moved && _offset != Vector2.zero)
        {
            Vector2 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2 endPos = position - _offset;
            if (endPos.y < 2)
                endPos.y = 2;

            if (endPos.y > 5)
                endPos.y = 5;

            if (endPos.x < -9)
                endPos.x = -9;

            if (endPos.x > 9)
                endPos.x = 9;
            _shape.transform.position = endPos;
        }

        // A double tap that begins while no overlap is reported drops the shape; with a mouse the
        // drop comes from OnMouseDown.
        if (Input.GetTouch(0).tapCount == 2)
            if (Input.GetTouch(0).phase == TouchPhase.Began && !_isShape)
            {
                Whereabouts();
            }
    }
    #endregion

    /// <summary>
    /// 设置投放点的虚线提示
    /// </summary>
    private void TipsDottedLines()
    {
        for (int i = 0; i < _dottedLines.Length; i++)
        {
            // Casts along each point's local down; a hit on the object named PFOnClickCtrl is
            // ignored, and with no usable hit the line keeps its previous length.
            RaycastHit2D hit2D = Physics2D.Raycast(_points[i].position, -_points[i].up);
            _dottedLines[i].transform.position = _points[i].position;
            if (hit2D && hit2D.transform.name != "PFOnClickCtrl")
            {
                _dottedLines[i].size = new Vector2(0.06f, hit2D.distance);
            }
        }
    }

    /// <summary>
    /// Clicking this object's own collider drops the shape, so the object needs a collider.
    /// </summary>
    private void OnMouseDown()
    {
        Whereabouts();
    }

    void Whereabouts()
    {
        AudioManager.Instance.PlayEffect("点击");
        // The shape goes to physics and its PFShapeCtrl is disabled, which stops its idle-hint
        // timer, before input closes and the next shape spawns.
        PFMgr.Instance.NextType();
        PFShapeCtrl shapeCtrl = _shape.GetComponent<PFShapeCtrl>();
        shapeCtrl.Whereabouts();
        shapeCtrl.enabled=false;
        _isOnClick = false;

        _dottedLines[0].transform.parent.gameObject.SetActive(false);
        CreateShape();
    }
}
