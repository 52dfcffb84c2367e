/*
 * Turns pointer input into claw-machine control. Each frame, a press outside the UI that lands on
 * the start button while the hook is Idle sends the hook down. Drags on this object's own collider
 * move the hook sideways and tilt the joystick. Releasing plays the matching release animation and
 * stops the movement sound.
 */
using UnityEngine;
using DragonBones;

public class JiaWanJuCtrl : MonoBehaviour
{
    [SerializeField]
    private UnityArmatureComponent _joyStickBone;
    [SerializeField]
    private TheHookCtrl _hookCtrl;

    private Vector2 _startPos;
    private bool _isJSBonePlay;

    void Update()
    {
        if (CheckClickUIObj.CheckIsClickUIObj()) return;

        Vector2 worldPos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (Input.GetMouseButtonDown(0))
        {
            // The button only works in Idle; Disable is excluded too, although dragging allows it.
            if (_hookCtrl._hookState == TheHookCtrl.HookState.Disable) return;

            if (_hookCtrl._hookState != TheHookCtrl.HookState.Idle) return;

            Collider2D col = Physics2D.OverlapPoint(worldPos);
            if (col == null) return;
            if (col.gameObject.name != "开始按钮") return;

            col.gameObject.GetComponent<UnityArmatureComponent>().animation.Play("Open",1);

            _hookCtrl.ChangeHookState(TheHookCtrl.HookState.Down);

            Singleton<AudioManager>.Instance.PlayEffect("爪子下落");
        }
    }
    
    private void OnMouseDown()
    {
        _startPos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Singleton<AudioManager>.Instance.PlayEffect("机械臂移动");
    }

    private void OnMouseDrag()
    {
        // Idle and Disable both allow steering, so Level0 can let the player move the hook while
        // the button stays locked.
        if (_hookCtrl._hookState != TheHookCtrl.HookState.Idle
            && _hookCtrl._hookState != TheHookCtrl.HookState.Disable) return;

        Vector2 worldPos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // Direction is measured against the press point, not the last frame. While the pointer
        // stays left of where the drag began, every drag frame calls MoveHorizontal(-1). Equal x
        // moves nothing.
        if (worldPos.x < _startPos.x)
        {
            Debug.Log("向左");
            _hookCtrl.MoveHorizontal(-1);
            // The flag starts the tilt animation once per drag; OnMouseUp clears it.
            if (!_isJSBonePlay)
            {
                _joyStickBone.animation.Play("Left", 1);
                _isJSBonePlay = true;
            }
        }
        else if(worldPos.x>_startPos.x)
        {
            Debug.Log("向右");
            _hookCtrl.MoveHorizontal(1);

            if (!_isJSBonePlay)
            {
                _joyStickBone.animation.Play("Right", 1);
                _isJSBonePlay = true;
            }
        }
    }

    private void OnMouseUp()
    {
        // Any last animation other than "Left", including a press with no drag, plays the
        // right-hand release.
        if (_joyStickBone.animation.lastAnimationName == "Left")
            _joyStickBone.animation.Play("LeftRelease",1);
        else
            _joyStickBone.animation.Play("RightRelease", 1);

        _isJSBonePlay = false;
        Singleton<AudioManager>.Instance.StopEffect("机械臂移动");
    }
}
