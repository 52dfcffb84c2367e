using System.IO;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PenguinTest : GameTest
{
    static readonly string[] Shapes = { "三角形", "圆形", "木桶", "装鱼桶", "长方形" };
    PFUI _ui;
    PFMgr _mgr;
    GameObject _penguin, _helpUI, _helpBtn, _offer, _next, _again;

    static GameObject Child(GameObject c, GameObject parent)
    {
        c.transform.SetParent(parent.transform, false);
        return c;
    }

    static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    // The 保护企鹅 scene as the scene file holds it; level i drops the shapes types[i].
    void Build(bool watchVideo, params string[][] types)
    {
        MainCamera();
        Inactive<VoiceManager>("Voice").gameObject.SetActive(true);
        Make("PFJsonConfig", null, typeof(PFJsonConfig));
        Make("遮罩", null, typeof(SpriteRenderer));
        GameObject[] pres = Shapes.Select(s =>
        {
            GameObject p = Host.Prefab(s, typeof(PFShapeCtrl), typeof(PFPlayAudio), typeof(BoxCollider2D), typeof(Rigidbody2D));
            p.tag = "PFShape";
            p.transform.position = new Vector3(0, 8);
            p.GetComponent<BoxCollider2D>().isTrigger = true;
            p.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            p.GetComponent<PFPlayAudio>().AudioName = s;
            Child(Host.Prefab("Point1"), p).transform.localPosition = new Vector3(-0.5f, -0.6f);
            Child(Host.Prefab("Point2"), p).transform.localPosition = new Vector3(0.5f, -0.6f);
            Off(Child(Host.Prefab("禁止"), Child(Host.Prefab("图片", typeof(SpriteRenderer)), p)));
            return p;
        }).ToArray();

        PFOnClickCtrl click = Inactive<PFOnClickCtrl>("PFOnClickCtrl");
        click.gameObject.AddComponent<BoxCollider2D>();
        click.transform.position = new Vector3(0, -3);
        GameObject lines = Off(Make("虚线"));
        Set(click, "_dottedLines", new[] { Make("虚线1", lines.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>(), Make("虚线2", lines.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>() });
        Set(click, "_shapePres", pres);
        click.gameObject.SetActive(true);

        GameObject[] levels = types.Select((t, i) =>
        {
            PFLevelCtrl l = Inactive<PFLevelCtrl>("关卡" + (i + 1));
            Set(l, "_shapeTpye", t);
            Set(l, "_acidRainTime", 1f);
            return l.gameObject;
        }).ToArray();

        PFPenguinCtrl pen = Inactive<PFPenguinCtrl>("企鹅");
        _penguin = pen.gameObject;
        _penguin.AddComponent<BoxCollider2D>();
        _penguin.transform.position = new Vector3(3, -3);
        Armature(Make("骨骼", _penguin.transform), ("Scared", 1), ("Happy", 1), ("Halo", 1), ("Die", 1));
        Set(pen, "_teXiao", Host.Prefab("特效", typeof(ParticleSystem)));
        _penguin.SetActive(true);

        PFDarkCloudsCtrl cloud = Inactive<PFDarkCloudsCtrl>("乌云");
        Make("雨", cloud.transform, typeof(ParticleSystem));
        Set(cloud, "_acidRain", Host.Prefab("阳光粒子", typeof(BoxCollider2D), typeof(Rigidbody2D)));
        cloud.transform.position = new Vector3(-15, 5);
        cloud.gameObject.SetActive(true);

        _ui = Inactive<PFUI>("Canvas");
        Transform c = _ui.transform;
        _next = Off(Make("胜利", c));
        _again = Off(Make("失败", c));
        _ui._againBtns = new[] { MakeButton("再来", _again.transform) };
        _ui._nextBtn = MakeButton("下一关", _next.transform);
        _ui._exitBtns = new[] { MakeButton("返回", _next.transform) };
        _ui.SunlightBtn = MakeButton("阳光", c);
        _ui._watchVideoContinue = watchVideo;
        Set(_ui, "_menuBtn", MakeButton("菜单", c));
        Button list = MakeButton("关卡列表", c);
        list.gameObject.SetActive(false);
        for (int i = 1; i <= 3; i++)
        {
            Button b = MakeButton("关卡按钮" + i, list.transform);
            b.interactable = false;
            b.gameObject.AddComponent<PFLevelBtn>().LevelIndex = i;
            Armature(Make("骨骼", b.transform), Enumerable.Range(1, 3).SelectMany(s => new[] { ("Unlock" + s, 0.5f), ("Static" + s, 0.5f) }).ToArray());
        }
        Set(_ui, "_levelBtns", list.transform);
        Set(_ui, "_levelUI", new[] { Make("关卡数", c, typeof(Text)).GetComponent<Text>() });
        Set(_ui, "_levelTipsUI", new[] { Make("关卡图", c, typeof(Image)).transform, Make("关卡字", c).transform });
        _helpBtn = Off(MakeButton("求助", c).gameObject);
        Set(_ui, "_seekHelpBtn", _helpBtn.GetComponent<RectTransform>());
        _helpUI = Make("求助面板", c);
        MakeButton("求助图", _helpUI.transform);
        Set(_ui, "_seekHelpUI", _helpUI);
        Set(_ui, "_seekHelpPres", types.Select((t, i) => Resources.Load<Sprite>("Candy/Candy" + i % 8)).ToArray());
        GameObject tips = new GameObject("形状提示", typeof(RectTransform));
        tips.transform.SetParent(c, false);
        GameObject shown = Make("新形状", c);
        foreach (string s in Shapes)
        {
            Off(Make("数", Make(s, tips.transform, typeof(Image)).transform, typeof(Text))).GetComponent<Text>().text = "0";
            Off(Make(s, shown.transform));
        }
        MakeButton("关闭", shown.transform);
        Set(_ui, "_tipsUI", tips.transform);
        Set(_ui, "_nextShapeUI", shown.transform);
        PFTipsUI tutorial = Inactive<PFTipsUI>("教程", c);
        for (int i = 0; i < 7; i++)
            Off(Make("页" + i, tutorial.transform));
        Set(tutorial, "_tips", Make("手", tutorial.transform.GetChild(1)).transform);
        Set(tutorial, "_playerTips", Off(Make("提示企鹅")));
        Set(_ui, "_PFtipsUI", tutorial.gameObject);
        Set(_ui, "_timeUI", Make("时间", c, typeof(Text)).GetComponent<Text>());
        WatchVideoContinue wv = Inactive<WatchVideoContinue>("看视频", c);
        _offer = Off(Make("看视频面板", wv.transform));
        Set(wv, "_continueUI", _offer);
        Set(wv, "_watchBtn", MakeButton("看视频按钮", _offer.transform));
        Set(wv, "_exitBtn", MakeButton("放弃", _offer.transform));
        Set(wv, "_continueMsg", "MVContinuePFPenguin");
        wv.gameObject.SetActive(true);
        _ui.gameObject.SetActive(true);

        _mgr = Inactive<PFMgr>("PFMgr");
        Make("烟花", _mgr.transform, typeof(ParticleSystem));
        Set(_mgr, "_onClickScr", click);
        Set(_mgr, "_levels", levels);
        Set(_mgr, "_ui", _ui);
        Set(_mgr, "_nextUI", _next);
        Set(_mgr, "_againUI", _again);
        Set(_mgr, "_handTips", Off(Make("小手")));
        _mgr.gameObject.SetActive(true);
    }

    GameObject UI(string path) => _ui.transform.Find(path).gameObject;

    int Stars(int level) => JsonUtility.FromJson<PFJson>(File.ReadAllText(Application.persistentDataPath + "/PFJsonConfig.Json")).PFDatas[level].Star;

    static GameObject Shape(string name) => GameObject.Find(name + "(Clone)");

    static string Anim(GameObject go) => go.GetComponentInChildren<UnityArmatureComponent>().animation.lastAnimationName;

    // Waits out the intro and the shape's arrival, lets the timer run, calls the sun now and lets the cloud cross.
    void Win(float seconds)
    {
        Run(4 + seconds);
        Host.Tap(_ui.SunlightBtn.gameObject);
        Run(13.5f);
        Assert.True(_next.activeSelf);
    }

    [Fact]
    public void Level1PlayedThroughSavesStarsAndUnlocksLevel2()
    {
        OnScene("保护企鹅", () => Build(false, new[] { "三角形", "长方形" }, new[] { "木桶" }));
        Load("保护企鹅");
        Run(2.5f);
        Assert.Null(Shape("三角形"));
        Assert.Equal("1", GameObject.Find("关卡数").GetComponent<Text>().text);
        Run(1.5f);
        GameObject first = Shape("三角形");
        Assert.Equal(new Vector3(0, 2), first.transform.position);
        Assert.Equal("1", UI("形状提示/三角形/数").GetComponent<Text>().text);
        Assert.True(UI("新形状/三角形").activeSelf);
        Assert.True(UI("教程/页1").activeSelf);
        Assert.Equal("拖动手指移动箱子", VoiceManager.Instance.GetComponent<AudioSource>().clip.name);

        // A drag follows the finger, held inside x -9..9 and y 2..5.
        Host.Press(ScreenOf(new Vector3(-1, 1.5f)));
        Host.Frame();
        Host.Move(new Vector2(1900, 1070));
        Host.Frame();
        Assert.Equal(new Vector3(9, 5), first.transform.position);
        Host.Move(new Vector2(960, 100));
        Host.Frame();
        Assert.Equal(new Vector3(1, 2), first.transform.position);
        Host.Release();
        Host.Frame();
        Assert.True(UI("教程/页2").activeSelf);

        Tap(new Vector3(0, -3));
        Assert.Equal(RigidbodyType2D.Dynamic, first.GetComponent<Rigidbody2D>().bodyType);
        Assert.False(first.GetComponent<Collider2D>().isTrigger);
        Assert.Equal("0", UI("形状提示/三角形/数").GetComponent<Text>().text);
        Run(1.1f);
        GameObject second = Shape("长方形");
        Assert.Equal(new Vector3(0, 2), second.transform.position);

        // Over the penguin a double tap does not drop it.
        Host.Contact(second, _penguin, ContactPhase.Enter);
        Assert.Equal(0.5f, second.transform.Find("图片").GetComponent<SpriteRenderer>().color.a);
        Tap(new Vector3(0, 2.3f), 2);
        Assert.False(GameObject.Find("教程"));
        Assert.Equal(RigidbodyType2D.Kinematic, second.GetComponent<Rigidbody2D>().bodyType);
        Host.Contact(second, _penguin, ContactPhase.Exit);
        Run(0.5f);
        Tap(new Vector3(0, 2.3f), 2);
        Assert.Equal(RigidbodyType2D.Dynamic, second.GetComponent<Rigidbody2D>().bodyType);
        Assert.Contains("准备下雨", Log);

        Run(5.3f);
        Assert.Equal("Scared", Anim(_penguin));
        Assert.NotNull(GameObject.Find("阳光粒子(Clone)"));
        Assert.Equal(0, PlayerPrefs.GetInt("PFLevelIndex"));
        Run(9);
        Assert.True(_next.activeSelf);
        Assert.Contains("胜利", Log);
        Assert.Equal("Happy", Anim(_penguin));
        Assert.Equal(3, Stars(0));
        Assert.Equal(1, PlayerPrefs.GetInt("PFLevelIndex"));

        Host.Tap(_ui._nextBtn.gameObject);
        Run(0.1f);
        Assert.Equal(2, PlayerPrefs.GetInt("PFLevelBtn1"));
        Assert.True(GameObject.Find("关卡2"));
        Assert.False(GameObject.Find("关卡1"));
        Assert.Equal("2", GameObject.Find("关卡数").GetComponent<Text>().text);

        // The level list: stars on the won level, the new one unlocked, the third locked.
        Host.Tap(GameObject.Find("菜单"));
        Host.Frame();
        GameObject[] btns = Enumerable.Range(1, 3).Select(i => GameObject.Find("关卡按钮" + i)).ToArray();
        Assert.Equal(new[] { "Unlock3", "Unlock1", null }, btns.Select(Anim));
        Assert.Equal(3, btns[2].GetComponentInChildren<UnityArmatureComponent>().armature.GetSlot("0").displayIndex);
        Assert.False(btns[2].GetComponent<Button>().interactable);
        Host.Tap(btns[2]);
        Run(0.1f);
        Assert.True(GameObject.Find("关卡2"));
        Host.Tap(GameObject.Find("关卡按钮1"));
        Run(0.1f);
        Assert.True(GameObject.Find("关卡1"));
        Assert.Equal(0, PlayerPrefs.GetInt("PFLevelIndex"));
    }

    [Fact]
    public void StarsFollowTheTimeTheBestIsKeptAndLevel15WrapsToLevel1()
    {
        string[][] types = Enumerable.Range(0, 15).Select(i => new[] { Shapes[i % 5] }).ToArray();
        OnScene("保护企鹅", () => Build(false, types));
        PlayerPrefs.SetInt("PFLevelIndex", 14);
        Load("保护企鹅");
        Win(5);
        Assert.Equal(3, Stars(14));
        Assert.Equal(0, PlayerPrefs.GetInt("PFLevelIndex"));
        Host.Tap(_ui._nextBtn.gameObject);
        Run(0.1f);
        Assert.True(GameObject.Find("关卡1"));
        Win(25);
        Assert.Equal("25", GameObject.Find("时间").GetComponent<Text>().text);
        Assert.Equal(2, Stars(0));
        Host.Tap(_ui._nextBtn.gameObject);
        Win(55);
        Assert.Equal(1, Stars(1));
        PlayerPrefs.SetInt("PFLevelIndex", 14);
        Load("保护企鹅");
        Win(25);
        Assert.Equal(3, Stars(14));
    }

    [Fact]
    public void AHitOrAFallFailsAndTwoFailsBringTheHelpWhoseVideoOfferContinues()
    {
        OnScene("保护企鹅", () => Build(true, new[] { "圆形" }));
        Load("保护企鹅");
        Run(4);
        Host.Tap(_helpUI.transform.GetChild(0).gameObject);
        Assert.False(_helpUI.activeSelf);
        Host.Tap(_ui.SunlightBtn.gameObject);
        Run(4.2f);
        GameObject rain = GameObject.Find("阳光粒子(Clone)");
        Host.Contact(_penguin, rain, ContactPhase.Enter);
        Assert.Equal("Halo", Anim(_penguin));
        Run(1.1f);
        Assert.False(rain);
        Assert.Equal("Die", Anim(_penguin));
        Assert.True(_again.activeSelf);
        Assert.Contains("游戏结束", Log);
        Run(10);
        Assert.False(_next.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("PFLevelIndex"));
        Assert.Equal(1, PFMgr.FailCount);

        Host.Tap(_ui._againBtns[0].gameObject);
        Run(4);
        Assert.False(_helpBtn.activeSelf);
        _penguin.transform.position = new Vector3(0, -21);
        Run(1.1f);
        Assert.Equal(0.75f, GameObject.Find("遮罩").GetComponent<SpriteRenderer>().color.a, 3);
        Assert.True(_again.activeSelf);
        Host.Tap(_ui._againBtns[0].gameObject);
        Run(4);
        Assert.True(_helpBtn.activeSelf);

        Host.Tap(_helpUI.transform.GetChild(0).gameObject);
        Host.Tap(_helpBtn);
        Assert.True(_offer.activeSelf);
        Assert.False(_helpUI.activeSelf);
        Host.Tap(_offer.transform.GetChild(0).gameObject);
        Assert.False(_offer.activeSelf);
        Assert.True(PFUI.IsHelp);
        Assert.True(_helpUI.activeSelf);
    }

    [Fact]
    public void Level10TeachesTheBombThatPushesBodiesAway()
    {
        OnScene("保护企鹅", () =>
        {
            Build(false, Enumerable.Range(0, 10).Select(i => new[] { "木桶" }).ToArray());
            Transform level = ((GameObject[])Get(_mgr, "_levels"))[9].transform;
            GameObject bomb = Make("炸弹", level, typeof(BoxCollider2D), typeof(PFBombCtrl));
            bomb.transform.position = new Vector3(2, 2);
            Armature(Make("骨骼", bomb.transform), ("Bomb", 0.5f));
            Make("火", bomb.transform, typeof(ParticleSystem));
            GameObject plank = Make("木板", level, typeof(BoxCollider2D), typeof(Rigidbody2D));
            plank.tag = "PFShape";
            plank.transform.position = new Vector3(2, 0);
        });
        PlayerPrefs.SetInt("PFLevelIndex", 9);
        Load("保护企鹅");
        Run(4);
        Assert.True(UI("教程/页5").activeSelf);
        Assert.Equal("炸弹可以炸开旁边所有的物品", VoiceManager.Instance.GetComponent<AudioSource>().clip.name);
        Tap(new Vector3(0, -3));
        Assert.False(UI("教程").activeSelf);

        GameObject bomb = GameObject.Find("炸弹"), plank = GameObject.Find("木板");
        Rigidbody2D shape = Shape("木桶").GetComponent<Rigidbody2D>();
        Host.Contact(plank, bomb, ContactPhase.Enter);
        Assert.Equal("Bomb", Anim(bomb));
        Run(0.4f);
        Assert.Equal(Vector2.zero, shape.velocity);
        Run(0.2f);
        Assert.Contains("炸弹", Log);
        // 2000 / 2 units away, for one 0.02 s step
        Assert.Equal(-20, shape.velocity.x, 3);
        Assert.Equal(0, shape.velocity.y, 3);
        Assert.Equal(-20, plank.GetComponent<Rigidbody2D>().velocity.y, 3);
        Run(1);
        Assert.False(bomb);
    }
}
