/*
 * Runs the level-select screen. On the first visit in a run it pans the background across before
 * enabling scrolling and the level buttons; on later visits it enables them at once. Clicking a
 * level plays that button's click animation and records its scene name. The scene loads when the
 * animation completes, and the stored name also blocks further clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DragonBones;

public class GameSelectUIMgr : MonoBehaviour
{
    private Button[] _btns;
    private UnityArmatureComponent _bone;
    private string _sceneName;
    [SerializeField]
    private GameObject _goAll;
    /// <summary>
    /// Because this field is static, its value survives scene reloads, so the intro pan plays only
    /// once per run.
    /// </summary>
    private static bool _isBgMove = false;
    private ScrollRect _sr;

    void Start()
    {
        _sr = this.GetComponentInChildren<ScrollRect>();
        // Scrolling stays off until the pan ends, so only the tween moves the content.
        _sr.enabled = false;

        if (!_isBgMove)
        {
            BgMove();
            _isBgMove = true;
        }
        else
        {
            GetAllBtn();
        }
        Singleton<AudioManager>.Instance.PlayBGM("BGM_1");

	}

    public void CloseTips()
    {
        if (Singleton<Finger_Tips>.Instance != null)
        {
            Singleton<Finger_Tips>.Instance.CloseFinger();
        }
    }

    private void BgMove()
    {
        // Pans linearly to -3648 over 8 seconds, then jumps to +3648 before enabling input,
        // voicing a prompt and showing the finger hint.
        _goAll.GetComponent<RectTransform>().DOAnchorPosX(-3648, 8).SetEase(Ease.Linear).onComplete = () =>
        {
            Vector2 pos = _goAll.GetComponent<RectTransform>().anchoredPosition;
            pos.x = 3648;
            _goAll.GetComponent<RectTransform>().anchoredPosition = pos;
            _sr.enabled = true; 

            GetAllBtn();
            VoiceManager.Instance.PlayVoices("点击售票处开始买票吧");
            Singleton<Finger_Tips>.Instance.ShowFingerClick(new Vector2(-4f, -1f));
        };
    }

    private void GetAllBtn()
    {
        _sr.enabled = true;
        _btns = this.GetComponentsInChildren<Button>(); 

        for (int i = 0; i < _btns.Length; i++)
        {
            EventTriggerListener.Get(_btns[i].gameObject).onClick = OnLevelBtnClick;
        }
    }

    private void OnLevelBtnClick(GameObject go)
    {
        // Once a level is chosen, any further clicks are ignored.
        if (!string.IsNullOrEmpty(_sceneName))
            return;

        _bone = go.GetComponentInChildren<UnityArmatureComponent>();
        _bone.animation.Play("Click",1);
        // A play count of 1 makes "complete" fire after a single loop, and that event triggers the
        // scene load.
        _bone.AddDBEventListener("complete", OnBoneAnimFinish);
        _sceneName = go.GetComponent<GameLevelItem>().SceneName;

        CloseTips();

        Singleton<AudioManager>.Instance.PlayEffect("点击关卡", false);
    }

    private void OnBoneAnimFinish(string type, EventObject eventObject)
    {
        // The listener is removed before loading, so this handler runs only once for this
        // armature.
        _bone.RemoveDBEventListener("complete", OnBoneAnimFinish);
        
        SingletonNormal<SceneMgr>.Instance.LoadNextScene(_sceneName);
    }
}
