/*
 * Removes a particle effect's GameObject once its ParticleSystem has stopped playing, checked
 * every frame, or once its renderer is no longer visible to any camera.
 */
using UnityEngine;

namespace Obvivan.SuperPlaftormer2D
{
    public class DestroyFinishedParticles : MonoBehaviour
    {
        private ParticleSystem thisParticleSystem;

        // Use this for initialization
        private void Start()
        {
            thisParticleSystem = GetComponent<ParticleSystem>();
        }

        // Update is called once per frame
        private void Update()
        {
            if (thisParticleSystem.isPlaying)
                return;

            Destroy(gameObject);
        }

        private void OnBecameInvisible()
        {
            Destroy(gameObject);
        }
    }
}
