/*
 * A dark cloud that reacts only to the first OnCreateAcidRain message. It dispatches the penguin's
 * Scared animation and waits three seconds. It then jumps to x = -15 and drifts right at 3 units
 * per second while spawning acid rain. When it passes x = 15, about ten seconds later, it stops
 * the looping sound, particles and spawning, and reports victory to PFMgr.
 */
using DragonBones;
using UnityEngine;

public class PFDarkCloudsCtrl : MonoBehaviour
{
    [SerializeField]
    private GameObject _acidRain;
    private bool _isMove;
    private ParticleSystem _teXiao;

    private bool _isCreateAcidRain;

    /// <summary>
    /// Spawn offsets from the cloud's centre for each tick: one drop to the left and below, one at
    /// the centre, and one to the right and above.
    /// </summary>
    private Vector3[] pos = { new Vector3(-1,-0.4f,0),new Vector3(0,0,0),new Vector3(1,0.4f,0)};
    // Start is called before the first frame update
    void Start()
    {
        MessageCenter.AddMsgListener("OnCreateAcidRain", OnCreateAcidRain);
        _teXiao = transform.GetComponentInChildren<ParticleSystem>();
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("OnCreateAcidRain", OnCreateAcidRain);
    }

    /// <summary>
    /// 创建酸雨
    /// </summary>
    /// <param name="msgEntity"></param>
    private void OnCreateAcidRain(MessageEntity msgEntity)
    {
        if (_isCreateAcidRain)
            return;
        _isCreateAcidRain = true;
        MessageCenter.DispatchMessage("PFOnPlayPenguinDb", new MessageEntity(null, new object[] { "Scared" }));
        WaitToDoSomething.Instance.WaitForTimeToDo(3f,()=> 
        {
            Singleton<AudioManager>.Instance.PlayEffect("太阳", true);
            transform.position = new Vector3(-15,5,0);
            // After a one-second delay, CreateAcidRain runs every 0.2 seconds until Update calls
            // CancelInvoke.
            InvokeRepeating("CreateAcidRain", 1f, 0.2f);
            _isMove = true;
            _teXiao.Play();
        });
    }

    private void CreateAcidRain()
    {
        for (int i = 0; i < pos.Length; i++)
        {
             GameObject go = Instantiate<GameObject>(_acidRain);
            // The clone has no parent, so its localPosition is its world position. Each drop is
            // destroyed after four seconds.
            go.transform.localPosition = transform.position + pos[i];
            Destroy(go, 4);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!_isMove)
            return;
        transform.position += new Vector3(3, 0, 0) * Time.deltaTime;
        if (transform.position.x > 15)
        {
            Singleton<AudioManager>.Instance.StopEffect("太阳");
            _isMove = false;
            _teXiao.Stop();
            CancelInvoke();
            PFMgr.Instance.Victory();
        }
    }
}
