/*
 * Helpers that the per-game scene builders call to create named, tagged GameObjects, UI Text and
 * Image elements, a main camera, a tagged game manager with a VolumeManager, and silent
 * placeholder AudioClips. Games maps each game's name to its Build method. Start checks a
 * requested name against its keys and registers each entry, and HubScene copies the keys into
 * InfoManager's screen list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// What the games' scene builders share: the objects, components and placeholder clips a Unity scene would hold.
public static class Scenes
{
    /// <summary>
    /// The keys are the names accepted on the command line and the scene names the hub loads, so
    /// each game needs an entry here.
    /// </summary>
    public static readonly Dictionary<string, Action> Games = new Dictionary<string, Action>
    {
        { "SlotMachine", SlotMachineScene.Build },
        { "Blocks", BlocksScene.Build },
        { "Archery", ArcheryScene.Build },
        { "Hunt", HuntScene.Build },
        { "Labyrinth", LabyrinthScene.Build },
        { "Memory", MemoryScene.Build },
    };

    public static GameObject Obj(string name, string tag = null, Transform parent = null)
    {
        var go = new GameObject(name);
        if (tag != null) go.tag = tag;
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, string tag = null) where T : Component, new()
    {
        return Obj(name, tag).AddComponent<T>();
    }

    public static AudioClip Clip(string name, float length = 1f)
    {
        // Mono placeholder at 8000 samples per second, so a length of 1.5 seconds gives 12000
        // samples.
        return AudioClip.Create(name, (int)(length * 8000), 1, 8000, false);
    }

    public static void FillClips(object component, params (string field, int length)[] arrays)
    {
        // Every public instance AudioClip field that is still null gets a clip named after the
        // field, and fields already set are kept.
        foreach (var f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            if (f.FieldType == typeof(AudioClip) && f.GetValue(component) == null) f.SetValue(component, Clip(f.Name));
        // Each (field, length) pair replaces that public array field with a new array of length
        // clips named field0, field1 and so on; GetField returns null for a name with no public
        // field, so the SetValue call then throws.
        foreach (var (field, length) in arrays)
        {
            var clips = new AudioClip[length];
            for (int i = 0; i < length; i++) clips[i] = Clip(field + i);
            component.GetType().GetField(field).SetValue(component, clips);
        }
    }

    public static Text Text(string name, Transform parent = null)
    {
        var go = Obj(name, null, parent);
        go.AddComponent<RectTransform>();
        return go.AddComponent<Text>();
    }

    public static Image Image(string name, Transform parent = null)
    {
        var go = Obj(name, null, parent);
        go.AddComponent<RectTransform>();
        return go.AddComponent<Image>();
    }

    public static Camera MainCamera(float orthographicSize = 5f)
    {
        var camera = Add<Camera>("Main Camera", "MainCamera");
        camera.orthographicSize = orthographicSize;
        // A z of -10 puts the camera in front of objects placed at z 0.
        camera.transform.position = new Vector3(0, 0, -10);
        return camera;
    }

    /// <summary>
    /// The manager is tagged GameManager and gets a VolumeManager on the same object.
    /// </summary>
    public static T GameManager<T>(string name = "GameManager") where T : Component, new()
    {
        var manager = Add<T>(name, "GameManager");
        manager.gameObject.AddComponent<VolumeManager>();
        return manager;
    }
}
