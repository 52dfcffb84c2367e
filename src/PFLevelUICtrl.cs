/*
 * On its first trigger contact, dims the Image to half alpha and the child Text to 0.2 alpha. It
 * then removes only this component, so the dimming never repeats.
 */
using UnityEngine;
using UnityEngine.UI;

public class PFLevelUICtrl : MonoBehaviour
{
    private Image image;
    private Text text;
    // Start is called before the first frame update
    void Start()
    {
        image = GetComponent<Image>();
        text = GetComponentInChildren<Text>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Color color = image.color;
        color.a = 0.5f;
        image.color = color;
        color = text.color;
        color.a = 0.2f;
        text.color = color;
        Destroy(this);
    }
}
