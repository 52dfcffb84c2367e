/*
 * Makes a character wander sideways. It tweens to a random X while playing a walk animation facing
 * its direction of travel. It then idles for a random pause and repeats the cycle.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class GameSelectRoleCtrl : MonoBehaviour
{
    private RectTransform _rectTrans;
    private UnityArmatureComponent _bone;
    private float _pevX;
    private float _curX;

    void Start()
    {
        _bone = this.GetComponentInChildren<UnityArmatureComponent>();

         RoleMove();
    }


    private void RoleMove()
    {
        _rectTrans = this.GetComponent<RectTransform>();

        _pevX = _rectTrans.anchoredPosition.x;
        // The integer overload is used, so the target is a whole number from -4300 to 4299.
        _curX = Random.Range(-4300, 4300);

        // The duration keeps a constant speed of 230 units per second. For example, moving from 0
        // to 2300 takes 10 seconds.
        float time = Mathf.Abs(_curX - _pevX) / 230;

        _rectTrans.DOAnchorPosX(_curX, time).onComplete = OnRoleMoveFinish;
        _bone.animation.Play("Walk",-1);
        SetRoleSide();
    }

    private void OnRoleMoveFinish()
    {
        _bone.animation.Play("Idle",-1);

        // With integer arguments the maximum is exclusive, so the pause is 2, 3 or 4 seconds.
        float time = Random.Range(2, 5);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(time, () =>
        {
            RoleMove();
        });
    }

    private void SetRoleSide()
    {
        // The armature is flipped when heading right, meaning a larger X. It is unflipped
        // otherwise, including when the target equals the start.
        if (_curX > _pevX)
        {
            _bone.armature.flipX = true;
        }
        else
        {
            _bone.armature.flipX = false;
        }
    }

}
