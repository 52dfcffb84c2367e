/*
 * A level-select button that reads the level's saved star count and its unlock state from
 * PlayerPrefs, then picks the DragonBones animation to show. LevelIndex is 1-based, while the save
 * list and the PFLevelBtn keys use the 0-based _index.
 */
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

public class PFLevelBtn : MonoBehaviour
{
    public int LevelIndex;

    private int _index;
    private PFJson _pFJson;
    private int _star;
    private UnityArmatureComponent _btnDB;
    private Button _btn;

    private void Awake()
    {

    }

    // Start is called before the first frame update
    void Start()
    {
        _index = LevelIndex - 1;
        _star = PFJsonConfig.Instance.LoadJson().PFDatas[_index].Star;
        _btn = GetComponent<Button>();
        _btnDB = transform.GetComponentInChildren<UnityArmatureComponent>();
        _btnDB.armature.GetSlot("0").displayIndex = LevelIndex;

        // State 2 means just unlocked: the Unlock animation plays once and the state moves to 3,
        // so later visits play Static directly. Any other value leaves interactable as it was set
        // in the scene.
        if (PlayerPrefs.GetInt("PFLevelBtn" + _index) == 2)
        {
            PlayerPrefs.SetInt("PFLevelBtn" + _index, 3);
            _btn.interactable = true;
            _btnDB.animation.Play("Unlock" + _star, 1);
        }
        else if (PlayerPrefs.GetInt("PFLevelBtn" + _index) == 3)
        {
            _btn.interactable = true;
            _btnDB.animation.Play("Static" + _star, 1);
        }
        _btnDB.AddDBEventListener(EventObject.COMPLETE, OnIdle);
    }


    /// <summary>
    /// After any animation finishes on an unlocked button, it settles on the Static animation for
    /// its star count.
    /// </summary>
    private void OnIdle(string type, EventObject eventObject)
    {
        if (PlayerPrefs.GetInt("PFLevelBtn" + _index) >= 2)
        {
            _btnDB.animation.Play("Static" + _star, -1);
        }
    }
}
