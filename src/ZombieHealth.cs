using UnityEngine;

/// <summary>
/// Tracks one zombie's health, shows the damage numbers and passes death on to Enemigo.
/// </summary>
public class ZombieHealth : MonoBehaviour
{
    public int maxHealth = 100;
    private int currentHealth;

    public Enemigo enemigo; // Referencia al componente Enemigo del zombi

    public ShowDamage showDamage;

    private void Start()
    {
        currentHealth = maxHealth;
    }

    public void TakeDamage(int damage, bool isCritical)
    {
        currentHealth -= damage;
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);

        if (showDamage != null)
        {
            showDamage.DisplayDamage(damage, isCritical);
        }

        // Enemigo.Morir guards against dying twice.
        if (currentHealth <= 0)
        {
            enemigo.Morir();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Granada"))
        {
            TakeDamage(100, false);
        }
    }
}
