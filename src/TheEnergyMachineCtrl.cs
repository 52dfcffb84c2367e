/*
 * Takes in the energy stone and runs the machine. When the stone enters the trigger, its physics
 * is switched off and it is snapped to the stone point. After 0.3 s it is hidden and "Function"
 * plays once. When that completes, "SpitOut" follows.
 */
using UnityEngine;
using DragonBones;

public class TheEnergyMachineCtrl : MonoBehaviour
{
    [SerializeField]
    private GameObject _stonePoint;

    private UnityArmatureComponent _bone;

    void Start()
    {
        _bone = GetComponentInChildren<UnityArmatureComponent>();
        _bone.AddDBEventListener("complete", OnBoneAnimFinish);
    }

    private void OnBoneAnimFinish(string type,EventObject eo)
    {
        if (eo.animationState.name == "Function")
        {
            _bone.animation.Play("SpitOut", 1);
            Singleton<AudioManager>.Instance.PlayEffect("玩具弹出");
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.name == "能量石")
        {
            col.gameObject.GetComponent<Rigidbody2D>().simulated = false;
            // Local position and rotation are copied, each relative to its own object's parent.
            col.gameObject.transform.localPosition = _stonePoint.transform.localPosition;
            col.gameObject.transform.localRotation = _stonePoint.transform.localRotation;

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.3f, () => 
            {
                col.gameObject.SetActive(false);

                _bone.animation.Play("Function", 1);

                Singleton<AudioManager>.Instance.PlayEffect("触发");
            });
        }
    }
}
