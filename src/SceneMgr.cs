using UnityEngine.SceneManagement;

/// <summary>
/// 场景管理：所有换场景的地方都经过这里。
/// </summary>
public class SceneMgr
{
    /// <summary>
    /// Same object as SingletonNormal&lt;SceneMgr&gt;.Instance, for callers that use the short form.
    /// </summary>
    public static SceneMgr Instance
    {
        get { return SingletonNormal<SceneMgr>.Instance; }
    }

    /// <summary>
    /// 加载下一个场景
    /// </summary>
    public void LoadNextScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
