/*
 * Animates a height ruler each time its object is enabled. The pointer slides to a height chosen
 * by the current role index. Four seconds later the outcome is broadcast as "PointerResult" with
 * key QuanPiao or BanPiao, and two seconds after that the ruler hides itself. Disabling resets the
 * pointer so the next activation starts from the original position.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class TheRulerCtrl : MonoBehaviour
{
    [SerializeField]
    private GameObject _pointer;
    private UnityArmatureComponent _bone;
    private float _pointerY;
    private Vector3 _originPos;

    /// <summary>
    /// Called when the script is enabled (e.g. activated in the hierarchy).
    /// </summary>
    void OnEnable()
    {
        SetPointer();
    }

    void Start()
    {
        _bone = this.GetComponentInChildren<UnityArmatureComponent>();

        _originPos = _pointer.transform.localPosition;
    }

    private void SetPointer()
    {
        // An index outside 0–5 keeps the previous _pointerY: 0 at first, or -1.6 after any
        // disable.
        switch (SingletonNormal<GameData>.Instance.CurRoleIndex)
        {
            case 0:
                _pointerY = 2.95f;
                break;
            case 1:
                _pointerY = 2.35f;
                break;
            case 2:
                _pointerY = 2.9f;
                break;
            case 3:
                _pointerY = 1.54f;
                break;
            case 4:
                _pointerY = 1.62f;
                break;
            case 5:
                _pointerY = 2.65f;
                break;
            default:
                break;
        }

        _pointer.transform.DOLocalMoveY(_pointerY, 2f);
        Debug.Log("尺子移动音效");
        Singleton<AudioManager>.Instance.PlayEffect("尺子移动",false);

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4f, () =>
        {
            // The 1.9 threshold splits the roles. For example, 2.35 gives QuanPiao and 1.54 gives
            // BanPiao.
            if (_pointerY > 1.9f)
            {
                MessageCenter.DispatchMessage("PointerResult", new MessageEntity("QuanPiao"));
            }
            else
            {
                MessageCenter.DispatchMessage("PointerResult", new MessageEntity("BanPiao"));
            }

            // Hiding the object triggers OnDisable, which resets the pointer for the next
            // activation.
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2f, () =>
            {
                gameObject.SetActive(false);
            });
        });
    }

    private void OnDisable()
    {
        // -1.6 falls below the 1.9 threshold, so an unmapped index after a reset reports BanPiao.
        _pointerY = -1.6f;
        _pointer.transform.localPosition = _originPos;
    }

}
