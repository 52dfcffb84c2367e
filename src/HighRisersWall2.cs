/*
 * Raises this floor when the player touches it, and stops once it meets a trigger tagged Wall2.
 */
using UnityEngine;
using DG.Tweening;

public class HighRisersWall2 : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D collision) 
    {
        if (collision.gameObject.tag == "Player")
        {
            // Random.Range with ints excludes the upper bound, so the floor rises 1.5 or 3 units
            // over half a second.
            transform.DOLocalMoveY(transform.localPosition.y + 1.5f * Random.Range(1, 3),0.5f);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.tag == "Player")
        {
            transform.DOLocalMoveY(transform.localPosition.y + 1.5f * Random.Range(1, 3),0.5f);
        }

        if (collision.gameObject.tag == "Wall2")
        {
            // Removing this component ends all later rises.
            Destroy(GetComponent<HighRisersWall2>());
        }
    }
}
