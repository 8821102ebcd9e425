// Plays the host's part: loads the plugin as BepInEx does, then loads and unloads scenes as the game does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    // The six plants that the plugin names, each with its children; a child named after '*' has a Renderer whose material has _EMISSION on.
    private static readonly string[][] Plants =
    {
        new[] { "Pickable_Thistle", "Point light", "flare", "bees" },
        new[] { "GlowingMushroom", "Point light", "*Cube" },
        new[] { "Pickable_Mushroom_blue", "Point light", "*visual" },
        new[] { "Pickable_Mushroom_yellow", "Point light", "*visual" },
        new[] { "Pickable_Mushroom_Magecap", "Point Light", "Particle System" },
        new[] { "Pickable_Mushroom_JotunPuffs", "Point light" },
    };

    public static void Main()
    {
        // Assembly.Load throws if NoPlantsGlow cannot be found, and First throws if no type in it
        // carries BepInPlugin.
        Type plugin = Assembly.Load("NoPlantsGlow").GetTypes().First(x => x.GetCustomAttribute<BepInPlugin>() != null);
        // The plugin is added before any scene changes, so whatever it does in Awake is in place
        // for all three.
        new GameObject("BepInEx_Manager").AddComponent(plugin);

        ZNetScene world = MakeWorld();
        // The start scene loads while ZNetScene.instance is still unset, as before a world exists;
        // instance is set only before main loads.
        ChangeScene(world, () => SceneManager.LoadScene("start", LoadSceneMode.Single));
        ZNetScene.instance = world;
        ChangeScene(world, () => SceneManager.LoadScene("main", LoadSceneMode.Single));
        ChangeScene(world, () => SceneManager.UnloadSceneAsync("main"));
    }

    // The world's ZNetScene with the six plants; the host sets ZNetScene.instance when the world is up.
    public static ZNetScene MakeWorld()
    {
        ZNetScene world = new GameObject("_NetScene").AddComponent<ZNetScene>();
        foreach (string[] plant in Plants)
        {
            GameObject prefab = new GameObject(plant[0]);
            foreach (string name in plant.Skip(1))
            {
                // The '*' only marks a glowing child and is not part of its name.
                GameObject child = new GameObject(name.TrimStart('*'));
                child.transform.SetParent(prefab.transform);
                if (name.StartsWith("*"))
                {
                    Material material = new Material();
                    material.EnableKeyword("_EMISSION");
                    child.AddComponent<Renderer>().sharedMaterial = material;
                }
            }
            // Plant names are distinct, so no prefab replaces another under the same key.
            world.m_namedPrefabs[plant[0].GetHashCode()] = prefab;
        }
        return world;
    }

    private static void ChangeScene(ZNetScene world, Action change)
    {
        change();
        foreach (GameObject prefab in world.m_namedPrefabs.Values)
        {
            // Skip(1) drops the prefab's own Transform, which comes first; includeInactive keeps
            // children that were switched off.
            IEnumerable<string> states = prefab.GetComponentsInChildren<Transform>(true).Skip(1)
                .Select(x => $"{x.name} {(x.gameObject.activeSelf ? "on" : "off")}");
            foreach (Renderer renderer in prefab.GetComponentsInChildren<Renderer>(true))
            {
                // One _EMISSION entry is added per Renderer, in the order the children were added.
                states = states.Append($"_EMISSION {(renderer.sharedMaterial.IsKeywordEnabled("_EMISSION") ? "on" : "off")}");
            }
            Console.WriteLine($"  {prefab.name}: {string.Join(", ", states)}");
        }
    }
}
