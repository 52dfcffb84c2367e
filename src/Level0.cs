/*
 * Tutorial for the first claw level. It locks the button by setting the hook to Disable and shows
 * a finger dragging left. It unlocks the button and shows a click hint only while the hook is
 * inside a narrow x window.
 */
using UnityEngine;

public class Level0 : MonoBehaviour
{
    [SerializeField]
    private TheHookCtrl _hookCtrl;

    private bool _isDown;
    private bool _isCatch;
    
    private void Start()
    {
        _hookCtrl._hookState = TheHookCtrl.HookState.Disable;
        Singleton<Finger_Tips>.Instance.ShowFinger(new Vector2(-3.87f, -2.77f), new Vector2(-6, -2.77f), 1.5f, true);

        VoiceManager.Instance.PlayVoices("拖动遥感控制夹子");
    }

    private void Update()
    {
        float x = _hookCtrl.transform.position.x;
        // The window is x between -2.2 and -1.6. Leaving it before the hook goes down locks the
        // button again. Once the hook has gone Down, _isCatch stays true and leaving no longer
        // relocks it.
        if (x > -2.2f && x < -1.6f)
        {
            if (!_isDown)
            {
                _isDown = true;
                _hookCtrl._hookState = TheHookCtrl.HookState.Idle;
                Singleton<Finger_Tips>.Instance.CloseFinger();
                Singleton<Finger_Tips>.Instance.ShowFingerClick(new Vector2(4.3f,-4f));

                VoiceManager.Instance.PlayVoices("点击按钮放下夹子夹住玩具");
            }
        }
        else
        {
            if (_isDown && !_isCatch)
            {
                _isDown = false;
                _hookCtrl._hookState = TheHookCtrl.HookState.Disable;
                Singleton<Finger_Tips>.Instance.CloseFinger();
            }
        }

        if(_hookCtrl._hookState == TheHookCtrl.HookState.Down)
        {
            _isCatch = true;
            if (Singleton<Finger_Tips>.Instance != null)
            {
                Singleton<Finger_Tips>.Instance.CloseFinger();
            }
        }
    }
}
