// The start: does Unity's part on the engine stand-in (stubs/). It builds a small level from the
// game's own scripts, with their references set as the inspector would, then plays it: feeds the
// sticks and makes colliders that meet touch. Art is blank: no meshes, empty sprites, silent clips.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// The position is set before the parent, and the parent setter keeps the world position, so
    /// the position given is always in world space.
    /// </summary>
    static GameObject Obj(string name, string tag = "Untagged", Vector3 position = default, Transform parent = null)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    static TextMeshProUGUI Text(Transform hud) => Obj("Texto", parent: hud).AddComponent<TextMeshProUGUI>();
    static Image Bar(Transform hud) => Obj("Barra", parent: hud).AddComponent<Image>();

    /// <summary>
    /// The background is 200 by 200 and centred at (x, 200) in screen pixels; Main presses and
    /// drags around these centres.
    /// </summary>
    static T Stick<T>(Transform canvas, float x) where T : Component
    {
        GameObject stick = Obj(typeof(T).Name, parent: canvas);
        // This is added beside the object's own Transform, which stays first, so stick.transform
        // is not this RectTransform.
        var background = stick.AddComponent<RectTransform>();
        background.position = new Vector3(x, 200f, 0f);
        background.sizeDelta = new Vector2(200f, 200f);
        T component = stick.AddComponent<T>();
        Engine.Set(component, "background", background);
        Engine.Set(component, "handle", Obj("Handle", parent: stick.transform).AddComponent<RectTransform>());
        return component;
    }

    static GameObject Prefab(string name, string tag = "Untagged") => Engine.MakePrefab(Obj(name, tag));

    static void BuildLevel()
    {
        Transform hud = Obj("Canvas").transform;
        hud.gameObject.AddComponent<Canvas>();
        FixedJoystick moveStick = Stick<FixedJoystick>(hud, 200f);
        JoystickAtaque attackStick = Stick<JoystickAtaque>(hud, 1700f);
        Obj("pasos").AddComponent<ParticleSystem>();

        GameObject player = Obj("Player", "Player");
        player.AddComponent<Animator>();
        var controller = player.AddComponent<PlayerController>();
        Engine.Set(controller, "_joystick", moveStick);
        Engine.Set(controller, "_baseMoveSpeed", 5f);
        controller._moveSpeed = 5f;
        var health = player.AddComponent<PlayerHealth>();
        health.healthBarImage = Bar(hud);
        health.healthText = Text(hud);
        var levels = player.AddComponent<PlayerLevels>();
        levels.barraExperiencia = Bar(hud);
        levels.nivelTexto = Text(hud);
        levels.puntosDeVentajaTexto = Text(hud);
        player.AddComponent<PlayerMoney>().moneyText = Text(hud);
        player.AddComponent<NumeroDeGranadas>().textoGranadas = Text(hud);

        GameObject camera = Obj("Main Camera", "MainCamera", new Vector3(0f, 2f, -5f));
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>().jugador = player.transform;

        var ventajas = Obj("Ventajas").AddComponent<Ventajas>();
        // PlayerLevels and Ventajas already exist here. The perk button's Awake looks both up with
        // FindObjectOfType and only logs an error when either is missing.
        GameObject perkButton = Obj("ComprarDaño", parent: hud);
        perkButton.AddComponent<Button>();
        var shop = perkButton.AddComponent<ComprarDaño>();
        // This must be set before Start runs, or Start wires no click listener.
        shop.puntosInvertidosTexto = Text(hud);

        GameObject gun = Obj("Pistola", parent: player.transform);
        var shoot = gun.AddComponent<Shoot>();
        shoot.bullet = Prefab("Bala", "bulletPlayer");
        shoot.bullet.AddComponent<Bullet>();
        shoot.bullet.AddComponent<BoxCollider>();
        shoot.bullet.AddComponent<Rigidbody>();
        shoot.bullet.AddComponent<MeshRenderer>();
        shoot.spawnPoint = Obj("Cañon", position: new Vector3(0f, 0f, 1f), parent: gun.transform).transform;
        shoot.shootingEffectPrefab = Prefab("Fogonazo");
        shoot.lineObject = Obj("Linea", parent: gun.transform);
        shoot.lineObject.AddComponent<MeshRenderer>();
        shoot.image1 = Bar(hud).gameObject;
        shoot.image2 = Bar(hud).gameObject;
        shoot.numBalas = 1;
        shoot.comprarDañoScript = shop;
        shoot.ventajas = ventajas;
        attackStick.player = player.transform;
        // The attack stick and the rotator share the one Shoot.
        Engine.Set(attackStick, "shootScripts", new List<Shoot> { shoot });
        var rotator = player.AddComponent<PlayerRotator>();
        Engine.Set(rotator, "_rotationJoystick", attackStick);
        Engine.Set(rotator, "shootScripts", new List<Shoot> { shoot });

        GameObject zombie = Obj("Zombie", "Enemy", new Vector3(6f, 0f, 6f));
        zombie.AddComponent<BoxCollider>();
        zombie.AddComponent<NavMeshAgent>();
        zombie.AddComponent<Animator>();
        zombie.AddComponent<AudioSource>();
        var enemigo = zombie.AddComponent<Enemigo>();
        enemigo.jugadorTransform = player.transform;
        // This is parented to the zombie at its own position and starts inactive. Play never lets
        // it touch its zombie.
        enemigo.attackSphere = Obj("AttackSphere", "Ataquezombie", zombie.transform.position, zombie.transform);
        enemigo.attackSphere.AddComponent<SphereCollider>();
        enemigo.attackSphere.SetActive(false);
        enemigo.moneyPrefab = Prefab("Moneda", "Money");
        enemigo.moneyPrefab.AddComponent<MoneyAttraction>();
        enemigo.moneyPrefab.AddComponent<SphereCollider>();
        enemigo.moneyPrefab.AddComponent<Rigidbody>();
        enemigo.moneyPrefab.AddComponent<MeshRenderer>();
        enemigo.granadaPrefab = Prefab("Granada", "GranadaItem");
        enemigo.granadaPrefab.AddComponent<SphereCollider>();
        enemigo.granadaPrefab.AddComponent<Rigidbody>();
        enemigo.puntoInstanciacion = zombie.transform;
        enemigo.expPorKill = 60;
        zombie.AddComponent<ZombieHealth>().enemigo = enemigo;
    }

    /// <summary>
    /// These are pairs that have already touched, kept for the whole run. A pair touches once, even
    /// if it parts and meets again.
    /// </summary>
    static readonly HashSet<(Collider, Collider)> touched = new HashSet<(Collider, Collider)>();

    // Unity's physics part: colliders that meet touch once.
    static void Play(float seconds)
    {
        // The loop runs in fixed steps of 1/60 s.
        for (float t = 0f; t < seconds; t += 1f / 60f)
        {
            Engine.Run(1f / 60f);
            // IsValid drops destroyed objects and assets. Inactive objects and disabled colliders
            // are left out too.
            Collider[] colliders = Resources.FindObjectsOfTypeAll<Collider>()
                .Where(c => c.gameObject.scene.IsValid() && c.gameObject.activeInHierarchy && c.enabled).ToArray();
            // An object's own parts (the zombie and its attack sphere) never touch each other.
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Transform a = colliders[i].transform, b = colliders[j].transform;
                    // Only a direct parent and child are kept apart, so a grandchild would still
                    // touch. Centres closer than 1 unit count as meeting.
                    if (a != b && a.parent != b && b.parent != a && Vector3.Distance(a.position, b.position) < 1f
                        && touched.Add((colliders[i], colliders[j])))
                        Engine.Touch(colliders[i], colliders[j]);
                }
        }
    }

    static void Main()
    {
        // A fixed seed makes every run play out the same.
        Engine.Seed(7);
        Engine.RegisterScene(0, BuildLevel);
        SceneManager.LoadScene(0);
        var moveStick = Object.FindObjectOfType<FixedJoystick>();
        var attackStick = Object.FindObjectOfType<JoystickAtaque>();
        // This is the move stick's centre, where its background was placed.
        var centre = new PointerEventData { position = new Vector2(200f, 200f) };

        Play(1f);
        moveStick.OnPointerDown(centre);
        // The drag goes 100 pixels right of the centre, half the background's width.
        moveStick.OnDrag(new PointerEventData { position = new Vector2(300f, 200f) });
        Play(1f);
        moveStick.OnPointerUp(centre);
        // This makes at most three taps and stops early once no active Enemy-tagged object is
        // left.
        for (int shot = 0; shot < 3 && GameObject.FindGameObjectWithTag("Enemy") != null; shot++)
        {
            // The press and release both land at the attack stick's centre, making a tap with no
            // drag.
            var aim = new PointerEventData { position = new Vector2(1700f, 200f) };
            attackStick.OnPointerDown(aim);
            attackStick.OnPointerUp(aim);
            Play(1.1f);
        }
        Play(6f);

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        var levels = player.GetComponent<PlayerLevels>();
        Debug.Log($"Player at {player.transform.position}, health {player.GetComponent<PlayerHealth>().currentHealth}, " +
            $"level {levels.NivelDelJugador}, XP {levels.ExperienciaActual}, money {player.GetComponent<PlayerMoney>().totalMoney}, " +
            $"enemies left {GameObject.FindGameObjectsWithTag("Enemy").Length}");
    }
}
