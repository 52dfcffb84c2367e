/*
 * Shows one claw-machine level at a time and advances on each "FinishOne". The static _count
 * survives scene reloads, so re-entering resumes at the same level. Three seconds after a finish
 * the next level is activated. After the level at index 3, the completion mask is shown, and 5 s
 * later the count and physics step are reset and the game-over animation is requested.
 */
using UnityEngine;

public class JiaWanJuMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _levels;

    private static int _count;

    void Awake()
    {
        MessageCenter.AddMsgListener("FinishOne", OnFinishOne);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishOne", OnFinishOne);
        Time.fixedDeltaTime = 0.02f;
    }

    void Start()
    {
        // A 1ms physics step keeps fast bodies such as the thrown bear from passing through
        // colliders; the 0.02 default is restored when the game ends or the scene is left.
        Time.fixedDeltaTime = 0.001f;

        for (int i = 0; i < _levels.Length; i++)
        {
            if (i == _count)
            {
                _levels[i].SetActive(true);
            }
            else
            {
                _levels[i].SetActive(false);
            }
        }
    }

    private void OnFinishOne(MessageEntity me)
    {
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(3f, () => 
        {
            // Count values run from 0 to 3, so four levels are shown in turn and _levels needs at
            // least four entries.
            if(_count < 3)
            {
                _levels[_count].SetActive(false);
                _count++;
                _levels[_count].SetActive(true);
            }
            else
            {
                Debug.Log("完成夹玩具所有关卡");
                MessageCenter.DispatchMessage("ShowBearOverMask");

                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(5f,()=> 
                {
                    Time.fixedDeltaTime = 0.02f;
                    _count = 0;
                    MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM");
                });
            }
        });
    }
}
