/*
 * Builds small test levels in code the way a scene would hold them. Load registers the build
 * callback as scene 0 and loads it, so a scene reload during a test runs the same callback again.
 * The other helpers create objects, fill public and private fields, and return the piece the test
 * drives. Builders such as Player, Gun, Zombie and AttackStick compose the smaller helpers. Test
 * parallelization is disabled because the time scale, the log, the seed and the loaded scene are
 * shared by every test.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds small levels on the engine stand-in, as a scene would hold them.</summary>
static class Level
{
    /// <summary>
    /// The time scale is reset first because a test that pauses leaves it at 0. The log is cleared
    /// so that Contains checks see only this test's messages. The fixed seed makes random choices
    /// repeat from run to run.
    /// </summary>
    public static void Load(Action build)
    {
        Time.timeScale = 1f;
        Engine.Log.Clear();
        Engine.Seed(1);
        Engine.RegisterScene(0, build);
        SceneManager.LoadScene(0);
    }

    public static GameObject Obj(string name, string tag = "Untagged", Vector3 position = default, Transform parent = null)
    {
        // The position is set before parenting, so callers pass world coordinates, as Gun does
        // when it places the muzzle at player.position + player.forward.
        var go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    public static T Add<T>(string name, string tag = "Untagged", Vector3 position = default) where T : Component =>
        Obj(name, tag, position).AddComponent<T>();

    /// <summary>
    /// Builds a one-component object and registers it through Engine.MakePrefab as a template for
    /// later instantiation.
    /// </summary>
    public static GameObject Prefab<T>(string name, string tag = "Untagged") where T : Component
    {
        GameObject go = Obj(name, tag);
        go.AddComponent<T>();
        return Engine.MakePrefab(go);
    }

    public static TextMeshProUGUI Text() => Add<TextMeshProUGUI>("Texto");
    public static Image Bar() => Add<Image>("Barra");

    /// <summary>A stick on an overlay canvas: background 200 wide at (100, 100) with its handle.</summary>
    public static T Stick<T>() where T : Component
    {
        // The background is 200 wide and centred at (100, 100). Its background and handle fields
        // are private, so Engine.Set writes them by name after both rect transforms exist.
        GameObject canvas = Obj("Canvas");
        canvas.AddComponent<Canvas>();
        GameObject stick = Obj("Stick", parent: canvas.transform);
        var background = stick.AddComponent<RectTransform>();
        background.position = new Vector3(100f, 100f, 0f);
        background.sizeDelta = new Vector2(200f, 200f);
        var handle = Obj("Handle", parent: stick.transform).AddComponent<RectTransform>();
        T component = stick.AddComponent<T>();
        Engine.Set(component, "background", background);
        Engine.Set(component, "handle", handle);
        return component;
    }

    public static PointerEventData At(float x, float y) => new PointerEventData { position = new Vector2(x, y) };

    /// <summary>
    /// Presses at the background centre, then drags to (x, y). Tests treat an offset of 100 as full
    /// deflection: Drag(stick, 300, 100) is full right, and an offset of 50 on one axis reads 0.5.
    /// </summary>
    public static void Drag(Component stick, float x, float y)
    {
        ((IPointerDownHandler)stick).OnPointerDown(At(100f, 100f));
        ((IDragHandler)stick).OnDrag(At(x, y));
    }

    /// <summary>
    /// Releases at the centre unless another point is given.
    /// </summary>
    public static void Release(Component stick, float x = 100f, float y = 100f) =>
        ((IPointerUpHandler)stick).OnPointerUp(At(x, y));

    public static PlayerLevels Levels(GameObject player)
    {
        var levels = player.AddComponent<PlayerLevels>();
        levels.barraExperiencia = Bar();
        levels.nivelTexto = Text();
        return levels;
    }

    public static PlayerHealth Health(GameObject player)
    {
        var health = player.AddComponent<PlayerHealth>();
        health.healthBarImage = Bar();
        health.healthText = Text();
        return health;
    }

    /// <summary>The player as the level holds it: move stick, footstep particles, health, levels.</summary>
    public static PlayerController Player(Vector3 position = default)
    {
        // The move stick and the footstep particle object named pasos are created before the
        // player; tests look pasos up by that name.
        FixedJoystick stick = Stick<FixedJoystick>();
        Add<ParticleSystem>("pasos");
        GameObject player = Obj("Player", "Player", position);
        player.AddComponent<Animator>();
        Health(player);
        Levels(player);
        var controller = player.AddComponent<PlayerController>();
        // _joystick and _baseMoveSpeed are private and set by name. The base speed of 5 shows up
        // in the movement test as about 5 units per second.
        Engine.Set(controller, "_joystick", stick);
        Engine.Set(controller, "_baseMoveSpeed", 5f);
        return controller;
    }

    /// <summary>Ventajas and the damage perk button.</summary>
    public static ComprarDaño Shop()
    {
        Ventajas ventajas = Add<Ventajas>("Ventajas");
        // The button carries the ComprarDaño script, which is linked to its own Ventajas; Gun
        // passes that same Ventajas on to Shoot.
        var shop = Add<Button>("ComprarDaño").gameObject.AddComponent<ComprarDaño>();
        shop.puntosInvertidosTexto = Text();
        shop.ventajas = ventajas;
        return shop;
    }

    public static GameObject BulletPrefab()
    {
        GameObject bullet = Obj("Bala", "bulletPlayer");
        bullet.AddComponent<BoxCollider>();
        bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<MeshRenderer>();
        // The bullet's particle system lives on the bullet object itself.
        bullet.AddComponent<Bullet>().particlesSystem = bullet.AddComponent<ParticleSystem>();
        return Engine.MakePrefab(bullet);
    }

    /// <summary>A gun held by the player, its muzzle 1 ahead.</summary>
    public static Shoot Gun(Transform player, ComprarDaño shop, int balas = 1, bool escopeta = false)
    {
        GameObject gun = Obj("Arma", position: player.position, parent: player);
        var shoot = gun.AddComponent<Shoot>();
        // The muzzle is placed one unit ahead of the player along its forward axis.
        shoot.spawnPoint = Obj("Cañon", position: player.position + player.forward, parent: gun.transform).transform;
        shoot.bullet = BulletPrefab();
        shoot.shootingEffectPrefab = Engine.MakePrefab(Obj("Fogonazo"));
        shoot.lineObject = Obj("Linea", parent: gun.transform);
        // The line object starts with its renderer disabled.
        shoot.lineObject.AddComponent<MeshRenderer>().enabled = false;
        shoot.image1 = Bar().gameObject;
        shoot.image2 = Bar().gameObject;
        shoot.numBalas = balas;
        shoot.IsShotgun = escopeta;
        shoot.comprarDañoScript = shop;
        shoot.ventajas = shop.ventajas;
        return shoot;
    }

    public static JoystickAtaque AttackStick(Transform player, params Shoot[] guns)
    {
        var stick = Stick<JoystickAtaque>();
        stick.player = player;
        // shootScripts is private; it receives a new list holding the given guns.
        Engine.Set(stick, "shootScripts", new List<Shoot>(guns));
        return stick;
    }

    public static GameObject CoinPrefab()
    {
        GameObject coin = Obj("Moneda", "Money");
        coin.AddComponent<SphereCollider>();
        coin.AddComponent<MeshRenderer>();
        coin.AddComponent<Rigidbody>();
        coin.AddComponent<MoneyAttraction>();
        return Engine.MakePrefab(coin);
    }

    /// <summary>Damage numbers: a text prefab shown at the enemy.</summary>
    public static ShowDamage Numbers(Transform at)
    {
        var numbers = at.gameObject.AddComponent<ShowDamage>();
        // The damage text template is shown at the enemy itself, which serves as both container
        // and spawn point.
        numbers.damageTextPrefab = Prefab<TextMeshProUGUI>("Daño");
        numbers.damageTextContainer = at;
        numbers.damageTextSpawnPoint = at;
        return numbers;
    }

    /// <summary>A zombie with its attack sphere, coin and grenade drops and damage numbers.</summary>
    public static Enemigo Zombie(Transform player, Vector3 position)
    {
        GameObject zombie = Obj("Zombie", "Enemy", position);
        zombie.AddComponent<BoxCollider>();
        zombie.AddComponent<UnityEngine.AI.NavMeshAgent>();
        zombie.AddComponent<Animator>();
        zombie.AddComponent<AudioSource>();
        var enemigo = zombie.AddComponent<Enemigo>();
        enemigo.jugadorTransform = player;
        // The attack sphere is a child that starts inactive. Its tag, Ataquezombie, is one of the
        // damage tags checked in the health tests.
        enemigo.attackSphere = Obj("AtaqueZombie", "Ataquezombie", position, zombie.transform);
        enemigo.attackSphere.AddComponent<SphereCollider>();
        enemigo.attackSphere.SetActive(false);
        enemigo.moneyPrefab = CoinPrefab();
        enemigo.granadaPrefab = Prefab<SphereCollider>("GranadaItem", "GranadaItem");
        enemigo.puntoInstanciacion = zombie.transform;
        // Each kill is worth 50 experience.
        enemigo.expPorKill = 50;
        var health = zombie.AddComponent<ZombieHealth>();
        health.enemigo = enemigo;
        health.showDamage = Numbers(zombie.transform);
        return enemigo;
    }

    public static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;
}
