/*
 * Tracks an enemy's hit points, mirrors them into a fill bar and a number, and shows the bar only
 * while the enemy is damaged. Damage arrives through TakeDamage, either from other scripts or from
 * touching a collider tagged "Granada", which deals 100. Reaching zero hands death to the assigned
 * EnemyGhost.
 */
using UnityEngine;
using TMPro; 
using UnityEngine.UI;

public class GhostHealth : MonoBehaviour
{
    public int maxHealth = 100;
    private int currentHealth;
    public Image healthBarImage;  
    public TextMeshProUGUI healthText; 

    public EnemyGhost enemyGhost;  // Referencia al componente EnemyGhost del padre

    public ShowDamage showDamage;

    public GameObject barraDeVida;

    private void Start()
    {
        currentHealth = maxHealth;
        UpdateHealthUI();  
    }

    private void Update()
    {
        // The bar is toggled only when its state differs, so it appears after the first hit and
        // hides again at full health.
        if (currentHealth < maxHealth)
        {
            if (barraDeVida != null && !barraDeVida.activeSelf)
            {
                barraDeVida.SetActive(true);
            }
        }
        else if (barraDeVida != null && barraDeVida.activeSelf)
        {
            barraDeVida.SetActive(false);
        }
    }

    public void TakeDamage(int damage, bool isCritical)
    {
        currentHealth -= damage;
        // Clamping keeps health in 0..maxHealth; for example, 30 health taking 50 damage ends at
        // 0, not -20.
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);  

        UpdateHealthUI();

        if (showDamage != null)
        {
            showDamage.DisplayDamage(damage, isCritical);
        }

        // Because of the clamp, this is in effect a test for exactly zero.
        if (currentHealth <= 0)
        {
            Morir();
        }
    }

    private void Morir()
    {
        if (enemyGhost != null)
        {
            enemyGhost.Morir();
        }
        else
        {
            Debug.LogError("Referencia al componente EnemyGhost no asignada en GhostHealth.");
        }
    }

    private void UpdateHealthUI()
    {
        if (healthBarImage != null)
        {
            // The cast to float is needed because integer division would give 0 below full health;
            // for example, 40/100 gives a fill of 0.4.
            float fillAmount = (float)currentHealth / maxHealth;
            healthBarImage.fillAmount = fillAmount;
        }

        if (healthText != null)
        {
            healthText.text = currentHealth.ToString();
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
