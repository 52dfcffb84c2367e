/*
 * Drives the penguin's DragonBones animation from broadcast messages and runs a one-time failure
 * sequence, set off by falling below y -20 or by a collision with an object named 阳光粒子(Clone).
 */
using DragonBones;
using UnityEngine;

public class PFPenguinCtrl : MonoBehaviour
{
    [SerializeField]
    private GameObject _teXiao;
    /// <summary>
    /// Once set, further failures and message-driven animation changes are ignored.
    /// </summary>
    private bool _isFail;

    private UnityArmatureComponent _penguinDB;
    private void Start()
    {
        _penguinDB = GetComponentInChildren<UnityArmatureComponent>();
        MessageCenter.AddMsgListener("PFOnPlayPenguinDb",OnPlayPenguinDb);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("PFOnPlayPenguinDb", OnPlayPenguinDb);
    }

    private void OnPlayPenguinDb(MessageEntity msgEntity)
    {
        if (_isFail) return;
        transform.rotation = Quaternion.Euler(Vector3.zero);
        string animName = (string) msgEntity.Value[0];
        // The animation name arrives as the message's first value.
        _penguinDB.animation.Play(animName, -1);
    }

    void Fail(bool isDie =false)
    {
        if (_isFail) return;
        _isFail = true;
        //企鹅死亡
        if (isDie)
        {
            AudioManager.Instance.PlayEffect("企鹅死");
            PFMgr.Instance.SetMask();
        }
        _penguinDB.animation.Play("Halo", -1);
        // Die waits for the Halo state's total time, and then PFMgr.Instance.Fail is called.
        float playTime = _penguinDB.animation.lastAnimationState.totalTime;
        WaitToDoSomething.Instance.WaitForTimeToDo(playTime, () =>
        {
            _penguinDB.animation.Play("Die", 1);
            PFMgr.Instance.Fail();
        });
    }

    private void Update()
    {
        if (transform.position.y < -20)
        {
            // Falling counts as death, which also plays the death sound and calls SetMask; the
            // collision path plays the sound itself.
            Fail(true);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.name == "阳光粒子(Clone)")
        {
            Fail();
            AudioManager.Instance.PlayEffect("企鹅死");

            GameObject teXiao = Instantiate(_teXiao);
            // The effect is placed where the hitting object is and removed after 2 s, and the
            // hitting object is destroyed.
            teXiao.transform.position = collision.transform.position;
            Destroy(teXiao, 2);

            Destroy(collision.gameObject);
        }
    }
}
