using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameUiTest : GameTest
{
    static Image Img(string name, Transform parent) => Make(name, parent, typeof(Image)).GetComponent<Image>();

    static VoiceManager Voice()
    {
        VoiceManager vm = Inactive<VoiceManager>("Voice");
        vm.gameObject.SetActive(true);
        return vm;
    }

    [Fact]
    public void GameOverComicEndsWithItsVoicesAndTheSecondTimeSkipGoesToCharacterSpotting()
    {
        GameObject comic = Host.Prefab("Comic", typeof(RectTransform), typeof(Game_Animations));
        GameObject Part(string name, params Type[] types)
        {
            GameObject p = Host.Prefab(name, types);
            p.transform.SetParent(comic.transform, false);
            return p;
        }
        Game_Animations anim = comic.GetComponent<Game_Animations>();
        GameObject left = Part("Left", typeof(Animation)), right = Part("Right", typeof(Animation));
        Armature(left, ("Step", 0.5f));
        Armature(right, ("Step", 0.5f));
        left.SetActive(false);
        right.SetActive(false);
        anim.animationLeft = left.GetComponent<Animation>();
        anim.animationRight = right.GetComponent<Animation>();
        anim.imgs = new[] { Part("Img", typeof(RectTransform), typeof(Image)).GetComponent<Image>() };
        Set(anim, "_btnSkip", Part("Skip", typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>());
        Color[] colors = { Color.red, Color.blue };
        void Build()
        {
            Voice();
            GameEnd end = Inactive<GameEnd>("GameEnd");
            end.prefAnimations = new[] { comic };
            end.IsRandom = true;
            end.colors = colors;
            end.BtnColors = new Color[0];
            end.gameObject.SetActive(true);
        }
        OnScene("糖果屋", Build);
        OnScene("关卡选择", Build);
        Load("糖果屋");
        MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM");
        Assert.Contains(GameObject.Find("Img").GetComponent<Image>().color, colors);
        Run(1.5f);
        Assert.True((bool)Get(GameObject.Find("Comic(Clone)").GetComponent<Game_Animations>(), "_isAnimFinish"));
        Assert.Equal("糖果屋", Scene);
        Run(0.7f);
        Assert.Equal("关卡选择", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayTimes"));
        MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM");
        Host.Frame();
        Host.Tap(GameObject.Find("Skip"));
        Host.Frame();
        Assert.Equal("汉字找茬", Scene);
        Assert.Null(VoiceManager.Instance.GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void SoundTogglesAreKeptForTheNextRunAndIdleEffectSourcesAreReused()
    {
        AudioManager am = Singleton<AudioManager>.Instance;
        AudioSource bgm = am.PlayBGM("BGM_1");
        Assert.Equal(0.4f, bgm.volume);
        am.OnClickBGM();
        am.OnClickEffect();
        am.OnClickVoice();
        am.OnClickVoice();
        Assert.Equal(0f, bgm.volume);
        AudioSource click = am.PlayEffect("Click");
        Assert.Equal(0f, click.volume);
        Assert.NotSame(click, am.PlayEffect("Start"));
        Run(1.1f);
        Assert.Same(click, am.PlayEffect("Right"));
        Assert.Equal("Right", click.gameObject.name);
        // A sound stopped early frees its slot; the next sound there still plays its whole length.
        am.StopEffect("Right");
        Run(0.5f);
        Assert.Same(click, am.PlayEffect("Wrong"));
        Run(0.6f);
        Assert.True(click.gameObject.activeSelf);

        UnityEngine.Object.Destroy(am.gameObject);
        Host.Frame();
        am = Singleton<AudioManager>.Instance;
        Assert.True(am.IsMuteBGM() && am.IsMuteEffect());
        Assert.False(am.IsMuteVoice());
        bgm = am.PlayBGM("宇宙");
        Assert.Equal(0f, bgm.volume);
        am.OnClickBGM();
        Assert.Equal(0.4f, bgm.volume);
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("BGMVolume"));
    }

    [Fact]
    public void VoiceSequenceFinishesAfterItsLastLineAndTheNextStartsFromTheFirst()
    {
        VoiceManager vm = Voice();
        AudioSource src = vm.GetComponent<AudioSource>();
        string[] lines = { "谢谢", "谢谢你" };
        vm.PlayVoices(lines);
        Assert.Equal("谢谢", src.clip.name);
        Run(1.1f);
        Assert.Equal("谢谢你", src.clip.name);
        Assert.False(vm.IsFinishEffect);
        Run(1);
        Assert.True(vm.IsFinishEffect);
        vm.PlayVoices(lines);
        Assert.Equal("谢谢", src.clip.name);
        Assert.False(vm.IsFinishEffect);
        vm.StopDelayCallVoices();
        Run(3);
        Assert.Null(src.clip);
        Assert.Equal("谢谢你", vm.PlayVoices("谢谢你").name);
        // A sequence stalled on a name without a clip does not make the next one skip its first line.
        vm.PlayVoices(new[] { "谢谢", "无此语音" });
        Run(1.1f);
        vm.PlayVoices(lines);
        Assert.Equal("谢谢", src.clip.name);
    }

    [Fact]
    public void PauseFreezesTimeAndShowsTheMenuThenContinueReplayAndReturn()
    {
        int loads = 0;
        GameObject menu = null;
        Button pause = null, cont = null, replay = null, back = null;
        Image img = null;
        OnScene("寻找失物", () =>
        {
            loads++;
            GameUI ui = Inactive<GameUI>("GameUI");
            ui.gameObject.AddComponent<CanvasScaler>();
            pause = MakeButton("Pause", ui.transform);
            menu = Make("Menu", ui.transform);
            menu.SetActive(false);
            (cont, replay, back) = (MakeButton("Continue", menu.transform), MakeButton("Replay", menu.transform), MakeButton("Return", menu.transform));
            img = Img("点击", menu.transform);
            Set(ui, "_img", img);
            ui.objUI = menu;
            ui.objPauseButton = pause.gameObject;
            pause.onClick.AddListener(ui.Pause);
            cont.onClick.AddListener(ui.Continue);
            replay.onClick.AddListener(ui.Replay);
            back.onClick.AddListener(() => ui.Return("关卡选择"));
            ui.gameObject.SetActive(true);
        });
        Load("寻找失物");
        Host.Frame();
        Assert.Equal("点击", img.sprite.name);
        Host.Tap(pause.gameObject);
        Assert.Equal(0, Time.timeScale);
        Assert.True(menu.activeSelf);
        Assert.False(pause.gameObject.activeSelf);
        Assert.Equal(new Vector2(1920, 1080), GameObject.Find("GameUI").GetComponent<CanvasScaler>().referenceResolution);
        Assert.Contains(Log, l => l.EndsWith("currentActivity.LoadMyNativeAd()"));
        Assert.Contains("按钮", Log);
        Host.Tap(cont.gameObject);
        Assert.Equal(1, Time.timeScale);
        Assert.False(menu.activeSelf);
        Assert.True(pause.gameObject.activeSelf);
        Host.Tap(pause.gameObject);
        Host.Tap(replay.gameObject);
        Host.Frame();
        Assert.Equal(2, loads);
        Assert.Equal(1, Time.timeScale);
        Screen.orientation = ScreenOrientation.LandscapeRight;
        Host.Tap(pause.gameObject);
        Assert.Equal(new Vector2(1920, 1080), GameObject.Find("GameUI").GetComponent<CanvasScaler>().referenceResolution);
        Host.Tap(back.gameObject);
        Host.Frame();
        Assert.Equal("关卡选择", Scene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void BackKeyOpensTheExitDialogWithAPromotedGameExceptWhileLoading()
    {
        GameObject dialog = null;
        Image icon = null;
        Button go = null, close = null, quit = null;
        OnScene("SceneLoading", () =>
        {
            UI_ExitGame exit = Inactive<UI_ExitGame>("ExitUI");
            exit.gameObject.AddComponent<CanvasScaler>();
            dialog = Make("Dialog", exit.transform);
            dialog.SetActive(false);
            icon = Img("Icon", dialog.transform);
            (go, close, quit) = (MakeButton("Go", dialog.transform), MakeButton("Close", dialog.transform), MakeButton("Quit", dialog.transform));
            close.onClick.AddListener(exit.Close);
            quit.onClick.AddListener(exit.ExitGame);
            exit.objExitUI = dialog;
            Set(Set(Set(exit, "_imgs", new[] { Img("点击", dialog.transform) }), "_gameIcon", icon), "_btnGo", go);
            exit.gameObject.SetActive(true);
        });
        Load("SceneLoading");
        Host.Frame();
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.False(dialog.activeSelf);
        Load("关卡选择");
        Screen.orientation = ScreenOrientation.LandscapeRight;
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(dialog.activeSelf);
        Assert.Equal(new Vector2(1920, 1080), GameObject.Find("ExitUI").GetComponent<CanvasScaler>().referenceResolution);
        Assert.Equal(0, Time.timeScale);
        string pack = UIMoreGameConfig.Instance.SpreadUIList.Single(n => n.Sprite == icon.sprite.name).Packname;
        Host.Tap(go.gameObject);
        Assert.Contains("Application.OpenURL market://details?id=" + pack, Log);
        Host.Tap(quit.gameObject);
        Assert.Contains("Application.Quit", Log);
        Host.Tap(close.gameObject);
        Assert.False(dialog.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Theory, InlineData("zh-CN"), InlineData("en-US")]
    public void ItemsPicturesAndVoicesFollowThePhoneLanguage(string culture)
    {
        CultureInfo old = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try
        {
            bool zh = culture == "zh-CN";
            Voice();
            EntranceItemLangMgr entrance = Inactive<EntranceItemLangMgr>("Entrance");
            GameObject cn = Make("CN"), en = Make("EN"), hcn = Make("HCN"), hen = Make("HEN");
            entrance.CNItems = new[] { cn };
            entrance.ENGItems = new[] { en };
            HighRisersIsChanese tower = Inactive<HighRisersIsChanese>("Lang");
            tower.images = Enumerable.Range(0, 3).Select(i => Make("Pic" + i, null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()).ToArray();
            hcn.SetActive(false);
            hen.SetActive(false);
            Set(Set(tower, "_chanese", new[] { hcn }), "_english", new[] { hen });
            entrance.gameObject.SetActive(true);
            tower.gameObject.SetActive(true);
            Host.Frame();
            Assert.Equal(zh, cn.activeSelf);
            Assert.Equal(!zh, en.activeSelf);
            Assert.Equal(!zh, VoiceManager.Instance.GetComponent<AudioSource>().mute);
            Assert.Same(Resources.Load<Sprite>((zh ? "Language/Chinese/" : "Language/English/") + "多点击"), tower.images[2].sprite);
            Assert.True(zh ? hcn.activeSelf && hen == null : hen.activeSelf && hcn == null);
        }
        finally
        {
            CultureInfo.CurrentUICulture = old;
        }
    }
}
