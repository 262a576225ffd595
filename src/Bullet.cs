using UnityEngine;

/// <summary>
/// Player bullet: picks a critical roll once at spawn, then recomputes damage every frame from the
/// bought damage points.
/// </summary>
public class Bullet : MonoBehaviour
{
    public int baseDamageAmount = 50; // Base damage of the bullet
    public float lifeTimeBullet = 2f; // Time before the bullet is destroyed

    public ParticleSystem particlesSystem; // Particle system to stop
    public TrailRenderer trailRenderer; // Trail effect to disable

    private ComprarDaño comprarDañoScript; // Reference to the ComprarDaño script
    private Ventajas ventajas; // Reference to the Ventajas script

    private int damageAmount;
    private bool isCritical;

    /// <summary>
    /// Must be called by whoever spawns the bullet; without both references UpdateDamageAmount logs
    /// an error every frame and the damage stays at the spawn value.
    /// </summary>
    public void Initialize(ComprarDaño comprarDaño, Ventajas ventajas)
    {
        comprarDañoScript = comprarDaño;
        this.ventajas = ventajas;
        Debug.Log("Bullet initialized with ComprarDaño and Ventajas.");
    }


    void Start()
    {
        // The critical roll happens once here; Update keeps the same isCritical, so a bullet never
        // changes between critical and normal.
        CalculateDamage(); // Calculate damage based on player level and ventajas points
        StartCoroutine(LifeTime()); // Start the lifetime coroutine
    }

    void Update()
    {
        // Damage is recomputed every frame, so points bought while the bullet is in flight count
        // on impact.
        UpdateDamageAmount(); // Update the damage amount if necessary
    }

    private void OnTriggerEnter(Collider other)
    {
        // Check if the object hit is not tagged "bulletPlayer"
        if (!other.gameObject.CompareTag("bulletPlayer"))
        {

            // Stop the bullet's particle system and trail effect when it hits a surface
            StopBullet();

            // Check if the object hit has a ZombieHealth component
            ZombieHealth zombieHealthScript = other.gameObject.GetComponent<ZombieHealth>();
            // Only the first matching health component is hit: a zombie takes the damage and the
            // ghost check is skipped.
            if (zombieHealthScript != null)
            {
                zombieHealthScript.TakeDamage(damageAmount, isCritical); // Pass critical status
            }
            else
            {
                // Check if the object hit has a GhostHealth component
                GhostHealth ghostHealthScript = other.gameObject.GetComponent<GhostHealth>();
                if (ghostHealthScript != null)
                {
                    ghostHealthScript.TakeDamage(damageAmount, isCritical); // Pass critical status
                }
            }

        }
    }

    private void CalculateDamage()
    {
        // About a 10% chance of a critical hit, because Random.value is in [0, 1].
        isCritical = Random.value <= 0.1f;
        damageAmount = isCritical ? baseDamageAmount * 2 : baseDamageAmount;
    }

    /// <summary>
    /// After lifeTimeBullet the bullet is hidden and harmless, and the object is removed 5 seconds
    /// later so the particles can fade out.
    /// </summary>
    private System.Collections.IEnumerator LifeTime()
    {
        yield return new WaitForSeconds(lifeTimeBullet);
        StopBullet();
        Destroy(gameObject, 5f);
    }

    private void StopBullet()
    {
        // Stop the particle system (if assigned)
        if (particlesSystem != null)
        {
            particlesSystem.Stop();
        }

        // Disable the trail effect (if assigned)
        if (trailRenderer != null)
        {
            trailRenderer.enabled = false;
        }

        // Disable the MeshRenderer to make the bullet invisible
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            meshRenderer.enabled = false;
        }

        // Disable the collider to prevent further collisions
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        // With the collider off, OnTriggerEnter stops firing, so one bullet deals damage at most
        // once.
        if (boxCollider != null)
        {
            boxCollider.enabled = false;
        }
    }

    public void UpdateDamageAmount()
    {
        if (comprarDañoScript != null && ventajas != null)
        {
            // Calculate damage using an exponential formula
            float damageMultiplier = Mathf.Pow(ventajas.multiplicadorDeDaño, comprarDañoScript.GetPuntosInvertidos());

            // Ensure that the damage is rounded to an integer
            float newTotalDamageFloat = baseDamageAmount * damageMultiplier;
            // Example: with base 50, a multiplier of 1.05 and 10 points, 50 × 1.05^10 ≈ 81.4,
            // which rounds to 81, or 162 on a critical hit. With 0 points the multiplier is 1 and
            // the damage stays at base.
            damageAmount = Mathf.RoundToInt(newTotalDamageFloat);

            // If it's a critical hit, double the damage
            if (isCritical)
            {
                damageAmount *= 2;
            }
        }
        else
        {
            Debug.LogError("Las referencias comprarDañoScript o ventajas son nulas.");
        }
    }
}
