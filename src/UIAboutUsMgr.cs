/*
 * Sets up button handlers at start: one plays a click sound and opens an external page, the close
 * button hides the scroll panel, and, when IsShowXieYi is set, a second button found by name shows
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAboutUsMgr : MonoBehaviour
{
    private Button _btnAboutUs;
    
    public bool IsShowXieYi;
    private Button _btnXieYi;
    [SerializeField]
    private Button _btnClose;
    [SerializeField]
    private GameObject _goScroll;
    // Use this for initialization
    void Start()
    {
        // GameObject.Find matches only active objects by exact name, so this button must be active
        // when Start runs, or GetComponent is called on null.
        _btnAboutUs = GameObject.Find("关于我们").GetComponent<Button>();
        _btnAboutUs.onClick.AddListener(()=>
        {
            Singleton<AudioManager>.Instance.PlayEffect("按钮");
            Application.OpenURL("http://www.studio.example/");
        });
        _btnClose.onClick.AddListener(()=>
        {
            Singleton<AudioManager>.Instance.PlayEffect("按钮");
            _goScroll.SetActive(false);
        });
        if (IsShowXieYi)
        {
            _btnXieYi = GameObject.Find("隐私协议").GetComponent<Button>();
            _btnXieYi.onClick.AddListener(() =>
            {
                Singleton<AudioManager>.Instance.PlayEffect("按钮");
                _goScroll.SetActive(true);
            });
        }
    }
}
