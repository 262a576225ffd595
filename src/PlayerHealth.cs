using UnityEngine;
using UnityEngine.UI;
using TMPro;   

/// <summary>
/// Tracks health in 0..maxHealth, drives the bar and text, and reloads the active scene when health
/// reaches 0.
/// </summary>
public class PlayerHealth : MonoBehaviour
{
    public int maxHealth = 100;
    public int currentHealth;
    public Image healthBarImage;
    public TextMeshProUGUI healthText;
    public AudioClip healthPickupSound;

    void Start()
    {
        currentHealth = maxHealth;
        UpdateHealthUI();
    }

    public void TakeDamage(int damage)
    {
        currentHealth -= damage;
        // Clamping means negative damage heals up to max, and health never goes below 0, so the
        // death check fires at exactly 0.
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);
        UpdateHealthUI();

        if (currentHealth <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        Debug.Log("Player died!");
        RestartScene();
    }

    void RestartScene()
    {
        // Reinicia la escena actual
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    void UpdateHealthUI()
    {
        // Fill ranges 0..1, e.g. 30 of 100 gives 0.3; maxHealth must not be 0.
        float healthPercentage = (float)currentHealth / maxHealth;
        healthBarImage.fillAmount = healthPercentage;
        healthText.text = currentHealth.ToString();
    }

    void OnTriggerEnter(Collider other)
    {
        // Manejar colisiones con objetos que otorgan vida o causan daño
        if (other.CompareTag("Health50"))
        {
            // Heals before destroying the pickup; the sound plays at the player position since the
            // pickup is already marked for destruction.
            Heal(50);
            Destroy(other.gameObject); // Destruir el objeto de health potion
            PlayHealthPickupSound(); // Reproducir el sonido al recoger el health potion
        }
        else if (other.CompareTag("LandMine")) // Verificar el tag para las landmines
        {
            TakeDamage(50);
        }
        else if (other.CompareTag("Ataquezombie"))
        {
            TakeDamage(10); // Daño por golpes de zombies normales
        }
        else if (other.CompareTag("AtaquezombieBebe"))
        {
            TakeDamage(5); // Daño por golpes de zombies bebé
        }
        else if (other.CompareTag("AtaquezombieChubby"))
        {
            TakeDamage(15); // Daño por golpes de zombies chubby
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Manejar colisiones con objetos de ataque de los zombies
        if (collision.gameObject.CompareTag("EnemyAttack"))
        {
            TakeDamage(10);
        }
    }

    public void Heal(int amount)
    {
        currentHealth += amount;
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);
        UpdateHealthUI();
    }

    public void SetHealth(int amount)
    {
        currentHealth = Mathf.Clamp(amount, 0, maxHealth);
        UpdateHealthUI();
    }

    void PlayHealthPickupSound()
    {
        if (healthPickupSound != null)
        {
            AudioSource.PlayClipAtPoint(healthPickupSound, transform.position); // Reproducir sonido en la posición del jugador
        }
    }

    /// <summary>
    /// A negative value lowers maxHealth and the clamp then cuts current health down to it.
    /// </summary>
    public void UpdateMaxHealth(int additionalHealth)
    {
        maxHealth += additionalHealth;
        // Si la vida actual es mayor que la nueva salud máxima, ajustarla
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);
        UpdateHealthUI();
    }
}
