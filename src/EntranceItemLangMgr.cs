/*
 * Activates either the Chinese or the English group of objects at start, based on
 * LanguageLocalization.IsChinese, and sets the voice mute state to match.
 */
using UnityEngine;

public class EntranceItemLangMgr : MonoBehaviour {
    public GameObject[] CNItems;
    public GameObject[] ENGItems;

	// Use this for initialization
	void Awake () {
        
    }
	
    void OnDestroy()
    {
        
    }

	void Start () {
        if (LanguageLocalization.IsChinese)
        {
            SetCNItemsState(true);
            SetENGItemsState(false);
            VoiceManager.Instance.ChangeVoiceMuteState(false);
        }
        else
        {
            // In the non-Chinese branch, ChangeVoiceMuteState gets true, the reverse of the
            // Chinese branch.
            SetENGItemsState(true);
            SetCNItemsState(false);
            VoiceManager.Instance.ChangeVoiceMuteState(true);
        }
    }

    void SetCNItemsState(bool state)
    {
        // Applies one active flag to every entry; an empty array does nothing.
        for (int i = 0; i < CNItems.Length; i++)
        {
            CNItems[i].SetActive(state);
        }
    }

    void SetENGItemsState(bool state)
    {
        for (int i = 0; i < ENGItems.Length; i++)
        {
            ENGItems[i].SetActive(state);
        }
    }
}
