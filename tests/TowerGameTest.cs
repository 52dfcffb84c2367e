/*
 * Builds the HighRisers tower-climbing scene by hand and plays it through taps, touches and faked
 * collider contacts. Build wires the background, UI canvas, pause menu, video-continue offer,
 * tips, player, manager, prompting hand, clouds and language switch, each as an inactive object
 * whose private fields are injected before activation. The main test plays level 1 from unlock
 * state to win: jumps, a crumbling floor, a fall with a parachute and a continue, wall bounces, a
 * portal and the finish. The smaller tests cover the failure offer, the hand hint and the rising
 * wall.
 */
using System;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TowerGameTest : GameTest
{
    /// <summary>
    /// Empty is a point that hits no button. PauseBtn is (960 + 860, 540 + 440), the pause button's
    /// local offset from the centre of a 1920x1080 screen.
    /// </summary>
    static readonly Vector2 Empty = new Vector2(960, 300), PauseBtn = new Vector2(1820, 980);

    /// <summary>
    /// This builds a UI image positioned in the parent's local space. Panels that must start hidden
    /// pass active: false.
    /// </summary>
    static GameObject Img(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        go.AddComponent<Image>();
        go.SetActive(active);
        return go;
    }

    static Button Btn(string name, Transform parent, float x = 0, float y = 0)
    {
        Button b = MakeButton(name, parent);
        b.transform.localPosition = new Vector3(x, y);
        return b;
    }

    /// <summary>
    /// Every prefab gets a BoxCollider2D. Pickups such as the end, portals and boost are triggers,
    /// while walls are solid.
    /// </summary>
    static GameObject Prefab(string name, string tag, bool trigger, params Type[] types)
    {
        GameObject p = Host.Prefab(name, types.Append(typeof(BoxCollider2D)).ToArray());
        p.tag = tag;
        p.GetComponent<BoxCollider2D>().isTrigger = trigger;
        return p;
    }

    /// <summary>
    /// Press and release land on separate frames, so the game sees a full tap.
    /// </summary>
    static void Touch(Vector2 p)
    {
        Host.Press(p);
        Host.Frame();
        Host.Release();
        Host.Frame();
    }

    // The HighRisers scene as the scene file holds it.
    static void Build(bool watchVideo)
    {
        MainCamera();
        Inactive<VoiceManager>("Voice").gameObject.SetActive(true);
        // The three candy sprites serve as wall decorations and as the manager's backgrounds, and
        // level 1 must show "Candy1".
        Sprite[] sprites = Enumerable.Range(0, 3).Select(i => Resources.Load<Sprite>("Candy/Candy" + i)).ToArray();

        HighRisersBG bg = Inactive<HighRisersBG>("BG");
        GameObject end = Prefab("终点", "End", true);
        Host.Prefab("烟花", typeof(ParticleSystem)).transform.SetParent(end.transform, false);
        // Each of the nine walls has a "墙壁" child tagged "Wall". Touching it turns the runner
        // around.
        Set(bg, "_walls", Enumerable.Range(0, 9).Select(i =>
        {
            GameObject w = Prefab("墙" + i, "Ground ", false, typeof(SpriteRenderer));
            Prefab("墙壁", "Wall", false).transform.SetParent(w.transform, false);
            return w;
        }).ToArray());
        Set(bg, "_end", end);
        Set(bg, "_decorates", sprites);
        Set(bg, "_bglength", 20);
        // Prop order is up portal, down portal, boost, and the main test instantiates index 0.
        Set(bg, "_prop", new[] { Prefab("上传送门", "DeliveryUp", true), Prefab("下传送门", "DeliveryDown", true), Prefab("加速", "Multistage", true) });
        bg.gameObject.SetActive(true);

        HighRisersUI ui = Inactive<HighRisersUI>("Canvas");
        ui.gameObject.AddComponent<GraphicRaycaster>();
        ui.gameObject.AddComponent<UIObjectMask>();
        Transform c = ui.transform;
        GameObject high = Make("高度", c, typeof(Text));
        high.transform.localPosition = new Vector3(0, 450);
        Make("总高", high.transform, typeof(Text));
        Transform levels = Make("关卡", c).transform;
        // The three level buttons sit at x = -500, 0 and 500, start non-interactable, and each has
        // a lock and an armature for "Unlock".
        Button[] lv = Enumerable.Range(0, 3).Select(i => Btn("关卡" + i, levels, 500 * i - 500)).ToArray();
        foreach (Button b in lv)
        {
            b.interactable = false;
            Make("锁", b.transform);
            Armature(Make("骨骼", b.transform), ("Idle", 0.5f), ("Unlock", 0.5f));
        }
        ModificationsPause pause = Inactive<ModificationsPause>("暂停", c);
        Btn("暂停按钮", pause.transform, 860, 440);
        // The pause menu and the result panels start far off-screen to the left, at -2000 and
        // -1500.
        GameObject menu = Img("菜单", pause.transform, -2000);
        Set(pause, "_images", new[] { Img("遮罩", pause.transform, active: false).GetComponent<Image>(), menu.GetComponent<Image>() });
        Set(pause, "_continuebtn", Btn("继续", menu.transform));
        Set(pause, "_returnbtn", Btn("返回", menu.transform, 0, -200));
        Set(pause, "_modi", Make("游戏区"));
        pause.gameObject.SetActive(true);
        GameObject win = Hidden("成功", c), fail = Hidden("失败", c);
        Transform winBtns = Make("成功按钮", win.transform).transform, failBtns = Make("失败按钮", fail.transform).transform;
        Set(ui, "_nextUI", Img("成功面板", win.transform, -1500));
        Set(ui, "_returnUI", Img("失败面板", fail.transform, -1500));
        Set(ui, "_nextUIbtn", Btn("下一关", winBtns));
        Set(ui, "_againBtn", Btn("再来", failBtns));
        Set(ui, "_returnbtn", new[] { Btn("返回0", winBtns), Btn("返回1", failBtns) });
        Set(ui, "_levelbtns", lv);
        Set(ui, "_hightext", high.GetComponent<Text>());
        Set(ui, "_pauseUI", pause.gameObject);
        // The continue offer starts hidden. Its two message names are what its buttons send.
        WatchVideoContinue wv = Inactive<WatchVideoContinue>("看视频", c);
        GameObject offer = Img("看视频面板", wv.transform, active: false);
        Set(wv, "_continueUI", offer);
        Set(wv, "_watchBtn", Btn("看视频按钮", offer.transform));
        Set(wv, "_exitBtn", Btn("放弃", offer.transform, 0, -200));
        Set(wv, "_continueMsg", "WVContinueHighRisers");
        Set(wv, "_exitMsg", "WVExitHighRisers");
        wv.gameObject.SetActive(true);

        HighRisersTips tips = Inactive<HighRisersTips>("提示");
        // The tips get nine hidden props and empty arrays for the other groups.
        Set(tips, "_prop", Enumerable.Range(0, 9).Select(i => Hidden("提示" + i, tips.transform)).ToArray());
        foreach (string f in new[] { "_danger", "_arrow", "_dialogueBox", "_hand" })
            Set(tips, f, new Transform[0]);
        Set(tips, "_next", tips.transform);
        tips.gameObject.SetActive(true);
        Set(ui, "_tips", tips);
        ui.gameObject.SetActive(true);

        // The runner starts at y = 1. Each jump asserted below raises it to 3, then to 7.
        HighRisersPlayer pl = Inactive<HighRisersPlayer>("Player");
        GameObject p = pl.gameObject;
        p.tag = "Player";
        p.AddComponent<BoxCollider2D>();
        p.AddComponent<Rigidbody2D>();
        p.transform.position = new Vector3(0, 1);
        Armature(Make("骨骼", p.transform), ("Run", 0.5f), ("Jump2", 0.3f));
        Make("粒子", p.transform, typeof(ParticleSystem));
        Hidden("跳伞", p.transform);
        UnityArmatureComponent endDB = Armature(Hidden("变身", p.transform), ("Transform", 1f), ("FlyIdle", 1f));
        Set(pl, "_endDB", endDB);
        Set(pl, "_run", Make("跑", p.transform, typeof(AudioSource)).GetComponent<AudioSource>());
        Set(pl, "_land", Make("落地", p.transform, typeof(AudioSource)).GetComponent<AudioSource>());
        Set(pl, "_texiao", Enumerable.Range(0, 3).Select(i => Host.Prefab("特效" + i, typeof(ParticleSystem)).GetComponent<ParticleSystem>()).ToArray());
        Set(pl, "_fragmentTexiao", Host.Prefab("碎片", typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        Set(pl, "_mask", Make("幕", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        foreach ((string f, string anim) in new[] { ("_deliveryUpDB", "Idle"), ("_deliveryDownDB", "Idle3") })
        {
            GameObject d = Hidden(f);
            Armature(Make("骨骼", d.transform), (anim, 0.5f));
            Set(pl, f, d);
        }
        p.SetActive(true);

        HighRisersManager m = Inactive<HighRisersManager>("Manager");
        // Only the first of the seven backgrounds is active and has a renderer, and it receives
        // the level's sprite.
        GameObject[] bj = Enumerable.Range(0, 7).Select(i => Hidden("背景" + i)).ToArray();
        bj[0].AddComponent<SpriteRenderer>();
        bj[0].SetActive(true);
        Set(m, "_bj", bj);
        Set(m, "_bgSprites", sprites);
        // This flag decides whether a failure first offers the video continue.
        m._watchVideoContinue = watchVideo;
        m.gameObject.SetActive(true);

        PromptingHand1 hand = Inactive<PromptingHand1>("提示手");
        hand.gameObject.AddComponent<SpriteRenderer>();
        Set(hand, "_waittime", 3f);
        Hidden("手", hand.transform);
        hand.gameObject.SetActive(true);
        HighRisersGoods goods = Inactive<HighRisersGoods>("云");
        goods.LeftGoods = new[] { Make("左云").transform };
        goods.RightGoods = new[] { Make("右云").transform };
        goods.gameObject.SetActive(true);
        HighRisersIsChanese lang = Inactive<HighRisersIsChanese>("语言");
        lang.images = Enumerable.Range(0, 3).Select(i => Make("图" + i, lang.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()).ToArray();
        Set(lang, "_chanese", new[] { Hidden("中文") });
        Set(lang, "_english", new[] { Hidden("英文") });
        lang.gameObject.SetActive(true);
    }

    /// <summary>
    /// This fetches the i-th level button from the UI's private array.
    /// </summary>
    static Button Level(int i) => ((Button[])Get(GameObject.Find("Canvas").GetComponent<HighRisersUI>(), "_levelbtns"))[i];

    [Fact]
    public void LevelRunsJumpsFallsContinuesAndWinsUnlockingTheNext()
    {
        // A saved level of 2 unlocks buttons 0 and 1 and keeps button 2 locked.
        PlayerPrefs.SetInt("HighRisersLevel", 2);
        OnScene("HighRisers", () => Build(true));
        Load("HighRisers");
        Run(1.2f);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Button[] lv = Enumerable.Range(0, 3).Select(Level).ToArray();
        Assert.Equal(new[] { true, true, false }, lv.Select(b => b.interactable));
        Assert.Equal(new[] { false, false, true }, lv.Select(b => b.transform.Find("锁").gameObject.activeSelf));

        Host.Tap(lv[1].gameObject);
        Run(0.6f);
        HighRisersBG bg = GameObject.Find("BG").GetComponent<HighRisersBG>();
        // Level 1 ends at y = 150, uses background sprite "Candy1" and hides the level buttons.
        Assert.Equal(150f, Get(bg, "_endY"));
        Assert.Equal("Candy1", GameObject.Find("背景0").GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(lv[1].gameObject.activeInHierarchy);

        Transform player = GameObject.Find("Player").transform;
        Text high = (Text)Get(GameObject.Find("Canvas").GetComponent<HighRisersUI>(), "_hightext");
        // One tap on empty screen lifts the runner from 1 to 3 in 0.3 s, and the height readout
        // shows "2" over "/100".
        Touch(Empty);
        Run(0.3f);
        Assert.Equal(3f, player.position.y, 2);
        Assert.Equal("2", high.text);
        Assert.Equal("/100", high.transform.GetChild(0).GetComponent<Text>().text);

        // Landing on a floor lets it jump again; this level's floors crumble.
        GameObject floor = bg.transform.GetChild(0).gameObject;
        Host.Contact(player.gameObject, floor, ContactPhase.Enter);
        // A touch on the pause button must not jump, so y stays 3. The next touch on empty screen
        // jumps to 7 and the readout shows "5".
        Touch(PauseBtn);
        Run(0.3f);
        Assert.Equal(3f, player.position.y, 2);
        Touch(Empty);
        Run(0.3f);
        Assert.Equal(7f, player.position.y, 2);
        Assert.Equal("5", high.text);
        Run(9f);
        // After 9 s the floor is destroyed, and Unity's overloaded equality makes it compare equal
        // to null.
        Assert.True(floor == null);

        GameObject offer = GameObject.Find("看视频").transform.GetChild(0).gameObject;
        // Dropping the runner 10.5 below the camera opens the parachute. After 1.1 s the continue
        // offer shows instead of the fail panel.
        player.position = new Vector3(player.position.x, Camera.main.transform.position.y - 10.5f);
        Host.Frame();
        Assert.True(player.Find("跳伞").gameObject.activeSelf);
        Assert.Contains("降落伞", Log);
        Run(1.1f);
        Assert.True(offer.activeSelf);
        Assert.False(GameObject.Find("Canvas").transform.Find("失败").gameObject.activeSelf);
        // Watching the video closes the offer, folds the parachute and shows the runner's armature
        // again.
        Host.Tap(GameObject.Find("看视频按钮"));
        Assert.False(offer.activeSelf);
        Assert.False(player.Find("跳伞").gameObject.activeSelf);
        Assert.True(player.GetChild(0).gameObject.activeSelf);
        Run(0.6f);
        float x = player.position.x;
        Run(0.5f);
        // The runner moves about 3 units right in 0.5 s. Touching a wall sends it 3 units left in
        // the same time.
        Assert.Equal(x + 3, player.position.x, 1);
        Host.Contact(player.gameObject, bg.transform.GetChild(0).Find("墙壁").gameObject, ContactPhase.Enter);
        x = player.position.x;
        Run(0.5f);
        Assert.Equal(x - 3, player.position.x, 1);

        // A portal near the top carries the runner to the level's height, where the wall ends.
        GameObject portal = UnityEngine.Object.Instantiate(((GameObject[])Get(bg, "_prop"))[0]);
        player.position = portal.transform.position = new Vector3(0, 140);
        Host.Contact(player.gameObject, portal, ContactPhase.Enter);
        Run(3f);
        // After 3 s the runner stands at 150, the level's end height, with the end marker above
        // it.
        Assert.Equal(150f, player.position.y, 2);
        GameObject end = bg.GetComponentsInChildren<Transform>().Select(t => t.gameObject).Single(g => g.CompareTag("End"));
        Assert.True(end.transform.position.y > 150);

        Host.Contact(player.gameObject, end, ContactPhase.Enter);
        // Reaching the end plays "Transform". The success screen appears between 3.9 s and 4.1 s
        // later.
        Assert.Equal("Transform", ((UnityArmatureComponent)Get(player.GetComponent<HighRisersPlayer>(), "_endDB")).animation.lastAnimationName);
        Run(3.9f);
        Assert.DoesNotContain("成功界面", Log);
        Run(0.2f);
        Assert.Contains("成功界面", Log);
        Assert.True(GameObject.Find("成功").activeSelf);
        Host.Tap(GameObject.Find("下一关"));
        // "Next" saves level 3, and within 0.2 s the third button plays "Unlock".
        Assert.Equal(3, PlayerPrefs.GetInt("HighRisersLevel"));
        Run(0.2f);
        Assert.Equal("Unlock", Level(2).GetComponentInChildren<UnityArmatureComponent>().animation.lastAnimationName);
        Assert.Contains("解锁", Log);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void FailureOffersContinueOnceAndOnlyWhenEnabled(bool enabled)
    {
        OnScene("HighRisers", () => Build(enabled));
        Load("HighRisers");
        Run(0.2f);
        GameObject offer = GameObject.Find("看视频").transform.GetChild(0).gameObject;
        GameObject fail = GameObject.Find("Canvas").transform.Find("失败").gameObject;
        HighRisersManager.Instance.SetReturn();
        Assert.Equal(enabled, offer.activeSelf);
        Assert.Equal(!enabled, fail.activeSelf);
        if (enabled)
        {
            Host.Tap(GameObject.Find("放弃"));
            Assert.False(offer.activeSelf);
            Assert.True(fail.activeSelf);
            fail.SetActive(false);
            HighRisersManager.Instance.SetReturn();
            Assert.False(offer.activeSelf);
            Assert.True(fail.activeSelf);
        }
        Assert.Contains("失败界面", Log);
    }

    [Fact]
    public void HandAskedToShowBeforeItsStartStillHidesOnATap()
    {
        PromptingHand1 hand = Inactive<PromptingHand1>("提示手");
        Set(hand, "_waittime", 3f);
        GameObject finger = Hidden("手", hand.transform);
        hand.gameObject.SetActive(true);
        // OnTipsPlay is called right after activation, before the hand has run a frame. It must
        // still show the finger, and one touch must hide it.
        PromptingHand1.Instance.OnTipsPlay();
        Assert.True(finger.activeSelf);
        Touch(Empty);
        Assert.False(finger.activeSelf);
    }

    [Fact]
    public void MovingWallRisesOnThePlayerUntilItMeetsAFixedOne()
    {
        GameObject wall = Make("墙", null, typeof(BoxCollider2D), typeof(HighRisersWall2));
        GameObject player = Make("Player", null, typeof(BoxCollider2D));
        player.tag = "Player";
        GameObject fixedWall = Make("Wall2", null, typeof(BoxCollider2D));
        fixedWall.tag = "Wall2";
        fixedWall.GetComponent<BoxCollider2D>().isTrigger = true;
        Host.Frame();
        Host.Contact(wall, player, ContactPhase.Enter);
        Run(0.6f);
        float risen = wall.transform.localPosition.y;
        Assert.Contains(risen, new[] { 1.5f, 3f });
        Host.Contact(wall, fixedWall, ContactPhase.Enter);
        Host.Frame();
        Host.Contact(wall, player, ContactPhase.Enter);
        Run(0.6f);
        Assert.Null(wall.GetComponent<HighRisersWall2>());
        Assert.Equal(risen, wall.transform.localPosition.y);
    }
}
