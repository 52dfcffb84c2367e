/*
 * Runs the glyph-hunt levels: it picks the level and board size, lays out cells with a few wrong
 * glyphs among them, counts the ones found, and handles winning, timing out and clearing. Tips
 * advances the level, sets its timer and saves progress. Reciprocal destroys the cells and starts
 * a three-second countdown, and NextLevel builds the board through CreateGem. _numList holds the
 * 1-based positions of the wrong glyphs and _fontList holds the cells in build order, so position
 * p refers to _fontList[p - 1].
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class ModificationsManager : MonoBehaviour
{
    public static ModificationsManager Instance;
    public bool IsLevel;
    [SerializeField]
    private GameObject _tips;
    [SerializeField]
    private GameObject _reciprocal;
    [SerializeField]
    private Transform[] _fontParent;
    [SerializeField]
    private GameObject _fontItem;
    private GameObject _curItem;
    private List<GameObject> _fontList = new List<GameObject>();
    private ModificationsUI _ui;
    private int _levelIndex;           //关卡种类
    private int _maxLevel;             //关卡上限
    private bool _tipsBool = true;     //在第一关提示
    private int _time;                 //倒计时时间
    private List<int> _numList = new List<int>();
    private int _ranA;                 //写错字随机数
    private int _ranB;                 //写对字随机数
    [SerializeField]
    private string[] _fonts = new string[2];    //0位正确饺子
    [SerializeField]
    private Sprite _redCircle;
    private int _errorFont = 0;        //错别字，随着关卡难度增加提升
    private int _fontCount = 15;       //设置棋盘大小
    int _x = 1;                        //震动反方向
    private bool _istime;                //判断倒计时是否启动
    private bool _isFail = true;       //判断时间是否来过失败
    private int _errorFontCount = 3;   //需要找出的错别字数量
    public Sprite TianZi;
    private int _index;
    private bool _isBad = false;       //判断是否为错别字
    private int _badCount;             //需要找出的错别字数量
    private Coroutine _failFont;       //闪烁失败文字
    private Coroutine _createGem;      //生成文字
    void Awake()
    {
        Instance = this;
    }
    void OnDestroy()
    {
        Destroy(Instance);
    }
    void Start()
    {
        Singleton<AudioManager>.Instance.PlayBGM("找字BGM");
        _ui = GameObject.Find("Canvas").GetComponent<ModificationsUI>();
        _fonts[0] = "汉字找茬/字体";
        _fonts[1] = "汉字找茬/汉字";
        var data = Resources.LoadAll<Sprite>("汉字找茬");
        // The level count is half the sprites found, matching the two sprites per level (one per
        // path in _fonts) that Tips and CreateGem load.
        _maxLevel = data.Length / 2;
        Debug.Log("总关卡：" + data.Length / 2);
        if (IsLevel)
        {
            _levelIndex = 0;
            _errorFont = 0;
            _maxLevel = 3;
        }
        else
        {
            // Saved values are lowered by one because Tips raises both before a level is played.
            // With nothing saved, GetInt returns 0, giving -1, which the check below turns back
            // into 0.
            _levelIndex = PlayerPrefs.GetInt("ModiLevelIndex") - 1;
            _errorFont = PlayerPrefs.GetInt("ModiErrorFont") - 1;
        }
        // Tips only switches boards on reaching exactly 5, 10 or 15, so without this a resumed
        // level such as index 6 would stay on the 15-cell board.
        RestoreData();
        if (_levelIndex < 0)
        {
            _levelIndex = 0;
            _errorFont = 0;
        }
        Debug.Log("当前关卡：" + (_levelIndex + 1));
    }
    void RestoreData()
    {
        if (_levelIndex < 5) return;
        if (_levelIndex >= 5 && _levelIndex < 10)
        {
            _fontParent[1].gameObject.SetActive(true);
            _fontCount = 18;
        }
        else if (_levelIndex < 15)
        {
            _fontParent[2].gameObject.SetActive(true);
            _fontCount = 20;
        }
        else
        {
            _fontParent[3].gameObject.SetActive(true);
            _fontCount = 24;
        }
    }
    //抖动和更换提示
    public void Chance(bool b)
    {
        // Flipping the sign on each call makes successive shakes go in opposite directions, and
        // the panel returns to the origin after each one.
        _x *= -1;
        _ui.transform.GetChild(0).DOPunchPosition(new Vector3(_x * 10, _x * 10, 0), 0.5f, 10, 1f).onComplete = () =>
        {
            _ui.transform.GetChild(0).DOLocalMove(Vector3.zero, 0.2f);
        };
        _ui.Chance(b);
    }
    //关卡结束
    public void Tips()
    {
        _errorFontCount = 0;
        _levelIndex++;
        _errorFont++;
        //转场
        switch (_levelIndex)
        {
            case 5:
                _fontParent[1].gameObject.SetActive(true);
                _fontCount = 18;
                _errorFont = 1;
                break;
            case 10:
                _fontParent[2].gameObject.SetActive(true);
                _fontCount = 20;
                _errorFont = 1;
                break;
            case 15:
                _fontParent[3].gameObject.SetActive(true);
                _fontCount = 24;
                _errorFont = 1;
                break;

        }
        // The time limit is 7 seconds, 9 with four wrong glyphs, 11 with five, and 10 in practice.
        _time = 7;
        if (_errorFont == 4)
            _time = 9;
        if (_errorFont == 5)
            _time = 11;
        if (IsLevel)
        {
            _time = 10;
        }
        _ui.SetTime(_time);
        MddificationsNorPro.Instance.SetMaxPro(_time);
        // Progress is saved only when this level reaches or passes the saved one, so replaying
        // earlier levels does not lower it.
        if (_levelIndex >= PlayerPrefs.GetInt("ModiLevelIndex"))
        {
            PlayerPrefs.SetInt("ModiErrorFont", _errorFont);
            PlayerPrefs.SetInt("ModiLevelIndex", _levelIndex);
        }

        //刷新UI
        _ui.SetLevelUI();
        //完成所有关卡
        if (_levelIndex > _maxLevel)
        {
            _ui.SetTime(0);
            MddificationsNorPro.Instance.SetPro(false);
            Debug.Log("完成所有关卡。胜利");
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4, () =>
            {
                // Practice leaves the main game's saved progress alone.
                if (!IsLevel)
                {
                    PlayerPrefs.SetInt("ModiLevelIndex", 1);
                    PlayerPrefs.SetInt("ModiErrorFont", 1);
                }
                SceneManager.LoadScene("汉字找茬");
            });
        }
        else
        {
            // Both draws are 0 or 1 and must differ, so _ranA and _ranB end up as 0 and 1 in
            // random order; this chooses which path supplies the wrong glyph and which supplies
            // the right one.
            do
            {
                _ranA = Random.Range(0, 2);
                _ranB = Random.Range(0, 2);
            }
            while (_ranA == _ranB);
            _ui.Tips(Resources.Load<Sprite>(_fonts[_ranA] + _levelIndex), _errorFont);
        }

    }
    //主角失败
    public void Fail()
    {
        // _isFail is not set back anywhere in this class, so the failure sequence runs once per
        // manager.
        if (!_isFail) return;
        _isFail = false;
        Singleton<AudioManager>.Instance.PlayEffect("失败", false);
        //老师
        VoiceManager.Instance.PlayVoices("时间到！");
        if (_levelIndex == 1)
        {
            Destroy(_tips);
        }
        _failFont = StartCoroutine(FailFont());
    }
    //闪烁失败文字
    IEnumerator FailFont()
    {
        // Walks the wrong-glyph positions, disabling and pulsing each one; those still flagged
        // were never found, so they get a red circle and a one-second pause before the next.
        for (int i = 0; i < _numList.Count; i++)
        {
            int index = _numList[i] - 1;
            _fontList[index].GetComponent<Button>().interactable = false;
            _fontList[index].transform.GetChild(0).DOScale(1.5f, 0.5f).onComplete = () =>
            {
                _fontList[index].transform.GetChild(0).DOScale(1, 0.5f);
            };
            if (_fontList[index].GetComponent<ModificationsCharacters>().IsBadGem==true)
            {
                GameObject o = new GameObject();
                o.AddComponent<Image>().sprite = _redCircle;
                o.transform.SetParent(_fontList[index].transform);
                o.transform.localPosition = Vector3.zero;
                o.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
                yield return new WaitForSeconds(1f);
            }
        }
        _ui.SetAgainUI();
    }
    public void AddMark()
    {
    }
    //进度点数字
    public void AddFont()
    {
        _errorFontCount++;
        _ui.SetTeacherHappy();
        // Once all wrong glyphs are found, the failure flash is stopped if it was started, the
        // timer display is cleared and the first child is shown.
        if (_errorFontCount >= _badCount)
        {
            if (_failFont != null)
                StopCoroutine(_failFont);
            Debug.Log("胜利 计算分数");
            Singleton<AudioManager>.Instance.PlayEffect("胜利1", false);
            //倒计时Ui
            _ui.SetTime(0);
            transform.GetChild(0).gameObject.SetActive(true);
            // Integer Random.Range excludes the upper bound, so this is 1 or 2, picking both the
            // next-button image and the voice line.
            int _index = Random.Range(1, 3);
            _ui.SetNextBtn(_index.ToString());
            VoiceManager.Instance.PlayVoices("完成" + _index);
            // After a second the bar drains at double speed, with a mark for each tenth lost.
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
            {
                MddificationsNorPro.Instance.SetPro(true);
            });
        }
        if (_levelIndex == 1)
        {
            if (_tips != null)
            {
                Debug.Log("ssssdiao");
                Destroy(_tips);
            }
        }
    }
    //洗牌
    public void Reciprocal()
    {
        // Stops a board that is still being laid out before its cells are destroyed.
        if (_createGem != null)
            StopCoroutine(_createGem);

        _istime = false;
        // _numList is emptied only here, so this must run before each CreateGem or the old
        // positions carry into the new level.
        _numList.Clear();
        for (int i = 0; i < _fontList.Count; i++)
        {
            Destroy(_fontList[i].gameObject);
        }
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () =>
        {
            _fontList.Clear();
        });
        _reciprocal.SetActive(true);
        _reciprocal.GetComponent<ModificationsReciprocal>().SetTime(3);
    }
    public void NextLevel()
    {
        // Hides the first child shown by AddFont and allows cells to be created.
        transform.GetChild(0).gameObject.SetActive(false);
        _istime = true;
        _createGem = StartCoroutine(CreateGem(_fontCount));
    }
    //生成文字
    IEnumerator CreateGem(int gemCount)
    {
        // For example, a 15-cell board with two wrong glyphs might get positions 3 and 11, so
        // cells 3 and 11 show the _ranA sprite.
        RandomBadItem(_errorFont, gemCount);
        for (int i = 0; i < gemCount; i++)
        {
            int _index = i + 1;
            // If the board is cleared while it is being built, the remaining cells are skipped.
            if (_istime)
            {
                _curItem = Instantiate(_fontItem);
                if (!IsLevel) _curItem.GetComponent<Image>().sprite = TianZi;
            }
            else break;
            // The parent is chosen by cell count, so any count other than 15, 18, 20 or 24 leaves
            // the cell without a parent.
            switch (gemCount)
            {
                case 15:
                    _curItem.transform.SetParent(_fontParent[0].transform);
                    break;
                case 18:
                    _curItem.transform.SetParent(_fontParent[1].transform);
                    break;
                case 20:
                    _curItem.transform.SetParent(_fontParent[2].transform);
                    break;
                case 24:
                    _curItem.transform.SetParent(_fontParent[3].transform);
                    break;
                default:
                    break;
            }
            _curItem.transform.localScale = Vector3.one;
            _fontList.Add(_curItem);
            var font = _curItem.transform.GetChild(0);
            for (int k = 0; k < _numList.Count; k++)
            {
                if (_index == _numList[k])
                {
                    _isBad = true;
                }
            }
            if (_isBad)
            {
                _isBad = false;
                font.GetComponent<Image>().sprite = Resources.Load<Sprite>(_fonts[_ranA] + _levelIndex);
                _curItem.GetComponent<ModificationsCharacters>().IsBadGem = true;
                // On level index 1 the hint is attached to the wrong glyph and its cell is tinted
                // green, while the other cells are made unclickable below.
                if (_levelIndex == 1)
                {
                    _tips.SetActive(true);
                    _tips.transform.SetParent(_curItem.transform);
                    _tips.transform.localPosition = Vector3.zero;
                    _curItem.GetComponent<Image>().color = Color.green;
                }
                else
                {
                    if (_tips != null)
                    {
                        Debug.Log("ssssdiao");
                        Destroy(_tips);
                    }
                }
            }
            else
            {
                if (_levelIndex == 1)
                    _curItem.GetComponent<Button>().interactable = false;
                font.GetComponent<Image>().sprite = Resources.Load<Sprite>(_fonts[_ranB] + _levelIndex);
            }
            _curItem.GetComponent<Image>().DOFade(1, 0.2f);
            font.GetComponent<Image>().DOFade(1, 0.2f);
            font.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f) ,0.3f,10,1 );
            yield return new WaitForSeconds(0.05f);
        }
        // After all cells are placed, the board shakes, the hint changes and the timer display is
        // set.
        Chance(false);
        _ui.SetTime(_time);
        if (_istime && _levelIndex == 1)
        {
            // SetPro(false) stops the bar at its current value.
            MddificationsNorPro.Instance.SetPro(false);
        }
    }
    //随机错别字
    private void RandomBadItem(int count, int maxCount)
    {
        // Draws distinct positions from 1 to maxCount until _numList holds count of them.
        _badCount = count;
        do
        {
            int _index = Random.Range(1, maxCount + 1);
            if (!_numList.Contains(_index))
            {
                _numList.Add(_index);
            }
        } while (_numList.Count < count);
    }
}
