/*
 * Plays the tutorial when "ShowCandyTips" arrives. An arrow bobs with a voice prompt, then a
 * shovel demo runs on chained delays. The demo ends by sending "CandyTipsOver", which unfreezes
 * the real shovel.
 */
using DG.Tweening;
using UnityEngine;

public class CandyTipsMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject _goArrow; 
    [SerializeField]
    private GameObject _goShovel; 
    #region 生命周期
    private void Awake()
    {
        MessageCenter.AddMsgListener("ShowCandyTips",OnShowCandyTips);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("ShowCandyTips", OnShowCandyTips);
    }

    private void Start()
    {
    }
    #endregion
    #region 事件回调

    private void OnShowCandyTips(MessageEntity msgEntity)
    {
        ShowArrowTips();
        // The second voice plays at 4.5 seconds and the demo shovel appears at 5.5. It reaches
        // (2,-2.5), moves to (-5,2) at 8.5, and the tips end at 10 seconds.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4.5f, () =>
        {
            ShowShoveTips();
        });
    }
    #endregion
    #region 自定义函数

    /// <summary>
    /// 显示箭头指向袋子提示
    /// </summary>
    private void ShowArrowTips()
    {
        _goArrow.SetActive(true);
        // Loop count -1 makes the yoyo run without end between the current local y and 2.4, half a
        // second each way.
        _goArrow.transform.DOLocalMoveY(2.4f,0.5f).SetLoops(-1,LoopType.Yoyo);
        VoiceManager.Instance.PlayVoices("根据小朋友要求，打制定数目的糖果");
    }

    /// <summary>
    /// 显示挖铲子提示
    /// </summary>
    private void ShowShoveTips()
    {
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
        {
            _goShovel.SetActive(true);

            _goShovel.transform.DOMove(new Vector3(2f, -2.5f), 1.5f);
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(3, () =>
            {
                _goShovel.transform.DOMove(new Vector3(-5, 2f), 1.5f);
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1.5f, () =>
                {
                    MessageCenter.DispatchMessage("CandyTipsOver");

                    _goArrow.SetActive(false);
                    _goShovel.SetActive(false);
                });
            });
        });
        VoiceManager.Instance.PlayVoices("拖动勺子不放就能打起糖果哦");
    }
    #endregion
}
