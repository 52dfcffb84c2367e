/*
 * Scripts the energy-stone level. Once the hook reports grabbing "EnergyStone", it holds the stone
 * and targets (0, 5.5). Four seconds later it opens to drop the stone, and 1.8 s after that the
 * toy bear gets physics and is launched.
 */
using UnityEngine;

public class Level3 : MonoBehaviour
{
    [SerializeField]
    private TheHookCtrl _hookCtrl;
    [SerializeField]
    private GameObject _toyBear;

    void Awake()
    {
        MessageCenter.AddMsgListener("GetItem", OnGetItem);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("GetItem", OnGetItem);
    }

    void Start()
    {
        _hookCtrl.StartPos = new Vector2(4.4f, 5.5f);
        _hookCtrl.EndPos = new Vector2(4.4f, 5.5f);

        VoiceManager.Instance.PlayVoices("玩具在宝石箱里面，安装宝石才能获取玩具哦");
    }

    private void OnGetItem(MessageEntity me)
    {
        if (string.IsNullOrEmpty(me.Key)) return;
        // Hold is set for any non-empty key, not only the stone.
        _hookCtrl.IsHold = true;

        if (me.Key == "EnergyStone")
        {
            _hookCtrl.EndPos = new Vector2(0, 5.5f);
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4f, () => 
            {
                _hookCtrl.IsHold = false;
                _hookCtrl._hookState = TheHookCtrl.HookState.Open;
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1.8f,()=> 
                {
                    ShotToyBear();
                });
            });
        }
    }

    private void ShotToyBear()
    {
        if (_toyBear != null)
        {
            _toyBear.GetComponent<Rigidbody2D>().simulated = true;
           // The force works out to (10, 6) × 450 = (4500, 2700), applied once in the default
           // Force mode.
           _toyBear.GetComponent<Rigidbody2D>().AddForce(new Vector2(10, 6) * 450);
        }
    }
}
