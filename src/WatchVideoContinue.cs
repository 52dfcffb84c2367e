/*
 * Runs the watch-video-to-continue panel. Start hooks up both buttons. Either press plays the
 * button sound, hides the panel and sends one of two message names through MessageCenter; the
 * names come from serialized fields. Whatever listens for the message decides whether play goes on
 * or ends.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 看视频继续面板：看视频发送继续消息，放弃发送退出消息，然后关闭面板。
/// 视频本身由广告服务播放，这里不实现。
/// </summary>
public class WatchVideoContinue : Singleton<WatchVideoContinue>
{
    [SerializeField]
    private GameObject _continueUI;
    [SerializeField]
    private Button _watchBtn;
    [SerializeField]
    private Button _exitBtn;
    /// <summary>
    /// 看视频后发送的消息（高楼：WVContinueHighRisers，企鹅：MVContinuePFPenguin）。
    /// </summary>
    [SerializeField]
    private string _continueMsg;
    /// <summary>
    /// 放弃时发送的消息（高楼：WVExitHighRisers），为空则 MessageCenter 不分发。
    /// </summary>
    [SerializeField]
    private string _exitMsg;

    void Start()
    {
        _watchBtn.onClick.AddListener(OnWatchBtn);
        _exitBtn.onClick.AddListener(OnExitBtn);
    }

    /// <summary>
    /// 显示或隐藏面板。type 在这里没有用到，调用方都传 0。
    /// </summary>
    public void SetContinueUI(int type, bool isShow)
    {
        _continueUI.SetActive(isShow);
    }

    void OnWatchBtn()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮");
        // The panel is hidden before the message goes out, so a listener that shows it again is
        // not undone afterwards.
        SetContinueUI(0, false);
        MessageCenter.DispatchMessage(_continueMsg, null);
    }

    void OnExitBtn()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮");
        SetContinueUI(0, false);
        MessageCenter.DispatchMessage(_exitMsg, null);
    }
}
