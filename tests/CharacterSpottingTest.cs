/*
 * Builds the 汉字找茬 spot-the-wrong-character scene by hand and plays it through levels, errors,
 * time-outs, lives, practice mode and pause. Build wires grids, timer, countdown, lives, panels,
 * pause and hint objects into the scene's components before enabling each of them. Start seeds the
 * saved level in PlayerPrefs and loads the scene with Build as its setup. Deal then waits out the
 * opening so the tests can read the dealt cells through Cells and tap them. Voice, Left and Log
 * let the assertions see the spoken clip, the remaining time and the logged events.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterSpottingTest : GameTest
{
    Transform[] _grids;
    Transform _chance, _pause;
    GameObject _tips, _next, _again, _hintMask, _board, _pausePanel;
    Button _nextBtn, _againBtn, _cont, _ret;
    Text _level, _count;
    Text[] _digits;
    Sprite _circle;

    static GameObject UI(string name, Transform parent, params Type[] types)
    {
        // RectTransform is put first so every UI object gets one in place of a plain Transform.
        // SetParent with false keeps the local layout values rather than the world position.
        GameObject go = new GameObject(name, types.Prepend(typeof(RectTransform)).ToArray());
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    static Image Img(string name, Transform parent) => UI(name, parent, typeof(Image)).GetComponent<Image>();
    /// <summary>
    /// Sprites are loaded by index from Candy/CandyN under Resources and serve as the scene's
    /// images.
    /// </summary>
    static Sprite Pic(int i) => Resources.Load<Sprite>("Candy/Candy" + i);

    // The 汉字找茬 scene as its file holds it.
    void Build()
    {
        MainCamera();
        Inactive<VoiceManager>("Voice").gameObject.SetActive(true);
        Make("字体正确彩带", null, typeof(ParticleSystem));
        Make("字体错误彩带", null, typeof(SpriteRenderer), typeof(ParticleSystem));
        _circle = Pic(5);
        Transform canvas = UI("Canvas", null).transform;
        _board = UI("Board", canvas);
        // There are four grids, one per board size, and only the first starts active. The theory
        // maps saved levels 3 and 4 to grid 0 with 15 cells, 6 and 9 to grid 1 with 18 cells, and
        // 12 to grid 2 with 20 cells.
        _grids = Enumerable.Range(0, 4).Select(i => UI("Grid" + i, _board.transform).transform).ToArray();
        for (int i = 1; i < 4; i++)
            _grids[i].gameObject.SetActive(false);

        MddificationsNorPro timer = Inactive<MddificationsNorPro>("Timer", canvas);
        Image bar = Img("Bar", canvas);
        bar.sprite = Pic(0);
        // Four digit texts show the timer. The first test expects each to hold a single digit 0-9,
        // and the third to equal the whole seconds left.
        _digits = Enumerable.Range(0, 4).Select(i => UI("Digit" + i, canvas, typeof(Text)).GetComponent<Text>()).ToArray();
        Set(timer, "_img", bar);
        Set(timer, "_timeUI", _digits);
        timer.gameObject.SetActive(true);

        _tips = UI("Tips", canvas, typeof(Image), typeof(Button));
        // Board, Title and Font become the first three children of the tips panel, so GetChild(2)
        // in the tests is the Font image.
        foreach (string n in new[] { "Board", "Title", "Font" })
            Img(n, _tips.transform);
        _count = UI("Count", _tips.transform, typeof(Text)).GetComponent<Text>();

        Transform countdown = UI("Countdown", canvas).transform;
        Img("Shade", countdown).gameObject.SetActive(false);
        ModificationsReciprocal rec = Inactive<ModificationsReciprocal>("321", countdown);
        rec.gameObject.AddComponent<Image>();
        // The countdown gets four sprites. The first test expects three 咚 logs and then go once
        // the tips panel closes.
        Set(rec, "_recs", Enumerable.Range(0, 4).Select(Pic).ToArray());
        rec.gameObject.SetActive(true);

        _chance = UI("Lives", canvas).transform;
        // Three life images. A wrong pick fades the last one first, leaving alphas of 1, 1 and 0.
        for (int i = 0; i < 3; i++)
            Img("Life" + i, _chance);
        GameObject teacher = UI("Teacher", canvas);
        Armature(UI("Bone", teacher.transform), ("3", 4f), ("Static", 1f));
        _next = UI("NextPanel", canvas);
        GameObject nextDB = UI("NextDB", _next.transform);
        _nextBtn = MakeButton("Next", UI("NextUI", _next.transform).transform);
        _next.SetActive(false);
        _again = UI("AgainPanel", canvas);
        _againBtn = MakeButton("Again", UI("AgainBox", _again.transform).transform);
        _again.SetActive(false);

        ModificationsPause pause = Inactive<ModificationsPause>("Pause", canvas);
        _pause = pause.transform;
        MakeButton("暂停按钮", _pause);
        Image shade = Img("PauseShade", canvas);
        shade.gameObject.SetActive(false);
        Image panel = Img("PausePanel", canvas);
        _pausePanel = panel.gameObject;
        // The pause panel starts off screen at x -2000. Pausing is expected to bring it to x 0 and
        // lift the pause bar to y 370; Continue puts both back.
        panel.transform.localPosition = new Vector3(-2000, 0, 0);
        _cont = MakeButton("Continue", panel.transform);
        _ret = MakeButton("Return", panel.transform);
        Set(pause, "_images", new[] { shade, panel });
        Set(pause, "_continuebtn", _cont);
        Set(pause, "_returnbtn", _ret);
        Set(pause, "_modi", _board);
        pause.gameObject.SetActive(true);

        GameObject hint = UI("Hint", canvas);
        _hintMask = UI("HintMask", canvas);
        _hintMask.SetActive(false);
        ModificationsHand hand = Inactive<ModificationsHand>("Hand", hint.transform);
        hand.gameObject.AddComponent<SpriteRenderer>();
        Set(hand, "_maskBJ", _hintMask);
        hand.gameObject.SetActive(true);
        // The hint root starts hidden. On level 1 it marks the one wrong cell with a child named
        // Hint, and the mask stays on until that cell is found.
        hint.SetActive(false);

        // In the cell prefab, Font is child 0 and Ring is child 1, and Ring is also the cell's red
        // circle. A wrong pick disables Font's image, a find fills Ring to 1, and a time-up adds a
        // third child with the _circle sprite to each missed cell.
        GameObject item = Host.Prefab("字", typeof(RectTransform), typeof(Image), typeof(Button), typeof(ModificationsCharacters));
        Host.Prefab("Font", typeof(RectTransform), typeof(Image)).transform.SetParent(item.transform, false);
        GameObject ring = Host.Prefab("Ring", typeof(RectTransform), typeof(Image));
        ring.transform.SetParent(item.transform, false);
        Set(item.GetComponent<ModificationsCharacters>(), "_redCircle", ring.GetComponent<Image>());

        ModificationsManager mgr = Inactive<ModificationsManager>("Manager");
        UI("WinStars", mgr.transform).SetActive(false);
        Set(mgr, "_tips", hint);
        Set(mgr, "_reciprocal", rec.gameObject);
        Set(mgr, "_fontParent", _grids);
        Set(mgr, "_fontItem", item);
        Set(mgr, "_redCircle", _circle);
        mgr.TianZi = Pic(4);
        mgr.gameObject.SetActive(true);

        ModificationsUI ui = canvas.gameObject.AddComponent<ModificationsUI>();
        _level = UI("Level", canvas, typeof(Text)).GetComponent<Text>();
        ui.IsMiniGame = true;
        Set(ui, "_againBtn", _againBtn);
        Set(ui, "_exitBtns", new[] { MakeButton("Exit", canvas) });
        Set(ui, "_againUI", _again);
        Set(ui, "_nextBtn", _nextBtn);
        Set(ui, "_nextDB", nextDB.GetComponent<RectTransform>());
        Set(ui, "_levelUI", _level);
        Set(ui, "_player", teacher.GetComponent<RectTransform>());
        Set(ui, "_tips", _tips);
        Set(ui, "_mask", UI("Mask", canvas));
        Set(ui, "_pause", pause);
        Set(ui, "_chance", _chance.gameObject);
    }

    void Start(int level = 0, int errors = 0)
    {
        // Level 0 leaves PlayerPrefs as they are, so the scene starts from whatever progress is
        // saved. The first test expects level 1 with one wrong character.
        if (level > 0)
        {
            PlayerPrefs.SetInt("ModiLevelIndex", level);
            PlayerPrefs.SetInt("ModiErrorFont", errors);
        }
        OnScene("汉字找茬", Build);
        Load("汉字找茬");
        Host.Frame();
    }

    // Closes the tips panel, waits out the 3-2-1 and the dealing of the grid.
    void Deal()
    {
        Run(0.6f);
        Host.Tap(_tips);
        Run(5f);
    }

    ModificationsCharacters[] Cells(int grid = 0) =>
        Enumerable.Range(0, _grids[grid].childCount).Select(i => _grids[grid].GetChild(i).GetComponent<ModificationsCharacters>()).ToArray();

    /// <summary>
    /// Null while the voice source has no clip.
    /// </summary>
    static string Voice => VoiceManager.Instance.GetComponent<AudioSource>().clip?.name;
    /// <summary>
    /// Seconds left on the timer, read from a private field. The tests expect it to stay fixed
    /// while paused and to fall after Continue.
    /// </summary>
    static float Left => (float)Get(MddificationsNorPro.Instance, "_curProgress");

    [Fact]
    public void FindingTheWrongCharactersWinsLevelsAndSavesProgress()
    {
        Start();
        Assert.Equal(("1", "1"), (_level.text, _count.text));
        // The Font image's sprite name, with 汉字 swapped for 字体, must read 字体1 on level 1.
        Assert.Equal("字体1", _tips.transform.GetChild(2).GetComponent<Image>().sprite.name.Replace("汉字", "字体"));
        Deal();
        Assert.Equal(3, Log.Count(l => l == "咚"));
        Assert.Contains("go", Log);
        ModificationsCharacters[] cells = Cells();
        Assert.Equal(15, cells.Length);
        ModificationsCharacters bad = cells.Single(c => c.IsBadGem);
        Assert.Equal("Hint", bad.transform.GetChild(2).name);
        Assert.True(_hintMask.activeSelf);
        // On level 1 a miss is free: tapping a correct character first leaves all three lives
        // intact.
        Host.Tap(cells.First(c => !c.IsBadGem).gameObject);
        Host.Tap(bad.gameObject);
        Run(0.6f);
        Assert.Contains("点击文字", Log);
        Assert.Equal(1f, bad.transform.GetChild(1).GetComponent<Image>().fillAmount);
        Assert.False(_hintMask.activeSelf);
        Assert.True(_next.activeSelf);
        Assert.Equal(1f, _chance.GetChild(2).GetComponent<Image>().color.a);

        Host.Tap(_nextBtn.gameObject);
        Run(0.6f);
        Assert.False(_next.activeSelf);
        // Winning level 1 saves level 2 with two wrong characters to find, and the UI shows both
        // numbers.
        Assert.Equal(("2", "2", 2, 2), (_level.text, _count.text, PlayerPrefs.GetInt("ModiLevelIndex"), PlayerPrefs.GetInt("ModiErrorFont")));
        Deal();
        Run(0.5f);
        Assert.All(_digits, d => Assert.Matches("^[0-9]$", d.text));
        Assert.Equal(((int)Left).ToString(), _digits[2].text);
        cells = Cells();
        Assert.Equal(15, cells.Length);
        ModificationsCharacters wrong = cells.First(c => !c.IsBadGem);
        Host.Tap(wrong.gameObject);
        Run(0.6f);
        // From level 2 on, a wrong pick plays 不对哦, hides that cell's character and costs a life.
        Assert.Equal("不对哦", Voice);
        Assert.False(wrong.transform.GetChild(0).GetComponent<Image>().enabled);
        Assert.Equal(new[] { 1f, 1f, 0f }, Enumerable.Range(0, 3).Select(i => _chance.GetChild(i).GetComponent<Image>().color.a));
        Assert.False(_next.activeSelf);
        foreach (ModificationsCharacters c in cells.Where(c => c.IsBadGem).ToArray())
            Host.Tap(c.gameObject);
        Run(0.6f);
        Assert.True(_next.activeSelf);
        Host.Tap(_nextBtn.gameObject);
        Run(0.6f);
        Assert.Equal(("3", "3", 3, 3), (_level.text, _count.text, PlayerPrefs.GetInt("ModiLevelIndex"), PlayerPrefs.GetInt("ModiErrorFont")));
        // Three levels in, no failure has been logged.
        Assert.DoesNotContain("失败", Log);
    }

    [Theory]
    [InlineData(3, 3, 0, 15, 7)]
    [InlineData(4, 4, 0, 15, 9)]
    [InlineData(6, 2, 1, 18, 7)]
    [InlineData(9, 5, 1, 18, 11)]
    [InlineData(12, 3, 2, 20, 7)]
    public void SavedLevelSetsGridErrorCountAndTimeLimit(int level, int errors, int grid, int size, int seconds)
    {
        Start(level, errors);
        Assert.Equal((level.ToString(), errors.ToString()), (_level.text, _count.text));
        Deal();
        Assert.True(_grids[grid].gameObject.activeInHierarchy);
        // Only the chosen grid is filled; the other three grids stay empty.
        Assert.Equal(Enumerable.Range(0, 4).Select(i => i == grid ? size : 0), _grids.Select(g => g.childCount));
        Assert.Equal(errors, Cells(grid).Count(c => c.IsBadGem));
        // One second before the limit the level still runs, and at the limit it fails. For level 3
        // that means no failure at 6 s and a failure at 7 s.
        Run(seconds - 1);
        Assert.DoesNotContain("失败", Log);
        Run(1f);
        Assert.Contains("失败", Log);
    }

    [Fact]
    public void TimeUpCirclesTheMissedOnesAndAgainReplaysTheLevel()
    {
        Start(3, 3);
        Deal();
        ModificationsCharacters[] bad = Cells().Where(c => c.IsBadGem).ToArray();
        Host.Tap(bad[0].gameObject);
        // Finding one of the three and letting the 7 s run out fails the level with 时间到！, but the
        // again panel waits.
        Run(7f);
        Assert.Contains("失败", Log);
        Assert.Equal("时间到！", Voice);
        Assert.False(_again.activeSelf);
        // The again panel appears only after a further 2.5 s.
        Run(2.5f);
        Assert.True(_again.activeSelf);
        // The found cell keeps its two children. Each missed cell gets a circle child and a
        // disabled button.
        Assert.Equal(2, bad[0].transform.childCount);
        Assert.All(bad.Skip(1), c =>
        {
            Assert.Equal(_circle, c.transform.GetChild(2).GetComponent<Image>().sprite);
            Assert.False(c.GetComponent<Button>().interactable);
        });
        Host.Tap(_againBtn.gameObject);
        Host.Frame();
        // Again reloads the same scene at the same level and error count.
        Assert.Equal(("汉字找茬", "3", "3"), (Scene, _level.text, _count.text));
        Assert.False(_again.activeSelf);
    }

    [Fact]
    public void TheThirdWrongPickUsesUpTheLivesAndFailsTheLevel()
    {
        Start(3, 3);
        Deal();
        ModificationsCharacters[] wrong = Cells().Where(c => !c.IsBadGem).Take(3).ToArray();
        Host.Tap(wrong[0].gameObject);
        Host.Tap(wrong[1].gameObject);
        Assert.DoesNotContain("失败", Log);
        Host.Tap(wrong[2].gameObject);
        // The third wrong pick fails the level at once, without waiting for the timer.
        Assert.Contains("失败", Log);
    }

    [Fact]
    public void FinishingPracticeKeepsTheMainGamesSavedProgress()
    {
        PlayerPrefs.SetInt("ModiLevelIndex", 8);
        PlayerPrefs.SetInt("ModiErrorFont", 4);
        OnScene("汉字找茬", () =>
        {
            Build();
            // IsLevel is set inside the scene setup, before the first frame, so this run plays as
            // practice.
            ModificationsManager.Instance.IsLevel = true;
        });
        Load("汉字找茬");
        Host.Frame();
        for (int level = 1; level <= 3; level++)
        {
            Deal();
            foreach (ModificationsCharacters c in Cells().Where(c => c.IsBadGem).ToArray())
                Host.Tap(c.gameObject);
            Run(0.6f);
            Host.Tap(_nextBtn.gameObject);
            Run(0.6f);
        }
        Run(4f);
        // Practice finishes three levels yet leaves the saved main-game progress at level 8 with 4
        // errors.
        Assert.Equal((8, 4), (PlayerPrefs.GetInt("ModiLevelIndex"), PlayerPrefs.GetInt("ModiErrorFont")));
    }

    [Fact]
    public void PauseFreezesTimerAndPanelUntilContinueAndReturnLoadsTitle()
    {
        Start(2, 2);
        Deal();
        GameObject pauseBtn = _pause.Find("暂停按钮").gameObject;
        Host.Tap(pauseBtn);
        Run(0.5f);
        // Pausing stops game time and hides the board. 3 s later the timer, the bar and the panel
        // are all unchanged.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(_board.activeSelf);
        float left = Left;
        Vector3 bar = _pause.localPosition, panel = _pausePanel.transform.localPosition;
        Assert.Equal((370f, 0f), (bar.y, panel.x));
        Run(3f);
        Assert.Equal((left, bar, panel), (Left, _pause.localPosition, _pausePanel.transform.localPosition));
        Host.Tap(_cont.gameObject);
        Run(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(_board.activeSelf);
        Assert.Equal((0f, -2000f), (_pause.localPosition.y, _pausePanel.transform.localPosition.x));
        // Continue restores the time scale, and the timer counts down again from where it stopped.
        Assert.True(Left < left);
        Host.Tap(pauseBtn);
        Run(0.5f);
        Host.Tap(_ret.gameObject);
        Run(0.5f);
        Assert.Equal("游戏入口", Scene);
        // Return leaves for the title scene and restores the normal time scale.
        Assert.Equal(1f, Time.timeScale);
    }
}
