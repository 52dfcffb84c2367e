/*
 * Controls one item in the search rounds, or the static display copy on the entrance. On creation
 * it punches its scale and plays a sound, and it bobs unless static. A click compares
 * ThisItemIndex with GameData.FindItemIndex. A match plays the right animation and voice and sends
 * "FinishOne" one second later; any other item plays a different animation and voice.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;

public class ItemCtrl : MonoBehaviour
{
    [HideInInspector]
    public bool IsStatic;
    [HideInInspector]
    public int ThisItemIndex;

    public ItemType ThisItemType;

    private UnityArmatureComponent _bone;
    /// <summary>
    /// Resolved lazily, so the armature is found even if Bone is read before Start.
    /// </summary>
    public UnityArmatureComponent Bone
    {
        get
        {
            if (_bone == null)
            {
                _bone = GetComponentInChildren<UnityArmatureComponent>();
            }
            return _bone;
        }
    }

    private bool _isFinish;

    void Start()
    {
        Bone.AddDBEventListener("complete", OnBoneAnimFinish);

        gameObject.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.3f, 10, 1);
        if (!IsStatic)
        {
            gameObject.transform.DOLocalMoveY(0.3f, 0.8f).SetLoops(-1, LoopType.Yoyo);
        }

        Singleton<AudioManager>.Instance.PlayEffect("点击音效2");
    }

    private void OnMouseDown()
    {
        if (IsStatic) return;

        if (_isFinish) return;

        // This is disabled after right and wrong clicks alike, so each item reacts to one click
        // only.
        GetComponent<Collider2D>().enabled = false;

        if (ThisItemIndex == SingletonNormal<GameData>.Instance.FindItemIndex)
        {
            Bone.animation.Play("Click2", 1);
            _isFinish = true;
            Debug.Log("选对了");

            VoiceManager.Instance.PlayVoices("没错就是我");

            Singleton<AudioManager>.Instance.PlayEffect("Right");

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1f, () => 
            {
                MessageCenter.DispatchMessage("FinishOne");
            });
        }
        else
        {
            Bone.animation.Play("Success", 1);
            VoiceManager.Instance.PlayVoices("不是我哦");

            Singleton<AudioManager>.Instance.PlayEffect("选择错误");
        }

        gameObject.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.3f, 10, 1);
    }

    private void OnBoneAnimFinish(string type, EventObject eo)
    {
       
    }
}
