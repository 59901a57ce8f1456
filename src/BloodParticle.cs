/*
 * On a particle collision, with the given percent chance, casts a one-unit ray along each
 * particle's heading, places a blood decal wherever a ray hits, and then removes only this
 * component so it fires once.
 */
using UnityEngine;

public class BloodParticle : MonoBehaviour {

    public float probability = 50f;
    void OnParticleCollision (GameObject p_other) {
       
        // The roll is 0 to 100, so with probability 50 a roll of 72 skips, making this roughly the
        // percent chance of spawning decals.
        if (UnityEngine.Random.Range(0f, 100f) > probability)
        {
            return;
        }

        // Get the particles, which live inside the emitter.
        ParticleEmitter emitter = gameObject.GetComponent<ParticleEmitter>();
        if (emitter == null)
        {
            return;
        }

        Particle[] particles = emitter.particles;

        foreach (Particle particle in particles)
        {
            // Attempt generation of a hitspot
            RaycastHit rayInfo;
            if (Physics.Raycast(particle.position, particle.velocity.normalized, out rayInfo, 1, World.AllShootableLayers))
            {
                FXSystem.Instance.GenerateBloodDecal(rayInfo);
            }
        }
       
        Destroy(this);
    }
}
