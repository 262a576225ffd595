/*
 * Tests the two player movement scripts, the joystick, and the player's reactions to hits and
 * falls. Sticks from Level are 200 wide and centred at (100, 100), so each drag target is an
 * offset from that centre. Positions are read after whole seconds of engine time, which turns
 * distances into speeds in units per second.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Level;

public class MovementTests
{
    [Fact]
    public void StickMovesAndTurnsThePlayerAtThePerkSpeed()
    {
        PlayerController controller = null;
        ComprarVelocidad perk = null;
        Load(() =>
        {
            controller = Player();
            perk = Add<Button>("Velocidad").gameObject.AddComponent<ComprarVelocidad>();
            perk.ventajas = Add<Ventajas>("Ventajas");
            perk.playerLevels = controller.GetComponent<PlayerLevels>();
            perk.textNivelVelocidad = Text();
            Engine.Set(controller, "comprarVelocidadScript", perk);
        });
        // The stick is found by type because Player creates it internally.
        var stick = Object.FindObjectOfType<FixedJoystick>();
        Engine.Run(0.1f);
        // Dragging to (300, 100) is full deflection to the right. After one second at base speed
        // 5, the player should be near x 5 and facing a yaw near 90 degrees. Speed should read 1,
        // and the moving flag, footstep audio and pasos particles should all be on.
        Drag(stick, 300f, 100f);
        Engine.Run(1f);

        Transform player = controller.transform;
        Assert.InRange(player.position.x, 4.8f, 5.2f);
        Assert.InRange(player.eulerAngles.y, 85f, 95f);
        Animator animator = controller.GetComponent<Animator>();
        Assert.Equal(1f, animator.GetFloat("Speed"), 3);
        Assert.True(animator.GetBool("IsMoving"));
        Assert.True(controller.GetComponent<AudioSource>().isPlaying);
        Assert.True(GameObject.Find("pasos").GetComponent<ParticleSystem>().isPlaying);

        // One perk point buys one speed level. A second of full deflection then covers about 6
        // units instead of 5.
        perk.playerLevels.PuntosDeVentaja = 1;
        perk.GetComponent<Button>().onClick.Invoke();
        float before = player.position.x;
        Engine.Run(1f);
        Assert.InRange(player.position.x - before, 5.8f, 6.2f);

        // Releasing the stick turns off the moving flag, the footstep audio and the particles
        // within 0.1 seconds.
        Release(stick);
        Engine.Run(0.1f);
        Assert.False(animator.GetBool("IsMoving"));
        Assert.False(controller.GetComponent<AudioSource>().isPlaying);
        Assert.False(GameObject.Find("pasos").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void PlayerMovementRunsAlongItsFacingAndFallsInTheAir()
    {
        PlayerMovement movement = null;
        Joystick stick = null;
        Load(() =>
        {
            stick = Stick<Joystick>();
            GameObject player = Obj("Player", "Player");
            player.AddComponent<Animator>();
            movement = player.AddComponent<PlayerMovement>();
            movement.joystick = stick;
        });
        Engine.Run(0.1f);
        // Dragging straight up is full forward, so the player covers about 5 units along z in a
        // second. With no ground below, it also falls below -1 and has its running flag set.
        Drag(stick, 100f, 300f);
        Engine.Run(1f);

        Vector3 position = movement.transform.position;
        Assert.InRange(position.z, 4.5f, 5.2f);
        Assert.True(position.y < -1f);
        Assert.True(movement.GetComponent<Animator>().GetBool("IsRunning"));

        // Once the character controller reports grounded, the height stays the same across a
        // half-second interval.
        movement.GetComponent<CharacterController>().isGrounded = true;
        Engine.Run(0.1f);
        float y = movement.transform.position.y;
        Engine.Run(0.5f);
        Assert.Equal(y, movement.transform.position.y, 3);
    }

    [Fact]
    public void JoystickKeepsToItsAxisWithinTheUnitCircleAndRestsOnRelease()
    {
        Joystick stick = null;
        Load(() => stick = Stick<Joystick>());
        Engine.Run(0.1f);
        // A drag far outside the background is clamped to the unit circle, giving a magnitude of
        // 1.
        Drag(stick, 400f, 400f);
        Assert.Equal(1f, new Vector2(stick.Horizontal, stick.Vertical).magnitude, 3);

        // axisOptions is private. With the horizontal axis only, an offset of 50 reads 0.5 and the
        // vertical part is forced to 0.
        Engine.Set(stick, "axisOptions", AxisOptions.Horizontal);
        Drag(stick, 150f, 400f);
        Assert.Equal(0.5f, stick.Horizontal, 3);
        Assert.Equal(0f, stick.Vertical);

        // Release returns the axis to 0.
        Release(stick);
        Assert.Equal(0f, stick.Horizontal);
    }

    [Fact]
    public void EnemyHitsPushThePlayerBackFading()
    {
        PlayerController player = null;
        Collider attack = null, zombieHead = null;
        Load(() =>
        {
            player = Player();
            attack = Add<BoxCollider>("Golpe", "EnemyAttack", new Vector3(0f, 0f, 1f));
            zombieHead = Add<SphereCollider>("Cabeza", "AtaquezombieBebe", new Vector3(-1f, 0f, 0f));
        });
        Engine.Run(0.1f);
        // An EnemyAttack hit from z 1, in front of the player, pushes it back along -z with a
        // fading push. The player is near -1.85 after a quarter second and settles near -2.5 after
        // 0.75 seconds.
        Engine.Touch(player.GetComponent<Collider>(), attack, solid: true);
        Engine.Run(0.25f);
        float halfway = player.transform.position.z;
        Engine.Run(0.5f);
        Assert.InRange(halfway, -2f, -1.7f);
        Assert.InRange(player.transform.position.z, -2.6f, -2.4f);

        // An AtaquezombieBebe contact kept one unit to the player's -x side, through a staying
        // contact, pushes the player about 2.5 along +x in half a second.
        zombieHead.transform.position = player.transform.position + new Vector3(-1f, 0f, 0f);
        Engine.Stay(player.GetComponent<Collider>(), zombieHead);
        Engine.Run(0.5f);
        Assert.InRange(player.transform.position.x, 2.4f, 2.6f);
    }

    [Fact]
    public void DeadZoneReturnsThePlayerToTheLastCheckpointWithDamage()
    {
        PlayerController player = null;
        Collider checkpoint = null, deadZone = null;
        Load(() =>
        {
            player = Player();
            checkpoint = Add<BoxCollider>("Checkpoint", "Checkpoint", new Vector3(5f, 0f, 5f));
            deadZone = Add<BoxCollider>("Vacio", "DeadZone", new Vector3(20f, -5f, 0f));
        });
        Engine.Run(0.1f);
        Collider body = player.GetComponent<Collider>();

        // Hitting the dead zone before any checkpoint only logs an error and costs no health.
        Engine.Touch(body, deadZone);
        Assert.Contains("Error: No hay un último checkpoint registrado.", Engine.Log);
        Assert.Equal(100, player.GetComponent<PlayerHealth>().currentHealth);

        // After the checkpoint at (5, 0, 5) is touched, the dead zone moves the player there and
        // takes 20 health (100 to 80). The collider is left enabled.
        Engine.Touch(body, checkpoint);
        player.transform.position = new Vector3(20f, -5f, 0f);
        Engine.Touch(body, deadZone);
        Assert.Equal(new Vector3(5f, 0f, 5f), player.transform.position);
        Assert.Equal(80, player.GetComponent<PlayerHealth>().currentHealth);
        Assert.True(body.enabled);
    }
}
