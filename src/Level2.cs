/*
 * Scripts the driller level by retargeting the hook. The hook starts holding, with start and end
 * both at (-4.4, 5.5). Grabbing the item keyed "Driller" moves the end point to (0.3, 4.8). The
 * "DropDriller" message from TheDrillerCtrl releases and opens the hook, and 0.5 s later restores
 * the end point and sends it up.
 */
using UnityEngine;

public class Level2 : MonoBehaviour
{
    [SerializeField]
    private TheHookCtrl _hookCtrl;

    void Awake()
    {
        MessageCenter.AddMsgListener("GetItem", OnGetItem);
        MessageCenter.AddMsgListener("DropDriller", OnDropDriller);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("GetItem", OnGetItem);
        MessageCenter.RemoveMsgListener("DropDriller", OnDropDriller);
    }

    void Start()
    {
        _hookCtrl.StartPos = new Vector2(-4.4f, 5.5f);
        _hookCtrl.EndPos = new Vector2(-4.4f, 5.5f);
        _hookCtrl.IsHold = true;
    }

    private void OnGetItem(MessageEntity me)
    {
        // Messages with a null or empty key are ignored.
        if (string.IsNullOrEmpty(me.Key)) return;

        if(me.Key == "Driller")
        {
            _hookCtrl.EndPos = new Vector2(0.3f, 4.8f);
        }
    }

    private void OnDropDriller(MessageEntity me)
    {
        _hookCtrl.IsHold = false;
        _hookCtrl._hookState = TheHookCtrl.HookState.Open;
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () => 
        {
            _hookCtrl.EndPos = new Vector2(-4.4f, 5.5f);
            _hookCtrl._hookState = TheHookCtrl.HookState.Up;
        });
    }
}
