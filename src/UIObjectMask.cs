/*
 * Sets itself as the static Instance in Awake and hands out this object's GraphicRaycaster, which
 * is looked up on first access and then cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIObjectMask : MonoBehaviour
{

    public static UIObjectMask Instance;

    private GraphicRaycaster _graphicRaycaster;

    public GraphicRaycaster GraphicRaycaster
    {
        get
        {
            if(_graphicRaycaster == null)
            {
                _graphicRaycaster = GetComponent<GraphicRaycaster>();
            }
            return _graphicRaycaster;
        }
    }

    private void Awake()
    {
        Instance = this;
    }
}
