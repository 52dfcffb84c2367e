using UnityEngine;
using UnityEngine.EventSystems;

public static class CheckClickUIObj
{
    /// <summary>
    /// Reads touches 0 and 1, so at least two touches must be active. Returns true only when both
    /// are over UI.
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
        return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)
            && EventSystem.current.IsPointerOverGameObject(Input.GetTouch(1).fingerId);
    }
}
