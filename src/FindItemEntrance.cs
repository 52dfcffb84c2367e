/*
 * Runs the entrance scene of the lost-item game in one of two modes, chosen by the "IsFinish"
 * preference. On a fresh visit it picks a random role and walks its side-view prefab in. It then
 * swaps in the front prefab, shows one random item, stores that item in GameData and loads the
 * search scene. On the return visit, after FindItemMgr has set the flag to 1, it shows the same
 * role celebrating and requests the game-over animation. Clouds drift in both modes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DragonBones;
using DG.Tweening;

public class FindItemEntrance : MonoBehaviour
{
    [SerializeField]
    private GameObject _container;
    [SerializeField]
    private GameObject[] _clouds;
    [SerializeField]
    private GameObject[] _items;
    [SerializeField]
    private GameObject[] _roleSides;
    [SerializeField]
    private GameObject[] _roles;
    [SerializeField]
    private GameObject _roleSidePoint;

    /// <summary>
    /// Static, so the value outlives scene loads: CreateRole2 on the return visit reuses the index
    /// chosen by CreateRoleSide on the earlier visit.
    /// </summary>
    private static int _curIndex;

    void Start()
    {
        CloudMove();

        // Resetting the flag to 0 straight away makes the next visit a fresh round.
        if (PlayerPrefs.GetInt("IsFinish") == 1)
        {
            CreateRole2();
            PlayerPrefs.SetInt("IsFinish",0);
        }
        else
        {
            CreateRoleSide();
        }
    }

    private void CreateRoleSide()
    {
        _curIndex = Random.Range(0, _roles.Length);
        GameObject go = GameObject.Instantiate(_roleSides[_curIndex]);
        go.transform.position = _roleSidePoint.transform.position;
        go.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        go.GetComponentInChildren<UnityArmatureComponent>().animation.Play("Walk", -1);
        go.transform.DOMoveX(0, 3f);

        // Traced timing: the side view is swapped out at 2.6 s, before its 3 s move ends, at
        // wherever it has reached. The front view shows the item 2 s later, and the search scene
        // loads 5 s after that, about 9.6 s after Start.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2.6f, () =>
        {
            CreateRole(go.transform.position);
            go.SetActive(false);
        });
    }

    private void CreateRole(Vector3 pos)
    {
        GameObject go = GameObject.Instantiate(_roles[_curIndex]);
        go.transform.position = pos;
        go.GetComponentInChildren<UnityArmatureComponent>().animation.Play("Walk", -1);
        go.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        go.transform.DOScale(1, 2.5f);

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2f, () =>
        {
            if (_curIndex == 3)
            {
                go.GetComponentInChildren<UnityArmatureComponent>().animation.Play("Idle", -1);
            }
            else
            {
                go.GetComponentInChildren<UnityArmatureComponent>().animation.Play("Order", -1);
            }
            

            _container.transform.parent.gameObject.SetActive(true);

            RandomItem();

            VoiceManager.Instance.PlayVoices("你好，我的东西不见了，能帮我找回来吗");

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(5f, () =>
            {
                SceneManager.LoadScene("寻找失物");
            });
        });
    }

    /// <summary>
    /// 创建角色
    /// </summary>
    private void CreateRole2()
    {
        GameObject go = GameObject.Instantiate(_roles[_curIndex]);
        go.transform.position = new Vector2(0, -0.9f);

        if (_curIndex == 3)
        {
            go.GetComponentInChildren<UnityArmatureComponent>().animation.Play("Laugh", -1);
        }
        else
        {
            go.GetComponentInChildren<UnityArmatureComponent>().animation.Play("HappyFinish1", -1);
        }
        
        VoiceManager.Instance.PlayVoices("没错这就是我要找的东西，谢谢你的帮忙");

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(5f, () => 
        {
            MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM");
        });
    }

    /// <summary>
    /// 云移动
    /// </summary>
    private void CloudMove()
    {
        for (int i = 0; i < _clouds.Length; i++)
        {
            // The integer overload gives each cloud a whole duration from 15 to 19 s. The default
            // restart loop makes the cloud jump back to its start and drift to x = -6.5 again,
            // forever.
            float value = Random.Range(15, 20);
            _clouds[i].transform.DOMoveX(-6.5f, value).SetLoops(-1);
        }
    }

    /// <summary>
    /// 随机物品
    /// </summary>
    private void RandomItem()
    {
        int index = Random.Range(0, _items.Length);
        GameObject item = GameObject.Instantiate(_items[index]);
        item.transform.SetParent(_container.transform);
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = new Vector3(0.8f, 0.8f, 0);

        // FindItemMgr reads the type to pick same-kind decoys and the index as the item to hide.
        // ItemCtrl compares clicks against the index.
        SingletonNormal<GameData>.Instance.CurItemType = item.GetComponent<ItemCtrl>().ThisItemType;
        SingletonNormal<GameData>.Instance.FindItemIndex = index;
        // This display copy neither bobs nor reacts to clicks in ItemCtrl.
        item.GetComponent<ItemCtrl>().IsStatic = true;
    }
}
