/*
 * Records each candy's starting parent and local position so the shovel can send candies it does
 * not use back there.
 */
using UnityEngine;

public class CandyCtrl : MonoBehaviour
{
    public int CandyIndex;

    [HideInInspector]
    public Transform OriginParent;

    [HideInInspector]
    public Vector2 OriginPos;

    private void Start()
    {
        OriginParent = transform.parent;
        OriginPos = transform.localPosition;
    }
}
