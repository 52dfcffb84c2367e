/*
 * Runs one candy order. A random customer walks up, and two candy kinds are shown, each with a
 * target of 1 to 4. The order goes out as "SetCandy", and progress comes back as "GetCandy"
 * totals. When both targets are met, the first completed order of a run reloads the scene after 3
 * seconds and the second sends "PLAY_GAMEOVER_ANIM". Static fields keep the completion count and
 * the used customers across those reloads.
 */
using System.Collections.Generic;
using DG.Tweening;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

public class CandyMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject _uiBg; //图片背景
    [SerializeField]
    private Image _imgCandy1; //糖片1
    [SerializeField]
    private Image _imgCandy2; //糖片2

    [SerializeField]
    private Text _txtCandy1;
    [SerializeField]
    private Text _txtCandy2;

    [SerializeField]
    private GameObject[] _roles;

    [SerializeField]
    private GameObject _rolePoint;

    private readonly List<int> _candyList=new List<int>();//糖果列表
    private string PATH;

    private int _candyNum1; //订单上需要的糖果数
    private int _candyNum2;

    private int _candyCount1; //已经得到的糖果数
    private int _candyCount2;

    /// <summary>
    /// Static, so it survives scene reloads and keeps CreateRole from repeating a customer until
    /// every prefab has appeared.
    /// </summary>
    private static List<int> _roleIndexList=new List<int>();
    private GameObject _curRole;

    /// <summary>
    /// A scene reload does not reset this static count, which is what lets the second order end the
    /// level.
    /// </summary>
    private static int _finishTimes;

    #region 生命周期
    private void Awake()
    {
        PATH = "Candy/Candy";
        MessageCenter.AddMsgListener("GetCandy",OnGetCandy);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("GetCandy", OnGetCandy);
    }

    private void Start()
    {
        CreateRole();
    }
    #endregion
    #region 事件回调

    private void OnGetCandy(MessageEntity me)
    {
        if (me.Key == "Candy1")
        {
            // Value[0] is the shovel's running total, not an increment, so it is stored as is.
            _candyCount1 = (int)me.Value[0];
            UpdateTxtCandy1(_candyCount1);
        }
        else
        {
            _candyCount2 = (int)me.Value[0];
            UpdateTxtCandy2(_candyCount2);
        }

        if (_candyCount1 >= _candyNum1 && _candyCount2 >= _candyNum2)
        {
            Debug.Log("完成一次买糖果");
            VoiceManager.Instance.PlayVoices("谢谢你");
            _curRole.GetComponentInChildren<UnityArmatureComponent>().animation.Play("HappyFinish1",-1);
            _finishTimes++;
            if (_finishTimes >= 2)
            {
                Debug.Log("完成糖果屋关卡");
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(3, () =>
                {
                    MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM");
                });

                // Without this reset the static value would carry into a later run.
                _finishTimes = 0;
            }
            else
            {
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(3, () =>
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                });
                
            }
        }
    }
    #endregion
    #region 自定义函数
    //创建角色
    private void CreateRole()
    {
        int index;
        // Redraws until the index is unused; this ends because the list empties as soon as it
        // holds every index. Example with 3 prefabs: after 2 and 0, only 1 can be drawn, then the
        // list fills and is cleared.
        do
        {
            index = Random.Range(0, _roles.Length);
        } while (_roleIndexList.Contains(index));
        _roleIndexList.Add(index);
        if (_roleIndexList.Count >= _roles.Length)
        {
            _roleIndexList.Clear();
        }

        _curRole = Instantiate(_roles[index]);
        _curRole.transform.position = _rolePoint.transform.position;
        _curRole.GetComponentInChildren<UnityArmatureComponent>().animation.Play("Walk",-1);
        // The customer's world y tweens to 1 over 4 seconds, and the order appears only on
        // arrival.
        _curRole.transform.DOMoveY(1, 4).onComplete = OnRoleMoveComplete;

    }

    //角色移动完成
    private void OnRoleMoveComplete()
    {
        _curRole.GetComponentInChildren<UnityArmatureComponent>().animation.Play("Order",-1);
        _uiBg.SetActive(true);
        RandomCandy();
    }

    //随机糖果
    private void RandomCandy()
    {
        _candyList.Clear();
        _candyList.AddRange(GameHelper.RandomList(0,8,2));

        // Sprites load from Resources by index, e.g. index 5 loads "Candy/Candy5".
        _imgCandy1.sprite = Resources.Load<Sprite>(PATH + _candyList[0]);
        _imgCandy2.sprite = Resources.Load<Sprite>(PATH + _candyList[1]);
        _imgCandy1.SetNativeSize();
        _imgCandy2.SetNativeSize();

        // Targets are set before the messages below because those messages carry them.
        RandomCandyCount();

        // Value[0] is the candy kind and Value[1] its target; the shovel reads both in OnSetCandy.
        MessageCenter.DispatchMessage("SetCandy",new MessageEntity("Candy1",_candyList[0],_candyNum1));
        MessageCenter.DispatchMessage("SetCandy", new MessageEntity("Candy2", _candyList[1], _candyNum2));

    }
    //随机糖果个数
    private void RandomCandyCount()
    {
        // Integer Random.Range excludes the upper bound, so each target is 1 to 4.
        _candyNum1 = Random.Range(1, 5);
        _candyNum2 = Random.Range(1, 5);

        UpdateTxtCandy1(0);
        UpdateTxtCandy2(0);
    }
    //更新糖果数量
    private void UpdateTxtCandy1(int count)
    {
        _txtCandy1.text = count + " / " + _candyNum1;
    }

    private void UpdateTxtCandy2(int count)
    {
        _txtCandy2.text = count + " / " + _candyNum2;
    }
    #endregion
}
