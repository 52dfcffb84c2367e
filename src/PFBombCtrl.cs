/*
 * A bomb that explodes on contact with an object tagged PFShape. It plays the DragonBones Bomb
 * animation once and waits for its total length through WaitToDoSomething. It then plays its
 * particles and sound and pushes nearby rigidbodies away. _isBomb stops later collisions from
 * restarting the sequence.
 */
using DragonBones;
using UnityEngine;

public class PFBombCtrl : MonoBehaviour
{
    private bool _isBomb;
    private UnityArmatureComponent _bombDB;
    private ParticleSystem _teXiao;
    [SerializeField]
    private float _radius = 5;
    [SerializeField]
    private int _force = 2000;

    // Start is called before the first frame update
    void Start()
    {
        _bombDB = GetComponentInChildren<UnityArmatureComponent>();
        _teXiao = GetComponentInChildren<ParticleSystem>();
    }

    /// <summary>
    /// 爆炸
    /// </summary>
    private void Bomb()
    {
        if (_isBomb)
            return;

        _isBomb = true;
        _bombDB.animation.Play("Bomb", 1);
        float time = _bombDB.animation.lastAnimationState.totalTime;
        WaitToDoSomething.Instance.WaitForTimeToDo(time,()=> 
        {
            _teXiao.Play();
            Singleton<AudioManager>.Instance.PlayEffect("炸弹", false);
            Debug.Log("爆炸");
            Collider2D[] collider2Ds = Physics2D.OverlapCircleAll(transform.gameObject.transform.position, _radius);
            foreach (var item in collider2Ds)
            {
                if (item.GetComponent<Rigidbody2D>() != null)
                {
                    var dirsion = (Vector2)(item.transform.position - transform.position);
                    var dis = Vector2.Distance(item.transform.position, transform.position);
                    // Force falls off as _force / distance, with distance clamped to at least 1.
                    // At the defaults, a body 4 units away gets 2000/4 = 500, and one 0.5 units
                    // away gets the full 2000.
                    if ( dis < 1) dis = 1;
                    item.GetComponent<Rigidbody2D>().AddForce(dirsion.normalized * _force / dis);
                    Debug.Log(item.name);
                }
                // Each overlapped collider schedules the bomb's removal one second later, which
                // leaves time for the particles to play.
                Destroy(gameObject, 1);
            }
        });
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "PFShape")
        {
            Bomb();
        }
    }
}
