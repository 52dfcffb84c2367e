using UnityEngine;

/// <summary>
/// 打开推荐游戏在应用商店的页面。
/// </summary>
public class UI_More : MonoBehaviour
{
    public void GoToApp(string packname)
    {
        Application.OpenURL("market://details?id=" + packname);
    }
}
