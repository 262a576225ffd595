/*
 * Tests the enemies through the Level and Engine helpers: zombies that chase, attack and die, a
 * ghost that fires from range and dies to a grenade blast, and enemy projectiles that hit once and
 * then expire. Scenes are built inside Load, time advances with Engine.Run and collisions are
 * triggered with Engine.Touch, so each check is tied to the simulated time elapsed. The death
 * checks also verify that XP is granted once and that 0 to 3 coins drop.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static Level;

public class EnemyTests
{
    /// <summary>
    /// Builds a projectile tagged EnemyAttack with a body, collider, renderer and an EnemyBullet
    /// whose particlesSystem is set, then turns it into a prefab for the ghost or the test to
    /// spawn.
    /// </summary>
    static GameObject Projectile()
    {
        GameObject shot = Obj("Proyectil", "EnemyAttack");
        shot.AddComponent<Rigidbody>();
        shot.AddComponent<SphereCollider>();
        shot.AddComponent<MeshRenderer>();
        shot.AddComponent<EnemyBullet>().particlesSystem = shot.AddComponent<ParticleSystem>();
        return Engine.MakePrefab(shot);
    }

    [Fact]
    public void ZombieChasesAttacksAndDiesOnceGivingXpAndCoins()
    {
        PlayerController player = null;
        Enemigo zombie = null, idle = null, still = null;
        Load(() =>
        {
            player = Player();
            // Three zombies: one 6 units along +z to chase, one at -15 out of reach, and one at
            // the origin that must start its attack at once.
            zombie = Zombie(player.transform, new Vector3(0f, 0f, 6f));
            idle = Zombie(player.transform, new Vector3(0f, 0f, -15f));
            still = Zombie(player.transform, Vector3.zero);
        });
        Engine.Run(0.5f);
        Assert.True(still.GetComponent<Animator>().GetBool("Ataque"));
        // Within 0.5 s the chasing zombie must have moved from z = 6 to about 4.5.
        Assert.InRange(zombie.transform.position.z, 4.3f, 4.7f);
        // Steps at 60 frames a second for up to 5 s until the attack sphere turns on.
        for (int i = 0; i < 300 && !zombie.attackSphere.activeSelf; i++) Engine.Run(1f / 60f);
        Assert.True(zombie.attackSphere.activeSelf);
        Assert.True(Vector3.Distance(zombie.transform.position, player.transform.position) < 1.4f);
        Engine.Touch(player.GetComponent<Collider>(), zombie.attackSphere.GetComponent<Collider>());
        // One hit from the attack sphere must bring the player's health to 90.
        Assert.Equal(90, player.GetComponent<PlayerHealth>().currentHealth);
        // The far zombie must not have moved at all.
        Assert.Equal(-15f, idle.transform.position.z);

        var health = zombie.GetComponent<ZombieHealth>();
        // 60 damage alone must not kill; after the next two hits the zombie must be dying with its
        // attack sphere off.
        health.TakeDamage(60, false);
        Assert.False(zombie.GetComponent<Animator>().GetBool("Die"));
        health.TakeDamage(60, true);
        health.TakeDamage(60, false);
        Assert.True(zombie.GetComponent<Animator>().GetBool("Die"));
        Assert.False(zombie.attackSphere.activeSelf);
        Engine.Run(1.5f);
        Assert.True(zombie == null);
        // Exactly 50 XP means the kill was rewarded once despite the extra hit.
        Assert.Equal(50, player.GetComponent<PlayerLevels>().ExperienciaActual);
        Assert.InRange(Count("Money"), 0, 3);
    }

    [Fact]
    public void GhostFiresWithinSixShowsItsBarAndDiesOnceToAGrenadeBlast()
    {
        PlayerController player = null;
        EnemyGhost ghost = null;
        GhostHealth health = null;
        Collider blast = null;
        Load(() =>
        {
            player = Player();
            ghost = Add<EnemyGhost>("Fantasma", "Enemy", new Vector3(0f, 0f, 8f));
            ghost.gameObject.AddComponent<SphereCollider>();
            ghost.gameObject.AddComponent<NavMeshAgent>();
            ghost.gameObject.AddComponent<Animator>();
            ghost.jugadorTransform = player.transform;
            ghost.positionAtack = ghost.puntoInstanciacion = ghost.transform;
            ghost.objetoAtaquePrefab = Projectile();
            ghost.moneyPrefab = CoinPrefab();
            ghost.expPorKill = 30;
            health = ghost.gameObject.AddComponent<GhostHealth>();
            health.enemyGhost = ghost;
            health.healthText = Text();
            health.barraDeVida = Obj("Barra", parent: ghost.transform);
            blast = Add<SphereCollider>("Radio", "Granada");
        });
        // No projectile by 0.6 s, one by 1.1 s, flying toward the player along -z faster than 9
        // units per second.
        Engine.Run(0.6f);
        Assert.Null(Object.FindObjectOfType<EnemyBullet>());
        Engine.Run(0.5f);
        var shot = Object.FindObjectOfType<EnemyBullet>();
        Assert.True(shot.GetComponent<Rigidbody>().velocity.z < -9f);
        // The health bar stays hidden until the ghost is first hurt.
        Assert.False(health.barraDeVida.activeSelf);

        health.TakeDamage(30, false);
        Engine.Run(0.02f);
        Assert.True(health.barraDeVida.activeSelf);
        // 30 damage is expected to leave 70 on the health text.
        Assert.Equal("70", health.healthText.text);

        // Two touches with the Granada-tagged collider must start the death only once.
        Engine.Touch(ghost.GetComponent<Collider>(), blast);
        Engine.Touch(ghost.GetComponent<Collider>(), blast);
        Assert.True(ghost.GetComponent<Animator>().GetBool("Die"));
        Engine.Run(1.2f);
        Assert.True(ghost == null);
        // The ghost's expPorKill of 30, granted once.
        Assert.Equal(30, player.GetComponent<PlayerLevels>().ExperienciaActual);
        Assert.InRange(Count("Money"), 0, 3);
    }

    [Fact]
    public void EnemyProjectileHidesOnItsFirstHitAndGoesAfterThreeSeconds()
    {
        PlayerController player = null;
        GameObject prefab = null;
        Load(() =>
        {
            player = Player();
            prefab = Projectile();
        });
        Engine.Run(0.1f);
        GameObject shot = Object.Instantiate(prefab, new Vector3(0f, 0f, 1f), Quaternion.identity);
        Engine.Run(0.1f);
        Collider body = player.GetComponent<Collider>();
        // Two solid touches must cost the player 10 health only once.
        Engine.Touch(body, shot.GetComponent<Collider>(), solid: true);
        Engine.Touch(body, shot.GetComponent<Collider>(), solid: true);
        Assert.Equal(90, player.GetComponent<PlayerHealth>().currentHealth);
        Assert.False(shot.GetComponent<MeshRenderer>().enabled);
        Assert.False(shot.GetComponent<ParticleSystem>().isPlaying);
        // The shot must still exist 2.8 s after spawning and be gone by 3.1 s.
        Engine.Run(2.7f);
        Assert.False(shot == null);
        Engine.Run(0.3f);
        Assert.True(shot == null);
    }
}
