using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggles a fan-out menu on each press of the attached Button. With DOTween, items grow from scale
/// zero and move to the matching _trans positions, then on the next press move to the local origin
/// and shrink. An optional _goMiniGame slides to x = -460 while open and back to its starting x
/// when closed.
/// </summary>
public class UIMoreMgr : MonoBehaviour
{
    [SerializeField]
    private Transform[] _trans;
    [SerializeField]
    private Transform[] _Items;
    [SerializeField]
    private GameObject _goMiniGame;

    private Button _btn;
    private bool _isShow = false;
    private float _miniGamePosX;
    // Use this for initialization
    void Start()
    {
        if (_goMiniGame != null)
        {
            // Stores the starting x so the close branch can restore it.
            _miniGamePosX = _goMiniGame.GetComponent<RectTransform>().anchoredPosition.x;
        }
        _btn = GetComponent<Button>();
        for (int i = 0;i< _Items.Length; i++)
        {
            _Items[i].localScale = Vector3.zero;
        }
        _btn.onClick.AddListener(() =>
        {
            Singleton<AudioManager>.Instance.PlayEffect("按钮");
            _isShow = !_isShow;
            if (_isShow)
            {
                for (int i = 0; i < _Items.Length; i++)
                {
                    // _trans is read with the same index, so it needs at least as many entries as
                    // _Items.
                    _Items[i].DOLocalMove(_trans[i].localPosition, 0.2f);
                    _Items[i].DOScale(Vector3.one, 0.5f);
                }      
            }
            else
            {
                for (int i = 0; i < _Items.Length; i++)
                {
                    // The move back takes 0.2 seconds and the shrink 0.3.
                    _Items[i].DOLocalMove(Vector3.zero, 0.2f);
                    _Items[i].DOScale(Vector3.zero, 0.3f);
                }
            }

            if (_goMiniGame!=null)
            {
                if (_isShow)
                {
                    _goMiniGame.GetComponent<RectTransform>().DOAnchorPosX(-460, 0.2f);
                }
                else
                {
                    _goMiniGame.GetComponent<RectTransform>().DOAnchorPosX(_miniGamePosX, 0.2f);
                }
            }
        });
    }
    
}
