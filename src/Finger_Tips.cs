/*
 * Drives a tutorial pointer in three modes. It can slide between points with a DOTween move, sit
 * at a point playing its Animation, or circle a point frame by frame in Update. Each Show method
 * activates the object first. CloseFinger kills the current tween, stops the animation, clears the
 * rotate flag and hides the object.
 */
using DG.Tweening;
using UnityEngine;

public class Finger_Tips : Singleton<Finger_Tips>
{
    private Vector2 _originPos;
    private Tweener _tweener;
    private bool _isRotate;
    private Transform _childTrans;
    private Vector2 _tempPos;

    private void Start()
    {
        _originPos = transform.position;
        _childTrans = transform.Find("Finger").GetComponent<Transform>();
    }

    private void Update()
    {
        // This runs once per frame and is not scaled by deltaTime or timeScale. The parent orbits
        // _tempPos by 3 degrees clockwise each frame while the child turns 3 degrees back, so the
        // finger keeps its world facing as it circles.
        if (_isRotate)
        {
            transform.RotateAround(_tempPos,Vector3.forward,-3);
            _childTrans.Rotate(Vector3.forward,3);
        }
    }

    /// <summary>
    /// 提示指针从当前位置滑到指定位置
    /// </summary>
    /// <param name="endPos">终止位置</param>
    /// <param name="time">时间</param>
    /// <param name="loop">是否循环</param>
    public void ShowFinger(Vector2 endPos, float time, bool loop = true)
    {
        gameObject.SetActive(true);
        // An earlier looping tween would otherwise keep moving the pointer against this one.
        _tweener.Kill();
        // SetLoops(-1) repeats forever, and with DOTween's default restart loop the pointer jumps
        // back to where the tween began and slides again.
        if (loop)
            _tweener = transform.DOMove(endPos, time).SetLoops(-1);
        else
        {
            _tweener = transform.DOMove(endPos, time);
        }
    }

    /// <summary>
    /// 提示指针从当前位置滑到指定位置
    /// </summary>
    /// <param name="endPos">终止位置</param>
    /// <param name="time">时间</param>
    /// <param name="loop">是否循环</param>
    public void ShowFinger(Vector2 startPos,Vector2 endPos, float time, bool loop = true)
    {
        gameObject.SetActive(true);
        _tweener.Kill();
        // Snapping to startPos before the tween is created makes startPos the point each loop
        // restarts from.
        transform.position = startPos;
        if (loop)
            _tweener = transform.DOMove(endPos, time).SetLoops(-1);
        else
        {
            _tweener = transform.DOMove(endPos, time);
        }
    }

    /// <summary>
    /// 提示指针放在指定位置
    /// </summary>
    public void ShowFingerClick(Vector2 pos)
    {
        gameObject.SetActive(true);
        transform.position = pos;
        GetComponent<Animation>().Play();
    }

    /// <summary>
    /// 旋转提示手
    /// </summary>
    public void ShowRotateFinger(Vector2 pos)
    {
        gameObject.SetActive(true);
        _tempPos = pos;
        // The (1,1) offset puts the finger about 1.41 units from the pivot, and that distance
        // becomes the orbit radius.
        transform.position = pos + new Vector2(1,1);
        _isRotate = true;
    }

    /// <summary>
    /// 关闭显示提示指针
    /// </summary>
    public void CloseFinger()
    {
        _tweener.Kill();
        GetComponent<Animation>().Stop();
        gameObject.SetActive(false);
        _isRotate = false;
    }
}
