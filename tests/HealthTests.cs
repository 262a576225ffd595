/*
 * Checks fixed damage for each attack tag, the healing pickup, raising the maximum health, and the
 * scene reload on death.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Level;

public class HealthTests
{
    [Fact]
    public void DamageByTagAndTheHealthPickupMoveTheBarAndText()
    {
        PlayerHealth health = null;
        Load(() =>
        {
            health = Health(Obj("Player", "Player"));
            health.gameObject.AddComponent<CapsuleCollider>();
            foreach (string tag in new[] { "LandMine", "Ataquezombie", "AtaquezombieBebe", "AtaquezombieChubby", "EnemyAttack", "Health50" })
                Add<BoxCollider>(tag, tag);
        });
        Engine.Run(0.1f);
        Collider body = health.GetComponent<Collider>();
        // Damage accumulates from 100: LandMine takes 50, Ataquezombie 10, AtaquezombieBebe 5 and
        // AtaquezombieChubby 15. The expected values therefore run 50, 40, 35, 20.
        int[] expected = { 50, 40, 35, 20 };
        string[] tags = { "LandMine", "Ataquezombie", "AtaquezombieBebe", "AtaquezombieChubby" };
        for (int i = 0; i < tags.Length; i++)
        {
            Engine.Touch(body, GameObject.Find(tags[i]).GetComponent<Collider>());
            Assert.Equal(expected[i], health.currentHealth);
        }
        // EnemyAttack is touched as a solid contact rather than a trigger and takes 10 more,
        // leaving 10. The bar fills to 10/100 = 0.1.
        Engine.Touch(body, GameObject.Find("EnemyAttack").GetComponent<Collider>(), solid: true);
        Assert.Equal(10, health.currentHealth);
        Assert.Equal(0.1f, health.healthBarImage.fillAmount, 3);
        Assert.Equal("10", health.healthText.text);

        GameObject potion = GameObject.Find("Health50");
        // The Health50 pickup restores 50, taking health from 10 to 60, and is destroyed within
        // one short step.
        Engine.Touch(body, potion.GetComponent<Collider>());
        Engine.Run(0.02f);
        Assert.Equal(60, health.currentHealth);
        Assert.True(potion == null);

        // Raising the maximum by 20 gives 120, and healing 100 from 60 stops at that cap.
        health.UpdateMaxHealth(20);
        health.Heal(100);
        Assert.Equal(120, health.currentHealth);
    }

    [Fact]
    public void DeathReloadsTheScene()
    {
        int builds = 0;
        PlayerHealth health = null;
        Load(() =>
        {
            builds++;
            health = Health(Obj("Player", "Player"));
        });
        Engine.Run(0.1f);
        PlayerHealth first = health;
        // 150 damage exceeds full health. The reload reruns the build callback, so builds reaches
        // 2, the old component is destroyed, and a fresh one starts at 100.
        first.TakeDamage(150);
        Engine.Run(0.02f);
        Assert.Equal(2, builds);
        Assert.True(first == null);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(100, health.maxHealth);
    }
}
