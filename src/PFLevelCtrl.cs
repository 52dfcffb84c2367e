using UnityEngine;

/// <summary>
/// Per-level settings read by PFMgr: shape types and the acid rain delay.
/// </summary>
public class PFLevelCtrl : MonoBehaviour
{
    [SerializeField]
    private string[] _shapeTpye;
    [SerializeField]
    private float _acidRainTime;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public string[] GetTpyes()
    {
        return _shapeTpye;
    }

    public float GetAcidRainTime()
    {
        return _acidRainTime;
    }
}
