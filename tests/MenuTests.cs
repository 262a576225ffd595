/*
 * Exercises menu buttons, weapon pickups and the camera. Each test wires scripts to buttons or
 * colliders inside Level.Load, then clicks or touches and checks which objects are active, the
 * time scale, and positions. The menu test uses a delayed destroy to show whether scaled time is
 * running, and a build counter to detect a scene reload.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Level;

public class MenuTests
{
    /// <summary>
    /// Creates a button named after the script type, adds that script to the same object, and
    /// returns both.
    /// </summary>
    static Button Boton<T>(out T script) where T : Component
    {
        Button button = Add<Button>(typeof(T).Name);
        script = button.gameObject.AddComponent<T>();
        return button;
    }

    [Fact]
    public void MenusPauseSwapAndRestart()
    {
        int builds = 0;
        Button open = null, swap = null, restart = null;
        GameObject pausa = null, ventajas = null, bala = null;
        Load(() =>
        {
            builds++;
            pausa = Obj("MenuPausa");
            ventajas = Obj("MenuVentajas");
            // Both menus start hidden.
            ventajas.SetActive(false);
            pausa.SetActive(false);
            open = Boton(out OpenMenu menu);
            menu.objectToToggle = pausa;
            swap = Boton(out ControlMenuVentajas control);
            control.menuPausa = pausa;
            control.menuVentajas = ventajas;
            restart = Boton(out RestartScene reinicio);
            reinicio.pauseMenu = pausa;
            bala = Obj("Bala");
        });
        Engine.Run(0.1f);
        // The delayed destroy acts as a probe: it fires only after 0.5 seconds of scaled time.
        Object.Destroy(bala, 0.5f);
        // Opening the menu pauses the game: the menu shows and the time scale becomes 0. A full
        // second later, the delayed destroy still has not fired.
        open.onClick.Invoke();
        Assert.True(pausa.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Engine.Run(1f);
        Assert.False(bala == null);

        // The swap button toggles between the two menus. The first click shows the perk menu and
        // hides the pause menu; the second click shows the pause menu again.
        swap.onClick.Invoke();
        Assert.True(ventajas.activeSelf);
        Assert.False(pausa.activeSelf);
        swap.onClick.Invoke();
        Assert.True(pausa.activeSelf);

        // Opening again closes the menu and restores a time scale of 1. The next 0.6 seconds
        // exceed the 0.5 delay, so the object is destroyed.
        open.onClick.Invoke();
        Assert.False(pausa.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Engine.Run(0.6f);
        Assert.True(bala == null);

        // Restarting with the menu open hides it, restores the time scale and reloads scene 0,
        // which reruns the build (builds reaches 2). The local variable shown keeps the first
        // build's menu, because the reload reassigns pausa.
        open.onClick.Invoke();
        GameObject shown = pausa;
        restart.onClick.Invoke();
        Assert.False(shown.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2, builds);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void WeaponPickupEquipsItsWeaponAndTheButtonsSwitch()
    {
        CogerArmas armas = null;
        ActivarArmaPersonaje pickup = null;
        BotonActivarArma boton = null;
        PlayerWeapons weapons = null;
        Collider player = null;
        Load(() =>
        {
            player = Add<CapsuleCollider>("Player", "Player");
            armas = Add<CogerArmas>("Armas");
            armas.armas = new[] { Obj("Pistola"), Obj("Rifle"), Obj("Escopeta") };
            weapons = armas.gameObject.AddComponent<PlayerWeapons>();
            weapons.weapons = new System.Collections.Generic.List<GameObject>(armas.armas);
            Boton(out boton).gameObject.SetActive(false);
            boton.numeroArma = 0;
            pickup = Add<ActivarArmaPersonaje>("Recoger");
            pickup.gameObject.AddComponent<BoxCollider>();
            pickup.boton = boton.gameObject;
            pickup.numeroArma = 2;
        });
        Engine.Run(0.1f);
        // Every weapon is inactive after start-up.
        Assert.All(armas.armas, a => Assert.False(a.activeSelf));
        // Touching pickup number 2 activates only the third weapon, reveals the hidden button, and
        // destroys the pickup within 0.05 seconds.
        Engine.Touch(player, pickup.GetComponent<Collider>());
        Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(armas.armas, a => a.activeSelf));
        Assert.True(boton.gameObject.activeSelf);
        Engine.Run(0.05f);
        Assert.True(pickup == null);

        var button = boton.GetComponent<Button>();
        // The test adds this listener itself; the click then leaves only weapon 0 active.
        button.onClick.AddListener(boton.ActivarArma);
        button.onClick.Invoke();
        Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(armas.armas, a => a.activeSelf));
        // SelectWeapon likewise leaves only the given weapon active.
        weapons.SelectWeapon(armas.armas[1]);
        Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(armas.armas, a => a.activeSelf));
    }

    [Fact]
    public void CameraFollowsKeepsItsRotationAndPullsThePlayerFromTheEdge()
    {
        CameraFollow follow = null;
        Transform player = null, sign = null;
        Load(() =>
        {
            player = Obj("Player", "Player").transform;
            follow = Add<Camera>("Camara", "MainCamera", new Vector3(0f, 2f, -5f)).gameObject.AddComponent<CameraFollow>();
            follow.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
            follow.jugador = player;
            sign = Add<LogicaseguiCamara>("Cartel").transform;
        });
        Engine.Run(0.1f);
        // The camera starts at (0, 2, -5) with the player at the origin. Moving the player to (3,
        // 0, 3) should bring the camera to (3, 2, -2) within 3 seconds, keeping the offset and the
        // 30 degree pitch. The sign's forward must match the camera's forward.
        player.position = new Vector3(3f, 0f, 3f);
        Engine.Run(3f);
        Assert.Equal(new Vector3(3f, 2f, -2f), follow.transform.position);
        Assert.Equal(30f, follow.transform.eulerAngles.x, 2);
        Assert.Equal(follow.transform.forward, sign.forward);

        // After a jump to x 40 and one 60 fps frame, the player must project to the horizontal
        // centre of the view, slightly above the middle, at an unchanged height.
        player.position = new Vector3(40f, 0f, 3f);
        Engine.Run(1f / 60f);
        Vector3 enVista = Camera.main.WorldToViewportPoint(player.position);
        Assert.Equal(0.5f, enVista.x, 3);
        Assert.InRange(enVista.y, 0.45f, 0.6f);
        Assert.Equal(0f, player.position.y);
    }
}
