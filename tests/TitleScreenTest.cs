/*
 * Tapping the title start button must play the "Hit" armature, log "Start" and later load the
 * level map with an AudioManager and the "BGM_1" music object present. With the time scale at 0,
 * the load is held back for 2 s of run time. It goes ahead within 0.2 s of restoring the scale.
 */
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleScreenTest : GameTest
{
    [Fact]
    public void StartTapPlaysHitAndLoadsTheMap()
    {
        OnScene("游戏入口", () =>
        {
            Button start = MakeButton("开始");
            Armature(Make("Bone", start.transform), ("Hit", 0.5f));
            GameStart game = Inactive<GameStart>("GameStart");
            Set(game, "_btnStart", start);
            game.gameObject.SetActive(true);
        });
        Load("游戏入口");
        Host.Frame();
        Host.Tap(GameObject.Find("开始"));
        Assert.Equal("Hit", GameObject.Find("Bone").GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
        Assert.Contains("Start", Log);
        Run(0.7f);
        Time.timeScale = 0;
        Run(2);
        Assert.Equal("游戏入口", Scene);
        Time.timeScale = 1;
        Run(0.2f);
        Assert.Equal("关卡选择", Scene);
        Assert.NotNull(Object.FindObjectOfType<AudioManager>());
        Assert.NotNull(GameObject.Find("BGM_1"));
    }
}
