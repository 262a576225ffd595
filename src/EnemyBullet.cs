using UnityEngine;

/// <summary>
/// Enemy projectile that hides itself on its first collision and is always removed 3 seconds after
/// spawning.
/// </summary>
public class EnemyBullet : MonoBehaviour
{
    public ParticleSystem particlesSystem; // Reference to the ParticleSystem attached to the bullet

    private void OnCollisionEnter(Collision collision)
    {
        // Disable the MeshRenderer component
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            // Only hides the projectile without destroying it, so the particles can finish; the
            // 3-second timer does the actual removal.
            meshRenderer.enabled = false;
        }

        // Disable the SphereCollider component
        SphereCollider sphereCollider = GetComponent<SphereCollider>();
        if (sphereCollider != null)
        {
            sphereCollider.enabled = false;
        }

        // Stop the ParticleSystem
        if (particlesSystem != null)
        {
            particlesSystem.Stop();
        }
    }

    private void Start()
    {
        // Destroy the object after 3 seconds
        Destroy(gameObject, 3f);
    }
}
