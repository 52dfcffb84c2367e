using UnityEngine;

/// <summary>
/// 语言本地化：按手机语言选择中文或英文图片。
/// </summary>
public static class LanguageLocalization
{
    /// <summary>
    /// 手机语言是否为中文（简体、繁体都算）。
    /// </summary>
    public static bool IsChinese
    {
        get
        {
            SystemLanguage lang = Application.systemLanguage;
            return lang == SystemLanguage.Chinese
                || lang == SystemLanguage.ChineseSimplified
                || lang == SystemLanguage.ChineseTraditional;
        }
    }

    /// <summary>
    /// 给 UI Image 用的图片，与 GetSprite 相同。
    /// </summary>
    public static Sprite GetImg(string name)
    {
        return GetSprite(name);
    }

    /// <summary>
    /// 从 Resources/Language 下取当前语言的图片，没有则返回 null。
    /// </summary>
    public static Sprite GetSprite(string name)
    {
        string folder = IsChinese ? "Language/Chinese/" : "Language/English/";
        return Resources.Load<Sprite>(folder + name);
    }
}
