/*
 * Bobs the exit arrow and counts entries by "Toy"-tagged colliders.
 */
using UnityEngine;
using DG.Tweening;

public class TheExitCtrl : MonoBehaviour
{
    [SerializeField]
    private GameObject _arrow;

    private int _colCount;

    void Start()
    {
        _arrow.transform.DOLocalMoveY(0.9f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Toy")
        {
            _colCount++;

            // Only every second entry finishes a level: entries 1 and 3 are ignored, while 2 and 4
            // send "FinishOne".
            if (_colCount % 2 == 0)
            {
                Debug.Log("完成一个夹娃娃关卡");
                MessageCenter.DispatchMessage("FinishOne");
                Singleton<AudioManager>.Instance.PlayEffect("GameWin");
            }
        }
    }
}
