/*
 * Reports the hook's contact state through the "CatchItem" message. Touching a "ColWall"-tagged
 * object, by collision or by trigger, sends that key. The first trigger entry sends true and the
 * next exit sends false, and _isCatch keeps repeated entries from sending true again before an
 * exit.
 */
using UnityEngine;

public class HookCol : MonoBehaviour
{
    private bool _isCatch;

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "ColWall")
        {
            MessageCenter.DispatchMessage("CatchItem", new MessageEntity("ColWall"));
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!_isCatch)
        {
            _isCatch = true;
            MessageCenter.DispatchMessage("CatchItem", new MessageEntity(null,_isCatch));
        }

        if (collision.gameObject.tag == "ColWall")
        {
            MessageCenter.DispatchMessage("CatchItem", new MessageEntity("ColWall"));
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (_isCatch)
        {
            _isCatch = false;
            MessageCenter.DispatchMessage("CatchItem", new MessageEntity(null, _isCatch));
        }
    }
}
