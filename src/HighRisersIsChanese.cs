/*
 * On start, loads three localized instruction sprites into images. It then keeps either the
 * Chinese or the English object set according to LanguageLocalization.IsChinese, activating the
 * kept set and destroying the other.
 */
using DG.Tweening;
using UnityEngine;

public class HighRisersIsChanese : MonoBehaviour
{
    public SpriteRenderer[] images;
    [SerializeField]
    private GameObject[] _chanese, _english;

    private bool _isChanese = false;
    // Start is called before the first frame update
    void Awake()
    {
    }

    private void Start()
    {
        _isChanese = LanguageLocalization.IsChinese;

        // images needs at least three entries. The keys are passed to
        // LanguageLocalization.GetSprite as they stand.
        images[0].sprite = LanguageLocalization.GetSprite("避开镂空");
        images[1].sprite = LanguageLocalization.GetSprite("点击");
        images[2].sprite = LanguageLocalization.GetSprite("多点击");

        if (_isChanese)
        {
            for (int i = 0; i < _chanese.Length; i++)
            {
                _chanese[i].SetActive(true);
            }

            for (int i = 0; i < _english.Length; i++)
            {
                // Destroy removes the unused English objects at the end of the frame.
                Destroy(_english[i]);
            }
        }
        else
        {
            for (int i = 0; i < _chanese.Length; i++)
            {
                // DestroyImmediate removes the Chinese objects at once instead of at the end of
                // the frame.
                DestroyImmediate(_chanese[i]);
            }

            for (int i = 0; i < _english.Length; i++)
            {
                _english[i].SetActive(true);
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
