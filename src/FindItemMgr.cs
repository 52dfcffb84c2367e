/*
 * Runs the search scene as three rounds of 3, 6 and 9 slots, each round in its own container. It
 * reads the type and index stored in GameData and builds a pool of same-type decoy indices. It
 * then fills each round's slots one by one, putting the target in one random slot. Each
 * "FinishOne" destroys the current container and starts the next round. After the third round it
 * shows the result mask and schedules the return to the entrance with the finish flag set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FindItemMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _items;
    [SerializeField]
    private GameObject[] _containers;

    private GameObject _curItem;
    private int _curItemIndex;
    private List<int> _curTypeItemList = new List<int>();
    /// <summary>
    /// Rounds completed so far; before it is incremented it is also the index of the container in
    /// play.
    /// </summary>
    private int _level;

    void Awake()
    {
        MessageCenter.AddMsgListener("FinishOne", OnFinishOne);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishOne", OnFinishOne);
    }

    void Start()
    {
        GetItemData();

        StartCoroutine(CreateItem(3,0));

        VoiceManager.Instance.PlayVoices("这是丢失的物品，让我们在一群相似的物品中把它找出来吧");
    }

    private void OnFinishOne(MessageEntity msgEntity)
    {
        Destroy(_containers[_level]);
        _level++;
        if (_level == 1)
        {
            StartCoroutine(CreateItem(6, 1));
        }
        else if (_level == 2)
        {
            StartCoroutine(CreateItem(9, 2));
        }
        else if (_level > 2)
        {
            Debug.Log("完成");
            MessageCenter.DispatchMessage("ShowFindItemOverMask",new MessageEntity(null,_curItemIndex));

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(5f, () => 
            {
                SingletonNormal<SceneMgr>.Instance.LoadNextScene("失物认领入口");
                // FindItemEntrance reads this in Start to take the celebration path.
                PlayerPrefs.SetInt("IsFinish", 1);
            });
        }
    }

    private void GetItemData()
    {
        // Each case maps a type to a block of three prefab indices; the first case gives 0, 1 and
        // 2, and the last gives 9, 10 and 11. Removing the target afterwards keeps decoys from
        // being the target.
        switch (SingletonNormal<GameData>.Instance.CurItemType)
        {
            case ItemType.帽子:
                InitItemList(0, 3);
                break;
            case ItemType.杯子:
                InitItemList(3,6);
                break;
            case ItemType.灯:
                InitItemList(6,9);
                break;
            case ItemType.钥匙:
                InitItemList(9,12);
                break;
        }

        _curItemIndex = SingletonNormal<GameData>.Instance.FindItemIndex;

        if (_curTypeItemList.Contains(_curItemIndex))
        {
            _curTypeItemList.Remove(_curItemIndex);
        }
    }

    private void InitItemList(int start, int end)
    {
        for (int i = start; i < end; i++)
        {
            _curTypeItemList.Add(i);
        }
    }

    private IEnumerator CreateItem(int itemCount, int conIndex)
    {
        // Example: itemCount 6 and index 4 put the target under child 4 and decoys under children
        // 0 to 3 and 5. Decoys are drawn with replacement, so one can repeat. The container needs
        // at least itemCount children.
        int index = Random.Range(0, itemCount);
        for (int i = 0; i < itemCount; i++)
        {
            if (i == index)
            {
                _curItem = GameObject.Instantiate(_items[_curItemIndex]);
                _curItem.GetComponent<ItemCtrl>().ThisItemIndex = _curItemIndex;
            }
            else
            {
                int randomIndex = Random.Range(0, _curTypeItemList.Count);
                int temp = _curTypeItemList[randomIndex];
                _curItem = GameObject.Instantiate(_items[temp]);
                _curItem.GetComponent<ItemCtrl>().ThisItemIndex = temp;
            }
           
            _curItem.transform.SetParent(_containers[conIndex].transform.GetChild(i).transform);
            _curItem.transform.localPosition = Vector3.zero;
            _curItem.transform.localScale = new Vector3(0.7f, 0.7f);

            // Items appear 0.2 s apart, so a round of 9 takes about 1.8 s to fill.
            yield return new WaitForSeconds(0.2f);
        }
    }
}
