/*
 * Gives a GameObject a click callback: Get finds or adds the listener component, the caller sets
 * onClick, and a pointer click on the object calls onClick with that object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 点击监听：挂在物体上，点击时调用 onClick。
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
{
    public delegate void VoidDelegate(GameObject go);

    /// <summary>
    /// 点击回调，参数是被点击的物体。
    /// </summary>
    public VoidDelegate onClick;

    /// <summary>
    /// 取物体上的监听，第一次时添加。
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        // A listener is added only when none is found, so repeated Get calls on one object return
        // the same component and share one onClick.
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click that comes before anything has set onClick does nothing.
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
