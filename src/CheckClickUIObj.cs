using UnityEngine;
using UnityEngine.EventSystems;

public static class CheckClickUIObj
{
    /// <summary>
    /// Whether the pointer, the first touch where there is one, is over UI.
    /// </summary>
    public static bool CheckIsClickUIObj()
    {
        // 判断点击设备负责事件的对象
        if (EventSystem.current == null)
        {
            // 创建事件对象
            GameObject objEvent = new GameObject("EventSystem");
            objEvent.AddComponent<EventSystem>();
            objEvent.AddComponent<StandaloneInputModule>();
        }
        // 判断是否点击到UI上
        if (Input.touchCount > 0)
            return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        return EventSystem.current.IsPointerOverGameObject();
    }
}
