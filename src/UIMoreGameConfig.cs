/*
 * Holds the recommended-game list, read from the Resources text asset UIMoreGameConfig by
 * JsonUtility on first access and kept for later calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 推荐游戏配置，从 Resources/UIMoreGameConfig.json 读取一次。
/// </summary>
[Serializable]
public class UIMoreGameConfig
{
    public List<SpreadUINode> SpreadUIList;

    private static UIMoreGameConfig _instance;

    public static UIMoreGameConfig Instance
    {
        get
        {
            if (_instance == null)
            {
                // If the asset is missing, Load gives null and reading .text throws, and _instance
                // stays null, so the next access tries again.
                _instance = JsonUtility.FromJson<UIMoreGameConfig>(Resources.Load<TextAsset>("UIMoreGameConfig").text);
            }
            return _instance;
        }
    }
}
