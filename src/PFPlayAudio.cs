/*
 * Plays a shape's named sound on impact with anything not tagged PFShape, then blocks repeats for
 * the clip length plus Time; e.g. a 1.2 s clip with Time 0.5 waits 1.7 s.
 */
using UnityEngine;

public class PFPlayAudio : MonoBehaviour
{
    public string AudioName;
    public float Time;
    private bool _isAudio;
    private void Start()
    {
    }

    public void SetNewTips()
    {
        if (AudioName == "企鹅") return;
        PFMgr.Instance.CreateNextShapeUI(AudioName);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (_isAudio) return;
        if (collision.gameObject.tag == "PFShape") return;
        _isAudio = true;
        AudioSource audioSource = AudioManager.Instance.PlayEffect(AudioName);
        WaitToDoSomething.Instance.WaitForTimeToDo(audioSource.clip.length + Time, () => { _isAudio = false; });
    }
}
