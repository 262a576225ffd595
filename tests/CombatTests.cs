/*
 * Runs the player's weapons through the Engine and Level helpers and checks what the game scripts
 * must do: aim and show the line of the active gun, fire single, burst and shotgun weapons on
 * release, turn toward a near enemy, hold back shots during the start delay and cooldown, apply
 * bought and critical damage, and show floating damage numbers. Each test builds its scene inside
 * Load, advances simulated time with Engine.Run and triggers collisions with Engine.Touch, so
 * every assertion is timed against the seconds that have passed.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Level;

public class CombatTests
{
    /// <summary>
    /// The tint the tests expect on a weapon's images while it cannot fire; Color has no Equals
    /// override, so Assert.Equal compares the four fields and the scripts must set exactly these
    /// values.
    /// </summary>
    static readonly Color Apagado = new Color(0.604f, 0.459f, 0.459f, 0.784f);

    [Fact]
    public void AttackStickAimsAndShowsTheLineOfTheFirstActiveWeapon()
    {
        PlayerController player = null;
        Shoot hidden = null, held = null;
        JoystickAtaque stick = null;
        Load(() =>
        {
            player = Player();
            ComprarDaño shop = Shop();
            hidden = Gun(player.transform, shop);
            held = Gun(player.transform, shop);
            // Deactivating the first gun makes the second one the stick's first active weapon, the
            // only one whose line the asserts below expect to show.
            hidden.gameObject.SetActive(false);
            stick = AttackStick(player.transform, hidden, held);
            var rotator = player.gameObject.AddComponent<PlayerRotator>();
            Engine.Set(rotator, "_rotationJoystick", stick);
            Engine.Set(rotator, "shootScripts", new System.Collections.Generic.List<Shoot> { hidden, held });
        });
        Engine.Run(0.1f);
        Drag(stick, 100f, 0f);
        Engine.Run(0.1f);
        // A drag of (100, 0) is expected to turn the player to a yaw of 180 degrees, checked to
        // one decimal place.
        Assert.Equal(180f, player.transform.eulerAngles.y, 1);
        Assert.True(held.lineObject.GetComponent<MeshRenderer>().enabled);
        Assert.False(hidden.lineObject.GetComponent<MeshRenderer>().enabled);

        // Releasing the stick must hide the aim line again.
        Release(stick, 100f, 0f);
        Engine.Run(0.1f);
        Assert.False(held.lineObject.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void ReleaseFiresSingleBurstAndShotgunWeapons()
    {
        PlayerController player = null;
        Shoot single = null, burst = null, shotgun = null;
        JoystickAtaque stick = null;
        Load(() =>
        {
            player = Player();
            ComprarDaño shop = Shop();
            single = Gun(player.transform, shop);
            burst = Gun(player.transform, shop, 3);
            shotgun = Gun(player.transform, shop, 3, escopeta: true);
            stick = AttackStick(player.transform, single, burst, shotgun);
        });
        Engine.Run(1f);
        Drag(stick, 100f, 300f);
        Release(stick, 100f, 300f);
        // One shot each from the single and burst guns plus three shotgun pellets gives five
        // bullets at once.
        Assert.Equal(5, Count("bulletPlayer"));
        // Skip(2) drops the first two bullets found, so the other three must be the shotgun
        // pellets, whose absolute yaw off the z axis must round to 10, 0 and 10 degrees.
        var fan = GameObject.FindGameObjectsWithTag("bulletPlayer").Skip(2)
            .Select(b => Mathf.Abs(Mathf.Atan2(b.transform.forward.x, b.transform.forward.z) * Mathf.Rad2Deg)).ToArray();
        Assert.Equal(new[] { 10f, 0f, 10f }, fan.Select(a => (float)System.Math.Round(a)));
        // No new bullet within 0.15 s, but by 0.45 s the burst gun's two remaining shots must have
        // come, giving seven.
        Engine.Run(0.15f);
        Assert.Equal(5, Count("bulletPlayer"));
        Engine.Run(0.3f);
        Assert.Equal(7, Count("bulletPlayer"));
        Engine.Run(0.1f);
        GameObject first = GameObject.FindGameObjectsWithTag("bulletPlayer")[0];
        // After 1.1 s the first bullet must be past z = 5 with its renderer switched off.
        Assert.True(first.transform.position.z > 5f);
        Assert.False(first.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void ReleaseAtTheCentreTurnsToACloseEnemyFirst()
    {
        PlayerController player = null;
        JoystickAtaque stick = null;
        Load(() =>
        {
            player = Player();
            stick = AttackStick(player.transform, Gun(player.transform, Shop()));
            // Only the enemy 5 units along +x should be chosen; the one at -20 must be ignored.
            Obj("Zombie", "Enemy", new Vector3(5f, 0f, 0f));
            Obj("Lejano", "Enemy", new Vector3(-20f, 0f, 0f));
        });
        Engine.Run(1f);
        Drag(stick, 100f, 100f);
        Release(stick);
        // A yaw of 90 degrees faces +x, and the bullet's velocity must point along +x as well.
        Assert.Equal(90f, player.transform.eulerAngles.y, 1);
        GameObject bullet = GameObject.FindGameObjectWithTag("bulletPlayer");
        Assert.Equal(1f, bullet.GetComponent<Rigidbody>().velocity.normalized.x, 3);
    }

    [Fact]
    public void StartDelayAndCooldownBlockFiringAndTintTheImages()
    {
        Shoot gun = null;
        Load(() => gun = Gun(Player().transform, Shop()));
        // At 0.5 s the start delay still blocks firing; by 0.9 s it must have ended.
        Engine.Run(0.5f);
        gun.ShootBullet();
        Assert.Equal(0, Count("bulletPlayer"));
        Assert.Equal(Apagado, gun.image1.GetComponent<Image>().color);

        Engine.Run(0.4f);
        Assert.NotEqual(Apagado, gun.image2.GetComponent<Image>().color);
        // Two calls in one frame give one bullet: the first starts the cooldown that blocks the
        // second and tints image2.
        gun.ShootBullet();
        gun.ShootBullet();
        Assert.Equal(1, Count("bulletPlayer"));
        Assert.Equal(Apagado, gun.image2.GetComponent<Image>().color);

        // After another 1.05 s the cooldown must be over.
        Engine.Run(1.05f);
        gun.ShootBullet();
        Assert.Equal(2, Count("bulletPlayer"));
    }

    [Fact]
    public void BulletDealsBoughtDamageOnceThenStopsAndIsRemoved()
    {
        Shoot gun = null;
        ComprarDaño shop = null;
        GhostHealth ghost = null;
        Load(() =>
        {
            PlayerController player = Player();
            shop = Shop();
            gun = Gun(player.transform, shop);
            ghost = Add<GhostHealth>("Fantasma", "Enemy", new Vector3(0f, 0f, 5f));
            ghost.gameObject.AddComponent<SphereCollider>();
            ghost.maxHealth = 1000;
            ghost.healthText = Text();
        });
        Engine.Run(1f);
        // Ten points spent through ten clicks of the shop button raise the damage the bullet
        // deals.
        shop.playerLevels.PuntosDeVentaja = 10;
        for (int i = 0; i < 10; i++) shop.GetComponent<Button>().onClick.Invoke();
        gun.ShootBullet();
        Engine.Run(0.05f);
        GameObject bullet = GameObject.FindGameObjectWithTag("bulletPlayer");
        Engine.Touch(bullet.GetComponent<Collider>(), ghost.GetComponent<Collider>());
        Engine.Touch(bullet.GetComponent<Collider>(), ghost.GetComponent<Collider>());
        // From 1000 health, 919 means 81 damage and 838 means 162, a critical hit at double
        // damage; the second Touch must not take health again.
        Assert.Contains(ghost.healthText.text, new[] { "919", "838" });
        Assert.False(bullet.GetComponent<Collider>().enabled);
        Assert.False(bullet.GetComponent<ParticleSystem>().isPlaying);

        // The bullet must still exist 2 s after the hit but be gone by 7 s.
        Engine.Run(2f);
        Assert.False(bullet == null);
        Engine.Run(5f);
        Assert.True(bullet == null);
    }

    [Fact]
    public void AboutOneBulletInTenIsCriticalAndDoubled()
    {
        GameObject prefab = null;
        Load(() => prefab = BulletPrefab());
        var damages = Enumerable.Range(0, 200).Select(i =>
        {
            // Each bullet gets a short step of simulated time before its private damageAmount is
            // read by reflection, so the field name here must match Bullet.
            var bullet = Object.Instantiate(prefab).GetComponent<Bullet>();
            Engine.Run(0.01f);
            return (int)typeof(Bullet).GetField("damageAmount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bullet);
        }).ToList();
        Assert.All(damages, d => Assert.Contains(d, new[] { 50, 100 }));
        // At one in ten, 200 bullets give about 20 criticals; 8 to 35 leaves room for random
        // spread.
        Assert.InRange(damages.Count(d => d == 100), 8, 35);
    }

    [Fact]
    public void DamageNumbersShowApartTurnYellowWhenCriticalAndFade()
    {
        ShowDamage numbers = null;
        Load(() => numbers = Numbers(Obj("Zombie").transform));
        Engine.Run(0.1f);
        numbers.DisplayDamage(50, false);
        numbers.DisplayDamage(100, true);
        // Resources.FindObjectsOfTypeAll also returns objects outside any scene, such as prefab
        // assets; the scene check keeps only the spawned texts.
        var texts = Resources.FindObjectsOfTypeAll<TextMeshProUGUI>().Where(t => t.gameObject.scene.IsValid()).ToArray();
        Assert.Equal(new[] { "-50", "-100" }, texts.Select(t => t.text));
        // Colors are compared through ToString, which rounds each channel to three decimals, so
        // tiny float differences don't fail the test.
        Assert.Equal(Color.white.ToString(), texts[0].color.ToString());
        Assert.Equal(new Color(251 / 255f, 1f, 40 / 255f).ToString(), texts[1].color.ToString());
        // Two numbers shown at once for the same target must be at least minimumDistance apart.
        Assert.True(Vector3.Distance(texts[0].transform.position, texts[1].transform.position) >= numbers.minimumDistance);
        Engine.Run(1.6f);
        // Both texts must have faded and been destroyed within 1.6 s.
        Assert.True(texts[0] == null && texts[1] == null);
    }
}
