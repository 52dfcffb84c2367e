/*
 * Tests the title screen extras, the level map, the shared message bus and the random helpers.
 * Components that belong to a scene are built in an OnScene callback before Load, and standalone
 * ones are built directly and ticked with Host.Frame and Run. Voice prompts are checked through
 * the name of the clip on the VoiceManager's AudioSource. Several tests check the Log for calls
 * routed to Android or to outside services.
 */
using System.Collections.Generic;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleAndMapTest : GameTest
{
    /// <summary>
    /// This activates a VoiceManager so components can play voice clips through
    /// VoiceManager.Instance.
    /// </summary>
    private static void Voice() => Inactive<VoiceManager>("Voice").gameObject.SetActive(true);

    /// <summary>
    /// The value is null while no clip is set.
    /// </summary>
    private static string VoiceClip => VoiceManager.Instance.GetComponent<AudioSource>().clip?.name;

    [Fact]
    public void IntroComicPlaysOnceThenShowsMoreGameItem()
    {
        int shown = 0;
        MessageCenter.AddMsgListener("ShowMoreGameItem", m => shown++);
        GameStartAnim anim = null;
        UnityArmatureComponent[] bones = null;
        Voice();
        OnScene("游戏入口", () =>
        {
            anim = Inactive<GameStartAnim>("StartAnim");
            bones = new[] { 0, 1 }.Select(i => Armature(Make("Comic" + i, anim.transform), ("Step", 3f))).ToArray();
            foreach (UnityArmatureComponent b in bones) b.gameObject.SetActive(false);
            Image mask = Make("Mask", anim.transform, typeof(Image)).GetComponent<Image>();
            // The mask starts fully transparent, with alpha 0.
            mask.color = new Color(0, 0, 0, 0);
            Set(anim, "_btnSkip", MakeButton("Skip", anim.transform));
            Set(anim, "_mask", mask);
            Set(anim, "_boneArr", bones);
            // There is one voice clip per comic bone, in the same order.
            anim.Voices = new[] { "欢迎光临", "谢谢" };
            anim.gameObject.SetActive(true);
        });
        Load("游戏入口");
        Run(0.5f);
        Assert.True(bones[0].gameObject.activeSelf);
        Assert.Equal("Step", bones[0].animation.lastAnimationName);
        Assert.Equal("欢迎光临", VoiceClip);
        Run(2f);
        Assert.False(bones[0].gameObject.activeSelf);
        Assert.True(bones[1].gameObject.activeSelf);
        Assert.Equal("谢谢", VoiceClip);
        Assert.Equal(0, shown);
        Run(1.7f);
        Assert.Equal(1, shown);
        Assert.False(anim.gameObject.activeSelf);
        Load("游戏入口");
        Host.Frame();
        Host.Frame();
        Assert.False(anim.gameObject.activeSelf);
        Assert.False(bones[0].gameObject.activeSelf);
        Run(5f);
        Assert.Equal(1, shown);
    }

    [Fact]
    public void MapScrollsThenATapPlaysClickAndLoadsItsLevel()
    {
        RectTransform all = null;
        GameObject finger = null;
        Voice();
        OnScene("关卡选择", () =>
        {
            GameSelectUIMgr mgr = Inactive<GameSelectUIMgr>("GameSelectUIMgr");
            all = new GameObject("All", typeof(RectTransform)).GetComponent<RectTransform>();
            all.SetParent(Make("Scroll", mgr.transform, typeof(ScrollRect)).transform, false);
            // Each level button carries a GameLevelItem naming its scene and a child armature with
            // a 0.5 s "Click".
            foreach (string s in new[] { "售票处", "糖果店" })
            {
                Button b = MakeButton(s, all);
                b.gameObject.AddComponent<GameLevelItem>().SceneName = s;
                Armature(Make(s + "Bone", b.transform), ("Click", 0.5f));
            }
            // The hint finger sits at the root and needs both an Animation and a "Finger" child.
            finger = Make("Finger_Tips", null, typeof(Animation), typeof(Finger_Tips));
            Make("Finger", finger.transform);
            Set(mgr, "_goAll", all.gameObject);
            mgr.gameObject.SetActive(true);
        });
        Load("关卡选择");
        Run(1f);
        Host.Tap(GameObject.Find("售票处"));
        Assert.Null(GameObject.Find("售票处Bone").GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
        Assert.True(all.anchoredPosition.x < -300);
        Assert.NotNull(GameObject.Find("BGM_1"));
        Run(7.1f);
        Assert.Equal(3648, all.anchoredPosition.x);
        Assert.Equal(new Vector3(-4, -1, 0), finger.transform.position);
        Assert.True(finger.GetComponent<Animation>().isPlaying);
        Assert.Equal("点击售票处开始买票吧", VoiceClip);

        Host.Tap(GameObject.Find("售票处"));
        Host.Tap(GameObject.Find("糖果店"));
        Assert.Equal("Click", GameObject.Find("售票处Bone").GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
        Assert.Null(GameObject.Find("糖果店Bone").GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
        Assert.False(finger.activeSelf);
        Assert.Contains("点击关卡", Log);
        Run(0.4f);
        Assert.Equal("关卡选择", Scene);
        Run(0.2f);
        Assert.Equal("售票处", Scene);

        Load("关卡选择");
        Run(1f);
        Assert.Equal(0, all.anchoredPosition.x);
        Host.Tap(GameObject.Find("糖果店"));
        Run(0.6f);
        Assert.Equal("糖果店", Scene);
    }

    [Fact]
    public void MapRoleWalksToAndFroFacingItsWay()
    {
        // The seed fixes the random targets. Each leg reads the target from _curX, checks that the
        // role walks facing right (flipX) only when moving right, and allows |to - from| / 230 +
        // 0.1 s to arrive. For example, a target of 460 from 0 gets 2.1 s. On arrival the role
        // must idle, then rest 4 s before the next leg.
        Random.InitState(7);
        GameObject role = new GameObject("Role", typeof(RectTransform));
        UnityArmatureComponent bone = Armature(Make("Bone", role.transform), ("Walk", 1f), ("Idle", 1f));
        GameSelectRoleCtrl ctrl = role.AddComponent<GameSelectRoleCtrl>();
        RectTransform rt = role.GetComponent<RectTransform>();
        Host.Frame();
        float from = 0;
        var sides = new HashSet<bool>();
        for (int leg = 0; leg < 3; leg++)
        {
            float to = (float)Get(ctrl, "_curX");
            Assert.Equal("Walk", bone.animation.lastAnimationName);
            Assert.Equal(to > from, bone.armature.flipX);
            sides.Add(bone.armature.flipX);
            Run(Mathf.Abs(to - from) / 230 + 0.1f);
            Assert.Equal(to, rt.anchoredPosition.x, 1);
            Assert.Equal("Idle", bone.animation.lastAnimationName);
            Run(4f);
            from = to;
        }
        // Over three legs the role has to face both ways.
        Assert.Equal(2, sides.Count);
    }

    [Fact]
    public void TitleExtrasMoreMenuAboutUsPrivacyAndContact()
    {
        Button more = MakeButton("More");
        Transform[] items = { MakeButton("Item0", more.transform).transform, MakeButton("Item1", more.transform).transform };
        Transform[] slots = { Make("Slot0", more.transform).transform, Make("Slot1", more.transform).transform };
        slots[0].localPosition = new Vector3(0, 150, 0);
        slots[1].localPosition = new Vector3(0, 300, 0);
        Set(more.gameObject.AddComponent<UIMoreMgr>(), "_Items", items);
        Set(more.GetComponent<UIMoreMgr>(), "_trans", slots);

        Button about = MakeButton("关于我们"), privacy = MakeButton("隐私协议");
        GameObject scroll = Make("Scroll");
        scroll.SetActive(false);
        Button close = MakeButton("Close", scroll.transform);
        UIAboutUsMgr us = Inactive<UIAboutUsMgr>("AboutUs");
        Set(us, "_btnClose", close);
        Set(us, "_goScroll", scroll);
        us.IsShowXieYi = true;
        us.gameObject.SetActive(true);

        UI_ContactUs contact = Make("Contact", null, typeof(UI_ContactUs)).GetComponent<UI_ContactUs>();
        Button mail = MakeButton("Mail"), qq = MakeButton("QQ");
        mail.onClick.AddListener(contact.SendEmail);
        qq.onClick.AddListener(contact.SendQQ);
        Host.Frame();

        // Host.Frame above lets UIMoreMgr start, and it collapses the items.
        Assert.Equal(Vector3.zero, items[1].localScale);
        Host.Tap(more.gameObject);
        Run(0.6f);
        Assert.Equal(Vector3.one, items[0].localScale);
        Assert.Equal(new Vector3(0, 300, 0), items[1].localPosition);
        Host.Tap(more.gameObject);
        Run(0.4f);
        Assert.Equal(Vector3.zero, items[0].localScale);
        Assert.Equal(Vector3.zero, items[1].localPosition);

        Host.Tap(about.gameObject);
        // "About us" opens a URL, which shows up in the Log, while "Privacy" opens the in-game
        // scroll that Close hides again.
        Assert.Contains("Application.OpenURL http://www.studio.example/", Log);
        Host.Tap(privacy.gameObject);
        Assert.True(scroll.activeSelf);
        Host.Tap(close.gameObject);
        Assert.False(scroll.activeSelf);
        // Five button sounds come from the two More taps plus the about, privacy and close taps.
        Assert.Equal(5, Log.Count(l => l == "按钮"));

        // Sending mail must restore a paused time scale to 1.
        Time.timeScale = 0;
        Host.Tap(mail.gameObject);
        Assert.Equal(1f, Time.timeScale);
        Host.Tap(qq.gameObject);
        // Mail and QQ go through Android calls whose logged text carries the target address and
        // number.
        Assert.Contains(Log, l => l.StartsWith("Android") && l.Contains(".SendEmail(") && l.Contains("support@studio.example"));
        Assert.Contains(Log, l => l.StartsWith("Android") && l.Contains(".SendQQMsg(") && l.Contains("10000000"));
    }

    [Fact]
    public void UmengStartsAndReportsLevelStartAndFinish()
    {
        OnScene("售票处", () =>
        {
            UI_Umeng umeng = Inactive<UI_Umeng>("Umeng");
            umeng.umengId = "app-key-1";
            umeng.channelName = "store";
            umeng.gameObject.SetActive(true);
            Make("Start", null, typeof(UI_UmentStartLevel)).GetComponent<UI_UmentStartLevel>().levelName = "售票处";
        });
        Load("售票处");
        Run(0.1f);
        // The end component is added while "End" is inactive, so levelName is set before it
        // starts.
        GameObject end = Make("End");
        end.SetActive(false);
        end.AddComponent<UI_UmengEndLevel>().levelName = "售票处";
        end.SetActive(true);
        Host.Frame();
        int key = Log.IndexOf("Umeng Analytics.StartWithAppKeyAndChannelId app-key-1 store");
        int start = Log.IndexOf("Umeng GA.StartLevel 售票处");
        Assert.True(key >= 0 && start > key && Log.IndexOf("Umeng GA.FinishLevel 售票处") > start);
    }

    [Fact]
    public void AdLoadsThenShowsOnceIn30SecondsAndHides()
    {
        Make("Ad", null, typeof(UI_ShowAd));
        Host.Frame();
        Singleton<UI_ShowAd>.Instance.LoadNShow();
        Assert.Single(Log, l => l.StartsWith("Android") && l.EndsWith("LoadMyNativeAd()"));
        Run(1.9f);
        Assert.DoesNotContain(Log, l => l.EndsWith("ShowMyNativeAd()"));
        Run(0.2f);
        Assert.Single(Log, l => l.StartsWith("Android") && l.EndsWith("ShowMyNativeAd()"));
        Singleton<UI_ShowAd>.Instance.LoadNShow();
        Run(2.5f);
        Assert.Equal(2, Log.Count(l => l.EndsWith("LoadMyNativeAd()")));
        Assert.Single(Log, l => l.EndsWith("ShowMyNativeAd()"));
        Singleton<UI_ShowAd>.Instance.HideNative();
        Assert.Contains(Log, l => l.StartsWith("Android") && l.EndsWith("HideAllAds()"));
    }

    [Fact]
    public void MessageCenterDispatchesOnlyToCurrentHandlers()
    {
        var got = new List<string>();
        // Listeners use m?.Key because some dispatches pass no message.
        MessageCenter.DelMessageDelivery a = m => got.Add("a" + m?.Key), b = m => got.Add("b" + m?.Key);
        MessageCenter.AddMsgListener("M", a);
        MessageCenter.AddMsgListener("M", b);
        MessageCenter.DispatchMessage("M", new MessageEntity("1"));
        MessageCenter.RemoveMsgListener("M", a);
        MessageCenter.DispatchMessage("M", new MessageEntity("2"));
        MessageCenter.RemoveMsgListener("M", b);
        // Removing a listener from a message nobody listens to, and dispatching an unknown, empty
        // or null name, must neither throw nor deliver anything.
        MessageCenter.RemoveMsgListener("Unknown", b);
        MessageCenter.DispatchMessage("M");
        MessageCenter.DispatchMessage("Unknown");
        MessageCenter.DispatchMessage("");
        MessageCenter.DispatchMessage(null);
        Assert.Equal(new[] { "a1", "b1", "b2" }, got);
    }

    [Fact]
    public void RandomHelpersGivePermutationsAndDistinctValues()
    {
        Random.InitState(99);
        // RandomTheNum(n) gives a permutation of 0 to n - 1, and n = 0 gives an empty list.
        Assert.Equal(Enumerable.Range(0, 10), GameHelper.RandomTheNum(10).OrderBy(i => i));
        Assert.Equal(new[] { 0 }, GameHelper.RandomTheNum(1));
        Assert.Empty(GameHelper.RandomTheNum(0));
        // RandomList(min, max, count) gives distinct values from min up to max - 1. When count
        // equals the range size, as with (5, 11, 6), every value from 5 to 10 comes back.
        List<int> list = GameHelper.RandomList(3, 9, 4);
        Assert.Equal(4, list.Distinct().Count());
        Assert.All(list, v => Assert.InRange(v, 3, 8));
        Assert.Equal(Enumerable.Range(5, 6), GameHelper.RandomList(5, 11, 6).OrderBy(i => i));
    }
}
