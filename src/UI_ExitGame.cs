/*
 * An exit dialog kept alive across scenes. Awake destroys any copy that is not the Singleton
 * instance and marks the kept one DontDestroyOnLoad. Pressing Escape outside SceneLoading calls
 * Show, which sizes the canvas for the orientation, localizes the images, pauses time and opens
 * the panel with a randomly picked promoted game. Close resumes time. The Go button opens the app
 * of whichever entry Show last picked, shared through _index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 用于退出
/// </summary>
public class UI_ExitGame : Singleton<UI_ExitGame>
{
    public GameObject objExitUI;
    [SerializeField]
    private Image[] _imgs;

    private List<SpreadUINode> _spreadUIList;

    [SerializeField]
    private Image _gameIcon;
    [SerializeField]
    private Button _btnGo;

    public List<SpreadUINode> SpreadUIList 
    {
        get 
        {
            if (_spreadUIList == null)
            {
                _spreadUIList = new List<SpreadUINode>();
                // The list comes from UIMoreGameConfig on first access and is reused after that.
                _spreadUIList = UIMoreGameConfig.Instance.SpreadUIList;
            }
            return _spreadUIList;
        }
    }

    private UI_More _uiMore;
    private int _index;

    private void Awake()
    {
        if (Instance.gameObject != gameObject)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    private void Start()
    {
        if (_uiMore == null)
        {
            _uiMore = gameObject.AddComponent<UI_More>();
        }

        //为按钮添加事件
        _btnGo.onClick.AddListener(() =>
        {
            _uiMore.GoToApp(SpreadUIList[_index].Packname);
        });
    }

    private void SetGameIcon()
    {
        // Random.Range with ints excludes the upper bound, so the index lies in 0..Count-1, and
        // the list needs at least one entry.
        _index = Random.Range(0,SpreadUIList.Count);
        _gameIcon.sprite = Resources.Load<Sprite>("Sprite/" + SpreadUIList[_index].Sprite);
    }


    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))//按下esc键
            if (SceneManager.GetActiveScene().name != "SceneLoading")
            {
                Show();
            }
    }

    private void SetImg()
    {
        for (int i = 0; i < _imgs.Length; i++)
        {
            _imgs[i].sprite = LanguageLocalization.GetImg(_imgs[i].gameObject.name);
            _imgs[i].SetNativeSize();
        }
    }

    public void Show()
    {
        // Returning while the panel is already open stops repeated Escape presses from re-picking
        // the game or replaying the sound.
        if (objExitUI.activeSelf)
            return;
        //判断是否为横屏
        if (Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            // Landscape in either direction uses 1920x1080, and any other orientation uses
            // 1080x2340.
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
        }
        else
        {
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 2340);
        }
        SetImg();
        Time.timeScale = 0;
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        objExitUI.SetActive(true);
        SetGameIcon();
    }

    public void Close()
    {
        Time.timeScale = 1;
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        objExitUI.SetActive(false);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
