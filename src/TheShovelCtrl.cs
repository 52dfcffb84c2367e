/*
 * Drives the draggable shovel. Holding it over a candy pile adds one random candy from that pile
 * every 20 physics steps, up to four. Touching the bag tips them out: candies of an ordered kind
 * fall and are counted until that kind's "SetCandy" target is reached, and each one sends its
 * running total as "GetCandy". The others return to where they started. Dragging is blocked while
 * _isFreeze is set, during the tutorial and while a drop plays.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class TheShovelCtrl : MonoBehaviour
{
    public Vector3 Offset;
    /// <summary>
    /// The four slots match the cap of four held candies in GetCandy.
    /// </summary>
    private Vector2[] _goPos;

    private Animation _anim;

    private int _count;
    private int _shovelCandyCount;

    private bool _isFreeze; //冻住
    private int _candyIndex1;//第一种糖果序号
    private int _candyIndex2;

    private int _candyNum1;//应获取糖果数
    private int _candyNum2;

    private int _candyCount1;//已获取糖果数
    private int _candyCount2;

    /// <summary>
    /// Static, so the tutorial is requested only once, even after the scene reloads for the next
    /// order.
    /// </summary>
    private static bool _isShowTips;
    #region 生命周期
    private void Awake()
    {
        MessageCenter.AddMsgListener("SetCandy",OnSetCandy);
        MessageCenter.AddMsgListener("CandyTipsOver",OnCandyTipsOver);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("SetCandy", OnSetCandy);
        MessageCenter.RemoveMsgListener("CandyTipsOver",OnCandyTipsOver);
    }

    private void Start()
    {
        _goPos=new Vector2[]{new Vector2(-0.14f,0), new Vector2(0.26f, -0.11f), new Vector2(0, -0.32f), new Vector2(-0.36f, -0.23f)};
        _anim = GetComponent<Animation>();
    }

    #endregion
    #region 监听回调
    //提示演示结束
    private void OnCandyTipsOver(MessageEntity msgEntity)
    {
        _isFreeze = false;
    }

    //设置糖果信息
    private void OnSetCandy(MessageEntity me)
    {
        // Arrives twice per order, once for each candy kind.
        if (me.Key == "Candy1")
        {
            _candyIndex1 = (int) me.Value[0];
            _candyNum1 = (int) me.Value[1];
        }
        else
        {
            _candyIndex2 = (int) me.Value[0];
            _candyNum2 = (int) me.Value[1];
        }
        if (!_isShowTips)
        {
            _isFreeze = true;
            MessageCenter.DispatchMessage("ShowCandyTips");
            _isShowTips = true;
        }
        
    }
    #endregion

    private void OnMouseDrag()
    {
        if (_isFreeze)
            return;

        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // z is forced to 0 before Offset is added, keeping the shovel on the 2D plane.
        transform.position = new Vector3(pos.x, pos.y, 0) + Offset;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        //碰撞到袋子
        if (col.gameObject.tag == "CandyBag")
        {
            CandyDrop(col.gameObject);
        }
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        // The bag is handled in OnTriggerEnter2D, and any other collider is treated as a pile
        // whose children are candies.
        if (col.gameObject.tag == "CandyBag")
            return;
        //累计大于某个数值，获取一次糖果
        _count++;
        // Runs each physics step while overlapping, so a candy is added about every 0.4 seconds at
        // the default 0.02 second fixed step.
        if (_count % 20 == 0)
        {
            GetCandy(col.gameObject);
            _count = 0;

        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Leaving any collider drops partial progress toward the next 20 steps.
        _count = 0;
    }
    /// <summary>
    /// 获取糖果
    /// </summary>
    /// <param name="go"></param>
    private void GetCandy(GameObject go)
    {
        //最多可装4个糖果
        if (_shovelCandyCount >= 4)
            return;

        int rdmIndex = Random.Range(0, go.transform.childCount);
        GameObject candy = go.transform.GetChild(rdmIndex).gameObject;//随机糖果
        candy.transform.SetParent(transform);
        // The slot follows the held count, e.g. the third candy goes to _goPos[2].
        candy.transform.localPosition=_goPos[_shovelCandyCount];
        SpriteRenderer sr = candy.GetComponent<SpriteRenderer>();
        // Raised by 10 so held candies draw above the pile; CandyDrop lowers it by the same amount
        // on return.
        sr.sortingOrder +=10;
        _shovelCandyCount++;
        transform.DOPunchScale(new Vector3(0.3f,0.3f,0.3f), 0.3f, 10, 1);
        Singleton<AudioManager>.Instance.PlayEffect("点击关卡");
    }
    /// <summary>
    /// 糖果掉落
    /// </summary>
    private void CandyDrop(GameObject go)
    {
        _isFreeze = true;
        transform.position = go.transform.position  + new Vector3(0,3.5f,0);
        _anim.Play();

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.4f, () =>
        {
            //创建数组把糖果列表全部存储到数组里面  防止加入新的后 for循环会再次获取到糖果
            List<GameObject> candyList = new List<GameObject>();
            for (int i = 0; i < transform.childCount; i++)
            {
                candyList.Add(transform.GetChild(i).gameObject);
            }
            for (int i = 0; i < candyList.Count; i++)
            {
                GameObject candy = candyList[i].gameObject;
                CandyCtrl cs = candy.GetComponent<CandyCtrl>();
                // A candy counts only while its kind is below target, so extras of a wanted kind
                // go back too. Example: target 2 with none counted and three of that kind held:
                // two fall and send totals 1 and 2, and the third returns.
                if (cs.CandyIndex == _candyIndex1 && _candyCount1 < _candyNum1)
                {
                    candy.GetComponent<Rigidbody2D>().gravityScale = 1;
                    // Falling candies stay children until they are destroyed 1.1 seconds after the
                    // drop, before FinishOne empties the count at 2 seconds.
                    Destroy(candy, 0.7f);
                    _candyCount1++;
                    MessageCenter.DispatchMessage("GetCandy",new MessageEntity("Candy1",_candyCount1));
                }
                else if (cs.CandyIndex == _candyIndex2 && _candyCount2 < _candyNum2)
                {
                    candy.GetComponent<Rigidbody2D>().gravityScale = 1;
                    Destroy(candy, 0.7f);
                    _candyCount2++;
                    MessageCenter.DispatchMessage("GetCandy", new MessageEntity("Candy2", _candyCount2));
                }
                else
                {
                    //回笼
                    candy.transform.SetParent(cs.OriginParent);
                    candy.transform.DOLocalMove(cs.OriginPos, 1);
                    SpriteRenderer sr = candy.GetComponent<SpriteRenderer>();
                    sr.sortingOrder -= 10;
                }
            }

            if (candyList.Count > 0)
            {
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
                {
                    Singleton<AudioManager>.Instance.PlayEffect("物品掉落");
                });
            }
        });
        // This 2 second timer starts at the drop and runs independently of the 0.4 second
        // callback.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2f, () =>
        {
            FinishOne();
        });

    }

    /// <summary>
    /// 完成一次打糖果
    /// </summary>
    private void FinishOne()
    {
        // Clears the rotation left by the drop animation before sending the shovel to (7,1.7).
        transform.eulerAngles = Vector3.zero;
        transform.DOMove(new Vector3(7,1.7f), 1);
        _shovelCandyCount = 0;
        _isFreeze = false;
    }

}
