/*
 * Drives the grenade, barrel and landmine explosions through small levels built in code. Each test
 * builds its objects inside Level.Load and runs the clock briefly so start-up code can finish. It
 * then sets off the explosion with a collider touch or a button click. Assertions are placed just
 * before and just after the fuse and cleanup windows, measured in engine seconds, so the timing
 * values matter.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Level;

public class ExplosionTests
{
    /// <summary>
    /// Gives every explosion sound a one-second length instead of an empty clip.
    /// </summary>
    static AudioClip Clip() => new AudioClip { length = 1f };

    [Fact]
    public void GrenadesArePickedUpThrownAtTheNearestEnemyAndExplode()
    {
        PlayerController player = null;
        NumeroDeGranadas granadas = null;
        Collider item = null;
        Button boton = null;
        Load(() =>
        {
            player = Player();
            granadas = player.gameObject.AddComponent<NumeroDeGranadas>();
            granadas.textoGranadas = Text();
            item = Add<SphereCollider>("Item", "GranadaItem");
            // Two enemies are placed: the nearer one is 6 away along x and the farther one is 9
            // away along -z. A throw aimed at the nearest one must therefore turn the player to a
            // yaw of 90 degrees.
            Obj("Zombie", "Enemy", new Vector3(6f, 0f, 0f));
            Obj("Lejano", "Enemy", new Vector3(0f, 0f, -9f));

            GameObject granada = Obj("Granada");
            granada.AddComponent<Rigidbody>();
            granada.AddComponent<SphereCollider>();
            granada.AddComponent<MeshRenderer>();
            var logica = granada.AddComponent<Granada>();
            // The explosion and grenade templates go through Engine.MakePrefab. Spawned copies are
            // looked up by names such as Explosion(Clone).
            logica.explosionPrefab = Engine.MakePrefab(Obj("Explosion"));
            logica.explosionSound = Clip();
            logica.radioDeExplosion = Obj("Radio", "Granada", parent: granada.transform);
            // The blast radius child starts inactive; the test expects it to become active only
            // after the fuse ends.
            logica.radioDeExplosion.SetActive(false);
            var lanzar = (boton = Add<Button>("Lanzar")).gameObject.AddComponent<LanzarGranada>();
            lanzar.granadaPrefab = Engine.MakePrefab(granada);
            lanzar.spawnGranada = Obj("Mano", position: Vector3.forward, parent: player.transform).transform;
            lanzar.jugador = player.gameObject;
        });
        Engine.Run(0.1f);
        // Picking up the item raises the count to 1 and shows it as text. The item is deactivated
        // rather than destroyed.
        Engine.Touch(player.GetComponent<Collider>(), item);
        Assert.Equal(1, granadas.granadasObtenidas);
        Assert.Equal("1", granadas.textoGranadas.text);
        Assert.False(item.gameObject.activeSelf);

        // The first click spends the only grenade. The text drops to 0, the player turns toward
        // the enemy at x 6, and the thrown copy gets a velocity of 10 along x.
        boton.onClick.Invoke();
        Assert.Equal("0", granadas.textoGranadas.text);
        Assert.Equal(90f, player.transform.eulerAngles.y, 1);
        var thrown = Object.FindObjectOfType<Granada>();
        Assert.Equal(10f, thrown.GetComponent<Rigidbody>().velocity.x, 2);

        // With no grenades left, the second click only logs a warning. The prefab template also
        // holds a Granada, so the count filters on a valid scene to show that no second copy was
        // thrown.
        boton.onClick.Invoke();
        Assert.Contains("Warning: No tienes granadas disponibles.", Engine.Log);
        Assert.Single(Resources.FindObjectsOfTypeAll<Granada>(), g => g.gameObject.scene.IsValid());

        // The fuse ends between 2.9 and 3.05 seconds after the throw. At 3.05 the explosion
        // exists, its audio object is playing and the radius child is active. The grenade is
        // hidden and no longer collides, but it is not destroyed yet.
        Engine.Run(2.9f);
        Assert.Null(GameObject.Find("Explosion(Clone)"));
        Engine.Run(0.15f);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.True(GameObject.Find("ExplosionAudio").GetComponent<AudioSource>().isPlaying);
        Assert.True(GameObject.Find("Radio").activeSelf);
        Assert.False(thrown.GetComponent<MeshRenderer>().enabled);
        Assert.False(thrown.GetComponent<Collider>().enabled);
        // Within 5 more seconds the grenade is destroyed, which Unity's overloaded equality
        // reports as null.
        Engine.Run(5f);
        Assert.True(thrown == null);
    }

    [Fact]
    public void BarrelSetOffByABulletDamagesEnemiesWithinItsRadius()
    {
        ExplosiveBarrel barrel = null;
        GhostHealth near = null, far = null;
        Enemigo zombie = null;
        GameObject bullet = null;
        Load(() =>
        {
            barrel = Add<ExplosiveBarrel>("Barril");
            barrel.gameObject.AddComponent<BoxCollider>();
            barrel.gameObject.AddComponent<MeshRenderer>();
            barrel.explosionSound = Clip();
            // Enemies at distances 3 and 7, plus a zombie at 4, bound the blast radius: the test
            // expects 3 and 4 to be hit and 7 to be left untouched.
            near = Add<GhostHealth>("Cerca", "Enemy", new Vector3(3f, 0f, 0f));
            far = Add<GhostHealth>("Lejos", "Enemy", new Vector3(7f, 0f, 0f));
            foreach (GhostHealth ghost in new[] { near, far })
            {
                ghost.gameObject.AddComponent<SphereCollider>();
                ghost.healthText = Text();
            }
            // Zombie builds the full enemy; its player target sits 50 units away, outside the
            // blast.
            zombie = Zombie(Obj("Player", "Player", new Vector3(50f, 0f, 0f)).transform, new Vector3(0f, 0f, 4f));
            bullet = BulletPrefab();
        });
        Engine.Run(0.1f);
        // A live copy of the bullet template touches the barrel and sets it off within the same
        // step.
        GameObject shot = Object.Instantiate(bullet, Vector3.zero, Quaternion.identity);
        Engine.Touch(barrel.GetComponent<Collider>(), shot.GetComponent<Collider>());
        // The near ghost drops to 0 health and the far ghost stays at 100. The zombie gets its Die
        // flag. The barrel hides its renderer, plays its sound through a TempAudio object, and is
        // gone within 10 seconds.
        Assert.Equal("0", near.healthText.text);
        Assert.Equal("100", far.healthText.text);
        Assert.True(zombie.GetComponent<Animator>().GetBool("Die"));
        Assert.False(barrel.GetComponent<MeshRenderer>().enabled);
        Assert.True(GameObject.Find("TempAudio").GetComponent<AudioSource>().isPlaying);
        Engine.Run(10f);
        Assert.True(barrel == null);
    }

    [Fact]
    public void LandmineTrapGoesOffOnceForThePlayer()
    {
        ExplosionOnTrigger trap = null;
        PlayerHealth player = null;
        Load(() =>
        {
            player = Health(Obj("Player", "Player"));
            player.gameObject.AddComponent<CapsuleCollider>();
            trap = Add<ExplosionOnTrigger>("Mina");
            trap.gameObject.AddComponent<BoxCollider>();
            trap.gameObject.AddComponent<MeshRenderer>();
            trap.gameObject.AddComponent<AudioSource>();
            trap.explosionPrefab = Engine.MakePrefab(Obj("Explosion"));
            trap.explosionSound = Clip();
        });
        Engine.Run(0.1f);
        Collider mine = trap.GetComponent<Collider>();
        // The trap is touched twice, with its collider re-enabled in between. Exactly one
        // Explosion(Clone) must exist afterwards, so the test expects the second touch to be
        // ignored.
        Engine.Touch(player.GetComponent<Collider>(), mine);
        mine.enabled = true;
        Engine.Touch(player.GetComponent<Collider>(), mine);
        // Obj tags everything Untagged by default, so searching that tag finds the spawned clone.
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "Explosion(Clone)");
        // The trap plays the explosion clip through its own AudioSource, hides its renderer, and
        // is destroyed within 10 seconds.
        Assert.Same(trap.explosionSound, trap.GetComponent<AudioSource>().clip);
        Assert.True(trap.GetComponent<AudioSource>().isPlaying);
        Assert.False(trap.GetComponent<MeshRenderer>().enabled);
        Engine.Run(10f);
        Assert.True(trap == null);
    }
}
