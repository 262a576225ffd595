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
        PlayerLevels levels = null;
        FixedJoystick stick = null;
        Load(() =>
        {
            stick = Stick<FixedJoystick>();
            Add<ParticleSystem>("pasos");
            GameObject player = Obj("Player", "Player");
            player.AddComponent<Animator>();
            levels = Levels(player);
            perk = Add<Button>("Velocidad").gameObject.AddComponent<ComprarVelocidad>();
            perk.ventajas = Add<Ventajas>("Ventajas");
            perk.playerLevels = levels;
            perk.textNivelVelocidad = Text();
            controller = player.AddComponent<PlayerController>();
            Engine.Set(controller, "_joystick", stick);
            Engine.Set(controller, "_baseMoveSpeed", 5f);
            Engine.Set(controller, "comprarVelocidadScript", perk);
        });
        Engine.Run(0.1f);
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

        levels.PuntosDeVentaja = 1;
        perk.GetComponent<Button>().onClick.Invoke();
        float before = player.position.x;
        Engine.Run(1f);
        Assert.InRange(player.position.x - before, 5.8f, 6.2f);

        Release(stick);
        Engine.Run(0.1f);
        Assert.False(animator.GetBool("IsMoving"));
        Assert.False(controller.GetComponent<AudioSource>().isPlaying);
    }
}
