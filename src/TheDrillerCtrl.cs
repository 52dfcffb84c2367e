/*
 * Breaks the wall when the driller touches it. The first collision with the object of that name
 * starts the driller's looping drill and a single "Drill" on the wall. The wall's completion
 * events chain "Drill" to "Break". After "Break" the wall is destroyed and "DropDriller" is sent,
 * which Level2 answers by releasing the hook.
 */
using UnityEngine;
using DragonBones;

public class TheDrillerCtrl : MonoBehaviour
{
    private UnityArmatureComponent _wallBone;
    private bool _isDrill;

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.name == "墙" && !_isDrill)
        {
            GetComponent<UnityArmatureComponent>().animation.Play("Drill", -1);
            _wallBone = col.gameObject.GetComponent<UnityArmatureComponent>();
            _wallBone.AddDBEventListener("complete", OnWallBoneAnimFinish);
            _wallBone.animation.Play("Drill", 1);

            // The latch stops later contacts from adding another listener or restarting the wall.
            _isDrill = true;

            Debug.Log("电钻音效");
            Singleton<AudioManager>.Instance.PlayEffect("Buffing");
        }
    }

    private void OnWallBoneAnimFinish(string type, EventObject eo)
    {
        if (eo.animationState.name == "Drill")
        {
            _wallBone.animation.Play("Break", 1);
        }


        if (eo.animationState.name == "Break")
        {
            Destroy(_wallBone.gameObject);

            MessageCenter.DispatchMessage("DropDriller");

            Debug.Log("墙破碎音效");
            Singleton<AudioManager>.Instance.PlayEffect("墙破碎");
        }
    }
}
