/*
 * Shows a reward overlay for three messages: a bear, a random target-practice picture, or a
 * found-item picture chosen by the message's first value. Each handler instantiates a prefab and
 * hands it to ShowTips. ShowTips turns on the mask and effect objects, draws the prefab at sorting
 * order 110 at the world origin and plays a sound effect.
 */
using UnityEngine;

public class GameOverMaskMgr : MonoBehaviour
{
    [SerializeField] private GameObject _goMask;
    [SerializeField] private GameObject _goEffect;
    [SerializeField] private GameObject _goBear;
    [SerializeField] private GameObject[] _ShotToyArr;
    [SerializeField] private GameObject[] _FindItemArr;

    private void Awake()
    {
        MessageCenter.AddMsgListener("ShowBearOverMask", OnShowBearOverMask);
        MessageCenter.AddMsgListener("ShowShotToyOverMask", OnShowShotToyOverMask);
        MessageCenter.AddMsgListener("ShowFindItemOverMask", OnShowFindItemOverMask);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("ShowBearOverMask", OnShowBearOverMask);
        MessageCenter.RemoveMsgListener("ShowShotToyOverMask", OnShowShotToyOverMask);
        MessageCenter.RemoveMsgListener("ShowFindItemOverMask", OnShowFindItemOverMask);
    }

    // 显示玩具熊
    private void OnShowBearOverMask(MessageEntity msgEntity)
    {
        GameObject go = Instantiate(_goBear);
        ShowTips(go);
    }

    // 显示打靶成功图片
    private void OnShowShotToyOverMask(MessageEntity msgEntity)
    {
        int key = Random.Range(0, _ShotToyArr.Length);
        GameObject go = Instantiate(_ShotToyArr[key]);
        ShowTips(go);
    }

    // 显示找拼图成功图片
    private void OnShowFindItemOverMask(MessageEntity msgEntity)
    {
        // Value[0] is cast to int and used directly as the index, so it must lie within
        // _FindItemArr.
        int key = (int) msgEntity.Value[0];
        GameObject go = Instantiate(_FindItemArr[key]);
        ShowTips(go, true);
    }

    // 显示提示框
    private void ShowTips(GameObject go, bool isSprite = false)
    {
        _goMask.SetActive(true);
        _goEffect.SetActive(true);
        // Item pictures carry a SpriteRenderer on the root; the other prefabs hold an armature
        // found on the root or a child.
        if (isSprite)
        {
            go.GetComponent<SpriteRenderer>().sortingOrder = 110;
        }
        else
        {
            go.GetComponentInChildren<DragonBones.UnityArmatureComponent>().sortingOrder = 110;
        }

        go.transform.position = Vector3.zero;
        Singleton<AudioManager>.Instance.PlayEffect("闪亮3");
    }
}
