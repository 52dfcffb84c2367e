/*
 * Runs the ticket level for three roles. A role walks in side-on and is swapped for the matching
 * _roles prefab, and the ruler appears. A "PointerResult" message marks the full or half ticket as
 * right and pulses it. The player clicks a ticket to drag a copy and releases it near the role. A
 * right ticket is handed over, and the role's StretchOut2 completion starts the walk to the gate,
 * where the camera follows, the ticket is checked and the role leaves. After the third role it
 * sends "PLAY_GAMEOVER_ANIM".
 */
using System.Collections.Generic;
using DG.Tweening;
using DragonBones;
using UnityEngine;

public class TheTicketMgr : MonoBehaviour
{
    [SerializeField]//角色侧面
    private GameObject[] _roleSides;
    [SerializeField]//角色
    private GameObject[] _roles;
    [SerializeField]
    private GameObject _roleSidePos;
    [SerializeField]
    private GameObject _rolePos;
    [SerializeField]
    private GameObject _goRuler;
    [SerializeField]
    private GameObject _ticketBig; //全票
    [SerializeField]
    private GameObject _ticketSmall; //半票
    [SerializeField]
    private GameObject _goTicketCheck;//检票机

    private GameObject _curRoleSide; //当前角色侧面
    private GameObject _curRole; //当前角色

    private int _curRoleIndex;

    private GameObject _curTicket;
    /// <summary>
    /// Which ticket is right for the current role; set by OnPointerResult and cleared once that
    /// ticket is handed over.
    /// </summary>
    private bool _isBigTicket;
    private bool _isSmallTicket;
    /// <summary>
    /// Which ticket the player picked up, compared with the flags above on release.
    /// </summary>
    private bool _isCatchBig;
    private bool _isCatchSmall;
    private Vector2 _curTicketOriginPos;

    /// <summary>
    /// Never cleared, so the three roles are always distinct; _roleSides needs at least three
    /// entries or the draw loop in CreateRoleSide cannot end.
    /// </summary>
    private readonly List<int> _roleIndexList = new List<int>(); //角色序号列表 不重复

    private UnityArmatureComponent _roleBone;
    private int _count;
    #region 生命周期
    private void Awake()
    {
        MessageCenter.AddMsgListener("PointerResult",OnPointerResult);
    }

    private void OnDestroy()
    { 
        MessageCenter.RemoveMsgListener("PointerResult", OnPointerResult);
    }

    private void Start()
    {
        CreateRoleSide();
    }

    private void Update()
    {
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        //罚单点击
        if (Input.GetMouseButtonDown(0))
        {
            //检测鼠标位置有没有碰撞器
            Collider2D col=Physics2D.OverlapPoint(pos);
            if(!col)
                return;

            // Only one dragged copy at a time; a copy still flying back after a wrong release also
            // blocks new clicks.
            if(_curTicket)
                return;

            // No ticket can be taken before PointerResult has chosen the right one.
            if(!_isBigTicket && !_isSmallTicket)
                return;

            if (col.gameObject ==_ticketBig)
            {
                //拿起罚单
                _curTicket = Instantiate(_ticketBig);
                _isCatchBig = true;
                _curTicketOriginPos =_curTicket.transform.position;
                VoiceManager.Instance.PlayVoices("全票");
            }
            if (col.gameObject == _ticketSmall)
            {
                _curTicket = Instantiate(_ticketSmall);
                _isCatchSmall = true;
                _curTicketOriginPos = _curTicket.transform.position;
                VoiceManager.Instance.PlayVoices("半票");
            }

            Debug.Log("拿起票音效");
            Singleton<AudioManager>.Instance.PlayEffect("Click");
        }

        //鼠标拖拽
        if (Input.GetMouseButton(0))
        {
            // Destroyed objects compare equal to null in Unity, so a handed-over ticket stops
            // dragging.
            if (_curTicket == null)
                return;

            if (_isBigTicket || _isSmallTicket)
            {
                _curTicket.transform.position = pos;
            }
        }

        //鼠标松开
        if (Input.GetMouseButtonUp(0))
        {
            if (_curTicket == null)
                return;

            // Released more than 2 units from the visitor, the copy flies back like a wrong ticket.
            if (Vector3.Distance(_curTicket.transform.position, _curRole.transform.position) < 2)
            {
                Debug.Log("给票角色");
                // Both flags must agree. If the full ticket is right but the half was picked, the
                // drop goes to SelectWrongTicket even on the role.
                if (_isBigTicket && _isCatchBig)
                {
                    SelectRightTicket(_ticketBig);
                }
                else if (_isSmallTicket && _isCatchSmall)
                {
                    SelectRightTicket(_ticketSmall);
                }
                else
                {
                    SelectWrongTicket();
                }
            }
            else
            {
                SelectWrongTicket();
            }
        }
    }

    #endregion
    #region 自定义函数

    private void SelectRightTicket(GameObject ticketType)
    {
        _curRole.transform.Find("票").gameObject.SetActive(true);
        _curRole.transform.Find("票").GetComponent<SpriteRenderer>().sprite = ticketType.GetComponent<SpriteRenderer>().sprite;
        _isSmallTicket = _isBigTicket = false;
        _isCatchSmall = _isCatchBig = false;
        // Stops the pulse and returns both tickets to scale 1, undoing the DOScale shrink toward
        // 0.8.
        _ticketBig.transform.DOKill();
        _ticketSmall.transform.DOKill();
        _ticketBig.transform.localScale = Vector3.one;
        _ticketSmall.transform.localScale = Vector3.one;
        Destroy(_curTicket);

        // After a second the role plays StretchOut2 once; its completion in OnRoleAnimFinish
        // starts RoleMove.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
        {
            _curRole.transform.Find("票").gameObject.SetActive(false);
            _roleBone.animation.Play("StretchOut2",1);
        });

        VoiceManager.Instance.PlayVoices("谢谢");
        Debug.Log("拿对票音效");
        Singleton<AudioManager>.Instance.PlayEffect("Right");


    }

    private void SelectWrongTicket()
    {
        // The right-ticket flags stay set, so the player can try again.
        _isCatchSmall = _isCatchBig = false;
        _curTicket.transform.DOMove(_curTicketOriginPos, 0.5f);
        // Destroyed when the 0.5 second return ends; until then _curTicket blocks another pick.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () => Destroy(_curTicket));
        Debug.Log("拿错票音效");
        Singleton<AudioManager>.Instance.PlayEffect("Wrong");

    }

    //取罚单动画回调
    void OnPointerResult(MessageEntity me)
    {
        // Played once; its completion switches to the StretchOutIdle loop in OnRoleAnimFinish.
        _roleBone.animation.Play("StretchOut1",1);

        // Only the key "QuanPiao" selects the full ticket; any other key selects the half ticket.
        if (me.Key == "QuanPiao")
        {
            _ticketBig.transform.DOScale(0.8f, 0.5f).SetLoops(-1,LoopType.Yoyo);
            _isBigTicket = true;
            VoiceManager.Instance.PlayVoices("超过1米2要买全票哦");
        }
        else
        {
            _ticketSmall.transform.DOScale(0.8f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            _isSmallTicket = true;
            VoiceManager.Instance.PlayVoices("没超过1米2可以买半票");
        }

    }
    #endregion
    #region 创建角色
    //创建角色侧面
    private void CreateRoleSide()
    {
        do
        {
            _curRoleIndex = Random.Range(0, _roleSides.Length);
        } while (_roleIndexList.Contains(_curRoleIndex));

        _roleIndexList.Add(_curRoleIndex);
        _curRoleSide = Instantiate(_roleSides[_curRoleIndex]);
        _curRoleSide.transform.position = _roleSidePos.transform.position;

        //播放走路动画
        UnityArmatureComponent roleBone= _curRoleSide.GetComponentInChildren<UnityArmatureComponent>();
        roleBone.armature.flipX = true;
        roleBone.animation.Play("Walk", -1);

        // The x tween lasts 4 seconds, but the side view is hidden at 3.5 seconds and the _roles
        // prefab takes over at _rolePos.
        _curRoleSide.transform.DOMoveX(-1.5f, 4);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(3.5f, () =>
        {
            _curRoleSide.SetActive(false);
            //创建角色
            CreateRole();
        });

        SingletonNormal<GameData>.Instance.CurRoleIndex = _curRoleIndex;
    }

    //创建角色
    private void CreateRole()
    {
        // Reuses the side view's index, so _roles and _roleSides must list roles in the same
        // order.
        _curRole = Instantiate(_roles[_curRoleIndex]);
        // Role 3 is placed 0.7 units lower than the others.
        if (_curRoleIndex == 3)
            _curRole.transform.position = _rolePos.transform.position + new Vector3(0, -0.7f, 0);
        else
        {
            _curRole.transform.position = _rolePos.transform.position ;
        }
        //获取组件
        _roleBone = _curRole.GetComponentInChildren<UnityArmatureComponent>();
        //播idle动画
        _roleBone.animation.Play("Idle",-1);
        // COMPLETE fires when a finite playback ends, which drives the StretchOut1 and StretchOut2
        // steps.
        _roleBone.AddDBEventListener(EventObject.COMPLETE,OnRoleAnimFinish);

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () => { _goRuler.SetActive(true);});
    }
    private void OnRoleAnimFinish(string type,EventObject eo)
    {
        if (eo.animationState.name == "StretchOut1")
        {
            _roleBone.animation.Play("StretchOutIdle", -1);
        }

        if (eo.animationState.name == "StretchOut2")
        {
            _curRole.transform.Find("票").gameObject.SetActive(false);
            RoleMove();
        }
    }
    //角色走动
    private void RoleMove()
    {
        _curRole.SetActive(false);
        _curRoleSide.SetActive(true);
        _curRoleSide.GetComponentInChildren<UnityArmatureComponent>().animation.Play("Walk",-1);
        
        // The side view and the camera both reach x 22.5 in 6 seconds, so the camera tracks the
        // role to the gate.
        _curRoleSide.transform.DOMove(new Vector3(22.5f, -0.5f), 6);
        Camera.main.transform.DOMoveX(22.5f, 6);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(5.5f, () =>
        {
            // At 5.5 seconds, just before the walk ends, the role view takes over 1 unit above the
            // side view.
            _curRole.transform.position = _curRoleSide.transform.position + new Vector3(0, 1f, 0);
            _curRole.SetActive(true);
            _roleBone.animation.Play("Idle",-1);
            _curRoleSide.SetActive(false);

            RoleCheckTicket();

        });


    }
    //角色检票
    private void RoleCheckTicket()
    {
        _roleBone.animation.Play("StretchOut1",1);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.8f, () =>
        {
            GameObject go = _curRole.transform.Find("票").gameObject;
            go.SetActive(true);
            // 0.8 seconds into StretchOut1 the ticket flies to the gate at (16.5,-3) while the
            // gate plays Check once.
            go.transform.DOMove(new Vector3(16.5f, -3), 1);
            _goTicketCheck.GetComponent<UnityArmatureComponent>().animation.Play("Check",1);

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
            {
                Debug.Log("验票音效");
                Singleton<AudioManager>.Instance.PlayEffect("点击关卡");

                go.SetActive(false);
                // Removed before StretchOut2 plays again; otherwise its completion would call
                // RoleMove and restart the walk to the gate.
                _roleBone.RemoveDBEventListener(EventObject.COMPLETE, OnRoleAnimFinish);
                _roleBone.animation.Play("StretchOut2",1);
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () =>
                {
                    _roleBone.animation.Play("Walk", -1);
                    // The role walks down to y -10 over 4 seconds before cleanup.
                    _curRole.transform.DOMoveY(-10, 4).onComplete = OnRoleMoveComplete;
                    VoiceManager.Instance.PlayVoices("欢迎光临");
                });
            });
        });
    }


    #endregion
    #region 角色移动完成

    private void OnRoleMoveComplete()
    {
        Destroy(_curRole.gameObject);
        Destroy(_curRoleSide);
        _count++;

        // Three roles end the level. Otherwise the camera is moved back from x 22.5 to its start
        // for the next role.
        if (_count >= 3)
        {
            Debug.Log("完成售票关卡");
            MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM");

        }
        else
        {
            Camera.main.transform.position = new Vector3(0, 0, -10);

            CreateRoleSide();
        }

    }
    #endregion
}
