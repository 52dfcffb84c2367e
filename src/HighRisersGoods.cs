/*
 * Sends each left and right object sliding horizontally to a random far-off x, using DOTween with
 * infinite loops. Durations are 5 to 9 seconds because the int Random.Range excludes its max. Both
 * arrays need at least one element, since element 0 is used without a check.
 */
using DG.Tweening;
using UnityEngine;

public class HighRisersGoods : MonoBehaviour
{
    public Transform[] LeftGoods;
    public Transform[] RightGoods;
    // Start is called before the first frame update
    void Start()
    {
        LeftMove();
        RightMove();
    }

    void LeftMove()
    {
        for (int i = 1; i < LeftGoods.Length; i++)
        {
            LeftGoods[i].DOMoveX(Random.Range(-100, -150), Random.Range(5,10)).SetLoops(-1);
        }
        // Element 0 gets its own tween, whose onComplete calls LeftMove again to pick new targets
        // for every element. RightMove mirrors this on the positive side.
        LeftGoods[0].DOMoveX(Random.Range(-100,-150), Random.Range(5, 10)).SetLoops(-1).onComplete = () => {
            LeftMove();
        };
    }
    void RightMove()
    {
        for (int i = 1; i < RightGoods.Length; i++)
        {
            RightGoods[i].DOMoveX(Random.Range(100, 150), Random.Range(5, 10)).SetLoops(-1);
        }
        RightGoods[0].DOMoveX(Random.Range(100, 150), Random.Range(5, 10)).SetLoops(-1).onComplete = () => {
            RightMove();
        };
    }
}
