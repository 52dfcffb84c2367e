/*
 * Keeps one static, process-wide table from message-type strings to multicast delegates, so any
 * code can subscribe, unsubscribe and broadcast a MessageEntity by name without holding references
 * to the receivers.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageCenter : MonoBehaviour
{
    #region
    /// <summary>
    /// 所有的消息集合
    /// </summary>
    private static Dictionary<string, DelMessageDelivery> _dicMessage = new Dictionary<string, DelMessageDelivery>();
    /// <summary>
    /// 添加消息
    /// </summary>
    public static void AddMsgListener(string messageType, DelMessageDelivery handler)
    {
        if (!_dicMessage.ContainsKey(messageType))
        {
            // Seeding a null entry lets the += below build the delegate chain; adding the same
            // handler twice makes it run twice per dispatch.
            _dicMessage.Add(messageType, null);
        }
        _dicMessage[messageType] += handler;
    }
    /// <summary>
    /// 移除消息
    /// </summary>
    public static void RemoveMsgListener(string messageType, DelMessageDelivery handler)
    {
        if (_dicMessage.ContainsKey(messageType))
        {
            // Removing the last handler leaves the key mapped to null, which DispatchMessage
            // tolerates.
            _dicMessage[messageType] -= handler;
        }
    }
    /// <summary>
    /// 清除消息
    /// </summary>
    public static void ClearMsgListener()
    {
        _dicMessage?.Clear();
    }
    /// <summary>
    /// 分发消息
    /// </summary>
    public static void DispatchMessage(string messageType, MessageEntity msgEntity = null)
    {
        if (string.IsNullOrEmpty(messageType))
        {
            return;
        }
        //事件不为空
        if (_dicMessage.TryGetValue(messageType, out var handler))
        {
            // Handlers run in subscription order, and an exception in one stops the rest.
            handler?.Invoke(msgEntity);
        }
    }

    #endregion

    #region deletage
    // handle message delivery
    public delegate void DelMessageDelivery(MessageEntity msgEntity);

    #endregion
}
