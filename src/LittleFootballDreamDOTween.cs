/*
 * Animates a decorative object: with rotatebool it spins a fixed step every frame, otherwise Start
 * launches endless back-and-forth DOTween loops, and in every mode Update snaps it back to its
 * start position once it falls below y = -9.
 */
using DG.Tweening;
using UnityEngine;

public class LittleFootballDreamDOTween : MonoBehaviour
{

    [SerializeField] bool rotatebool;
    [SerializeField] bool ribbon;
    [SerializeField] Vector3 _pos;
    [SerializeField] float _time;
    private Vector3 _mypos;
    private int _rotZ;
    void Start()
    {
        _mypos = transform.position;

        if (!rotatebool)
        {
            if (ribbon)
            {
                // A loop count of -1 repeats forever, and Yoyo plays each pass backwards after
                // playing it forwards.
                transform.DORotate(new Vector3(0, 0, 30), _time).SetLoops(-1, LoopType.Yoyo);
                transform.DOMoveX(transform.position.x + _pos.x, _time).SetLoops(-1, LoopType.Yoyo);

            }
            else
            {
                transform.DOMove(transform.position + _pos, _time).SetLoops(-1, LoopType.Yoyo);

            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (rotatebool)
        {
            _rotZ += 2;
            transform.rotation = (Quaternion.Euler(0, 0, _rotZ));
        }
        if (transform.position.y<-9)
        {
            transform.position = _mypos;
            GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        }
    }
}
