/*
 * Pause menu controller. Pause freezes the game by setting Time.timeScale to 0, shows the menu
 * panel and hides the pause button, and Continue reverses that. Replay and Return first restore
 * timeScale to 1, because it is global and would otherwise stay frozen in the next scene. They
 * then reload the current scene or hand a named scene to SceneMgr. Start creates an EventSystem if
 * none exists, so the menu buttons receive clicks, then swaps in the localized sprite.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameUI : Singleton<GameUI>
{
    public GameObject objUI;
    public GameObject objPauseButton;
    [SerializeField]
    private Image _img;

    private void Start()
    {
        if (EventSystem.current == null)
        {
            GameObject obj = new GameObject("EventSystem");
            obj.AddComponent<EventSystem>();
            obj.AddComponent<StandaloneInputModule>();
        }

        SetImg();
    }

    private void SetImg()
    {
        // The localized sprite is looked up by the image object's name, and SetNativeSize then
        // resizes the Image to that sprite's pixel size.
        _img.sprite = LanguageLocalization.GetImg(_img.gameObject.name);
        _img.SetNativeSize();
    }

    public void Pause()
    {
        Singleton<UI_ShowAd>.Instance.LoadNShow(false);

        // Reference resolution follows orientation so the menu scales the same in landscape, either
        // way round (1920x1080), and portrait (1080x2340).
        if (Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
        }
        else
        {
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 2340);
        }
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        Time.timeScale = 0;
        objUI.SetActive(true);
        objPauseButton.SetActive(false);
    }

    public void Continue()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        Time.timeScale = 1;
        objUI.SetActive(false);
        objPauseButton.SetActive(true);
    }

    public void Replay()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        Time.timeScale = 1;
        // LoadScene takes effect at the end of the frame, so the following lines still run on this
        // scene's objects.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        objUI.SetActive(false);
        WaitToDoSomething.Instance.StopAllCoroutines();
    }

    public void Return(string sceneName)
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        Time.timeScale = 1;
        SingletonNormal<SceneMgr>.Instance.LoadNextScene(sceneName);
        objUI.SetActive(false);
    }
}
