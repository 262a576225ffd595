using System;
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
        var go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    public static T Add<T>(string name, string tag = "Untagged", Vector3 position = default) where T : Component =>
        Obj(name, tag, position).AddComponent<T>();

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

    public static void Drag(Component stick, float x, float y)
    {
        ((IPointerDownHandler)stick).OnPointerDown(At(100f, 100f));
        ((IDragHandler)stick).OnDrag(At(x, y));
    }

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
}
