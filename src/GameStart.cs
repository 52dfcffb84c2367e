/*
 * Handles the main menu's start button. A tap disables the button, plays a sound and a hit
 * animation, then loads the level-select scene after 0.8 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DragonBones;

public class GameStart : MonoBehaviour
{
    [SerializeField]
    private Button _btnStart;

    void Start()
    {
        _btnStart.onClick.AddListener(() =>
        {
            Debug.Log("开始按钮音效");
            // Only the first tap loads the level-select scene.
            _btnStart.interactable = false;
            Singleton<AudioManager>.Instance.PlayEffect("Start",false);
            _btnStart.gameObject.GetComponentInChildren<UnityArmatureComponent>().animation.Play("Hit", 1);

            // The delay gives the one-shot Hit animation time to play before the scene changes.
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.8f, () =>
            {
                SingletonNormal<SceneMgr>.Instance.LoadNextScene("关卡选择");
            });
        });

        // Background music starts as soon as the menu loads, independent of the button.
        Singleton<AudioManager>.Instance.PlayBGM("BGM_1");
    }
}
