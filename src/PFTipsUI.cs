/*
 * Shows a step-by-step tutorial when the stored PFLevelIndex is 0, 5 or 9, moving one child panel
 * forward per mouse click. Start picks the first and end child indexes and plays a voice line.
 * Update slides the current panel away, shows the next, and hides the whole object once the end
 * index is reached.
 */
using DG.Tweening;
using UnityEngine;

public class PFTipsUI : MonoBehaviour
{
    /// <summary>
    /// 三个教程UI
    /// </summary>
    private static bool Tips1;
    /// <summary>
    /// These are static, so each tutorial shows at most once per run even when the scene reloads.
    /// </summary>
    private static bool Tips2;
    private static bool Tips3;
    /// <summary>
    /// 是否是保护企鹅的教程
    /// </summary>
    private bool _isTipsUI;
    /// <summary>
    /// 第一次进入的下标
    /// </summary>
    private int _index;

    /// <summary>
    /// 第二次进入关卡的最大下标
    /// </summary>
    private int maxIndex;
    /// <summary>
    /// 小手
    /// </summary>
    [SerializeField]
    private Transform _tips;

    [SerializeField]
    private GameObject _playerTips;

    private void Start()
    {
        switch (PlayerPrefs.GetInt("PFLevelIndex"))
        {
            case 0:
                if (Tips1) return;
                Tips1 = true;
                // Level 0 walks children 1, 2 and 3; the third click makes _index 4 and hides the
                // object.
                _index = 1;
                maxIndex = 4;
                _tips.DOLocalMoveX(_tips.localPosition.x + 5, 1).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
                SetTipsUI();

                VoiceManager.Instance.PlayVoices("拖动手指移动箱子");
                break;
            case 5:
                if (Tips2) return;
                Tips2 = true;
                _index = 4;
                maxIndex = 5;

                SetTipsUI();

                VoiceManager.Instance.PlayVoices("跷跷板，物品掉落在跷跷板上可以产生不同的效果哦");
                break;
            case 9:
                if (Tips3) return;
                Tips3 = true;
                _index = 5;
                // With the >= check in Update, level 9 shows children 5 through childCount - 2.
                maxIndex = transform.childCount - 1;

                SetTipsUI();

                VoiceManager.Instance.PlayVoices("炸弹可以炸开旁边所有的物品");
                break;
        }
    }

    private void SetTipsUI()
    {
        _playerTips.SetActive(true);
        // Child 0 is shown alongside whichever step child is active.
        transform.GetChild(0).gameObject.SetActive(true);

        _isTipsUI = true;
        transform.GetChild(_index).gameObject.SetActive(true);
    }

    private void Update()
    {
        if (!_isTipsUI) return;
        if (Input.GetMouseButtonDown(0))
        {
            Transform tips = transform.GetChild(_index);
            // The closure captures this step's transform, so it hides the right panel after _index
            // has moved on.
            tips.DOLocalMoveX(-2000, 0.5f).onComplete = () => { tips.gameObject.SetActive(false); };
            _index++;
            if (_index >= maxIndex)
            {
                gameObject.SetActive(false);
            }
            else
            {
                if (_index == 2)
                    VoiceManager.Instance.PlayVoices("双击箱子放到合适的位置");
                
                if (_index == 3)
                    VoiceManager.Instance.PlayVoices("利用箱子和其他物体的掩护避开太阳伤害");

                transform.GetChild(_index).gameObject.SetActive(true);
                transform.GetChild(_index).DOLocalMoveX(0, 0.5f);
            }
        }
    }
}
