/*
 * Handles a click on one board cell, either rewarding a found wrong glyph or penalising a wrong
 * pick through ModificationsManager, with particle and sound effects.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ModificationsCharacters : MonoBehaviour
{
    public bool IsBadGem;
    [SerializeField]
    private Image _redCircle;
    private Button _btnGem;
    private Transform _gemTrans;

    // Use this for initialization
    void Start ()
    {
        _btnGem = GetComponent<Button>();
        _btnGem.onClick.AddListener(OnBtnGemClick);
    }
    void OnBtnGemClick()
    {
        // Each cell takes one click only.
        _btnGem.interactable = false;
        if (IsBadGem)
        {
            // Clearing the flag marks the glyph as found, so the failure sequence in
            // ModificationsManager later draws no red circle on it.
            IsBadGem = false;
            Singleton<AudioManager>.Instance.PlayEffect("点击文字", false);
            Debug.Log("点击到错别字");
            GetComponent<Image>().color = Color.white;
            _redCircle.DOFillAmount(1,0.5f);
            ModificationsManager.Instance.AddFont();
            //彩带
            GameObject font = Instantiate(GameObject.Find("字体正确彩带"));
            font.transform.position = transform.position;
            font.GetComponent<ParticleSystem>().Play();
            Destroy(font, 2);
        }

        else
        {
            transform.GetChild(0).GetComponent<Image>().enabled = false;
            var difont = transform.GetChild(0).GetComponent<Image>().mainTexture;
            //彩带
            GameObject font = Instantiate(GameObject.Find("字体错误彩带"));
            font.transform.position = transform.position;
            // The burst reuses the texture of the glyph that was just hidden.
            font.GetComponent<Renderer>().material.mainTexture = difont;
            font.GetComponent<ParticleSystem>().Play();
            Destroy(font, 2);
            //老师
            VoiceManager.Instance.PlayVoices("不对哦");
            Singleton<AudioManager>.Instance.PlayEffect("时间到", false);
            // A wrong pick shakes the board and changes the hint; it costs a life but no time, and
            // the third one ends the level.
            ModificationsManager.Instance.Chance(true);
            Debug.Log("点击到正确的文字");
        }
    }
}
