using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Barrel that explodes when hit by a player bullet and damages enemies within explosionRadius.
/// </summary>
public class ExplosiveBarrel : MonoBehaviour
{
    public GameObject explosionEffectPrefab;
    public int damageAmount = 100; // Daño aplicado a los enemigos
    public float explosionRadius = 5f; // Radio de la explosión
    public float destructionDelay = 10f; // Tiempo de retraso antes de destruir el barril
    public AudioClip explosionSound; // Clip de audio para el sonido de explosión
    public float explosionVolumeMultiplier = 1.0f; // Multiplicador del volumen de explosión

    private bool hasExploded = false;

    private void OnTriggerEnter(Collider other)
    {
        // Check if the object that hit is the bullet
        if (other.CompareTag("bulletPlayer") && !hasExploded)
        {
            // Disable the barrel's collider to avoid collisions during the destruction delay
            GetComponent<Collider>().enabled = false;

            // Disable the barrel's MeshRenderer
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            meshRenderer.enabled = false;

            // Activate explosion effect
            ActivateExplosion();

            // Play explosion sound
            if (explosionSound != null)
            {
                // The sound plays on a separate object because the barrel itself is destroyed
                // after destructionDelay.
                GameObject audioObject = new GameObject("TempAudio");
                AudioSource audioSource = audioObject.AddComponent<AudioSource>();
                audioSource.clip = explosionSound;
                // Volume is clamped to the 0..1 range, so multipliers above 1 sound the same as 1.
                audioSource.volume = explosionVolumeMultiplier;
                audioSource.Play();
                Destroy(audioObject, explosionSound.length); // Destruye el objeto de audio después de reproducir el clip
            }

            // Mark as exploded
            hasExploded = true;

            // Destroy the barrel after a delay
            Destroy(gameObject, destructionDelay);
        }
    }

    private void ActivateExplosion()
    {
        // Generar efecto de explosión
        if (explosionEffectPrefab != null)
        {
            Instantiate(explosionEffectPrefab, transform.position, Quaternion.identity);
        }

        // Buscar enemigos en el radio de explosión
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, explosionRadius);
        // OverlapSphere returns every collider, so each enemy object is damaged only once.
        HashSet<GameObject> enemigosDañados = new HashSet<GameObject>();
        foreach (var hitCollider in hitColliders)
        {
            if (hitCollider.CompareTag("Enemy") && enemigosDañados.Add(hitCollider.gameObject))
            {
                // Verifica si el enemigo es un fantasma
                GhostHealth ghost = hitCollider.GetComponent<GhostHealth>();
                if (ghost != null)
                {
                    // Explosions never count as critical hits.
                    ghost.TakeDamage(damageAmount, false); // Aplica el daño al fantasma
                    continue;
                }

                // Verifica si el enemigo es un zombi
                ZombieHealth zombie = hitCollider.GetComponent<ZombieHealth>();
                if (zombie != null)
                {
                    zombie.TakeDamage(damageAmount, false); // Aplica el daño al zombi
                }
            }
        }
    }
}
