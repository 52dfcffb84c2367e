/*
 * Listens for the PLAY_GAMEOVER_ANIM message and responds by spawning one end-of-game animation
 * prefab under this object with matching narration, then tinting it. With IsRandom set, a random
 * prefab index selects a hard-coded pair of voice lines; otherwise the first prefab plays the
 * Voices array. A random entry from colors and from BtnColors is then applied through the prefab's
 * Game_Animations component, which must sit on its root.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameEnd : MonoBehaviour
{
    public Color[] colors;
    public Color[] BtnColors;
    public GameObject[] prefAnimations;
    public string[] Voices;
    public bool IsRandom;

    private GameObject _obj;

    private void Awake()
    {
        // Added in Awake and removed in OnDestroy so a destroyed object gets no further messages.
        MessageCenter.AddMsgListener("PLAY_GAMEOVER_ANIM", OnPlayGameOverAnim);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("PLAY_GAMEOVER_ANIM", OnPlayGameOverAnim);
    }

    private void OnPlayGameOverAnim(MessageEntity me)
    {
        int key;
        if (IsRandom)
        {
            // The upper bound is exclusive; with 6 prefabs, keys 3 to 5 all fall to the last
            // branch and show prefAnimations[3].
            key = Random.Range(0, prefAnimations.Length);
            if (key == 0)
            {
                _obj = Instantiate(prefAnimations[0]);
                VoiceManager.Instance.PlayVoices(new string[] {"儿童乐园通常有一个固定的主题：例如森林主题、冒险主题或者以某个卡通角色为主题；",
                    "儿童乐园根据具体的主题衍生出不同的游戏项目，有些冒险游戏可能需要大于14岁才能体验哦；"});
            }
            else if (key == 1)
            {
                _obj = Instantiate(prefAnimations[1]);
                VoiceManager.Instance.PlayVoices(new string[] {"海洋馆是以海洋为主题的儿童乐园，在这里可以看到一些比较珍稀的海洋生物；",
                    "除此之外还能体验一些和海洋有关的水上活动，比较适合夏天去玩；"});
            }
            else if (key == 2)
            {
                _obj = Instantiate(prefAnimations[2]);
                VoiceManager.Instance.PlayVoices(new string[] {"室内儿童乐园包括通常规模较小，玩的项目会比较集中。户外儿童乐园，规模相对较大有各种不同类型的游戏可以体验。",
                    "卡通主题乐园除了角色和故事外，还能被制作成电影和其他周边产品，陪伴小朋友成长；"});
            }
            else
            {
                _obj = Instantiate(prefAnimations[3]);
                VoiceManager.Instance.PlayVoices(new string[] {"儿童乐园有两种类型：户外儿童乐园，室内儿童乐园；",
                    "室内儿童乐园包括通常规模较小，玩的项目会比较集中。户外儿童乐园，规模相对较大有各种不同类型的游戏可以体验。"});
            }
        }
        else
        {
            _obj = Instantiate(prefAnimations[0]);
            VoiceManager.Instance.PlayVoices(Voices);
        }

        _obj.transform.SetParent(transform, false);
        // Both indices are drawn even for empty arrays, where Range(0, 0) returns 0; the Length
        // checks below keep that 0 from being used.
        int index = Random.Range(0, colors.Length);
        int index2 = Random.Range(0, BtnColors.Length);

        if (colors.Length != 0)
        {
            _obj.GetComponent<Game_Animations>().SetColor(colors[index]);
        }

        if (BtnColors.Length != 0)
        {
            _obj.GetComponent<Game_Animations>().SetBtnColor(BtnColors[index2]);
        }
    }
}
