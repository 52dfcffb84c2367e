/*
 * Handles a single shape: it finds the two child points used for drop guides, fades its sprite
 * while it overlaps any trigger and reports that to PFMgr, sends a hint message after 10 s without
 * a drop, and becomes a solid dynamic body when dropped.
 */
using UnityEngine;

public class PFShapeCtrl : MonoBehaviour
{
    private SpriteRenderer _sprite;
    private Color _color;
    /// <summary>
    /// Number of triggers overlapped right now, so the sprite is restored only when the last one
    /// leaves; e.g. enter two, exit one leaves it faded.
    /// </summary>
    private int _count;

    private float _time;
    private bool _isTips;

    /// <summary>
    /// Children Point1 and Point2 fill slots 0 and 1.
    /// </summary>
    private Transform[] _pos = new Transform[2];

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 1; i < _pos.Length + 1; i++)
        {
            _pos[i - 1] = transform.Find("Point" + i);
        }

        _sprite = transform.Find("图片").GetComponent<SpriteRenderer>();
        _color = _sprite.color;
    }

    private void Update()
    {
        if (_isTips) return;
        _time += Time.deltaTime;
        if (_time >= 10)
        {
            _isTips = true;
            MessageCenter.DispatchMessage("PFOnTipsHand",new MessageEntity(null,new object[]{true}));
        }
    }

    public void Whereabouts()
    {
        GetComponent<Collider2D>().isTrigger = false;
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        // The hide message is sent only if the show message went out.
        if (!_isTips) return;
        MessageCenter.DispatchMessage("PFOnTipsHand", new MessageEntity(null, new object[] { false }));
    }

    /// <returns>返回左右两个距离碰撞的点的坐标</returns>
    public Transform[] GetPos()
    {
        return _pos;
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        _count++;
        _color.a = 0.5f;
        _sprite.color = _color;
        _sprite.transform.GetChild(0).gameObject.SetActive(true);
        PFMgr.Instance.SetIsShape(true);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        _count--;
        if (_count <= 0)
        {
            _color.a = 1;
            _sprite.color = _color;
            _sprite.transform.GetChild(0).gameObject.SetActive(false);
            PFMgr.Instance.SetIsShape(false);
        }
    }


}
