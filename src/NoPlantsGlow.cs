/*
 * Turns off the glow of several pickable plant and mushroom prefabs and turns it back on later. It
 * deactivates named child objects such as lights, flares and particles, and disables the _EMISSION
 * shader keyword on the shared material of named renderers. Unity scene events drive a two-state
 * cycle: a scene load removes the glow and then waits for an unload, and an unload restores the
 * glow and then waits for the next load. A handler unsubscribes itself only when the prefab table
 * was available; otherwise it stays subscribed and retries on its next event.
 */
using BepInEx;
using Jotunn.Entities;
using Jotunn.Managers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NoPlantsGlow
{
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    [BepInDependency(Jotunn.Main.ModGuid)]
    internal class NoPlantsGlow : BaseUnityPlugin
    {
        public const string PluginGUID = "syvevo.NoPlantsGlow";
        public const string PluginName = "NoPlantsGlow";
        public const string PluginVersion = "0.0.1";

        public static CustomLocalization Localization = LocalizationManager.Instance.GetLocalization();


        #region Loading

        /// <summary>
        /// Yields the values of ZNetScene's named-prefab table, or null while no ZNetScene instance
        /// exists, which callers read as "not ready yet".
        /// </summary>
        private ICollection<GameObject> Prefabs
        {
            get
            {
                return ZNetScene.instance ? ZNetScene.instance.m_namedPrefabs.Values : null;
            }
        }

        public void Awake()
        {
            // Only the load handler is subscribed here; the two handlers then swap subscriptions,
            // so one of them is listening at a time.
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Jotunn.Logger.LogInfo($"Scene loaded: {scene.name} {mode}");
            // Without a prefab table, such as in a scene that has no ZNetScene, this handler stays
            // subscribed and tries again on the next load.
            if (!RemovePlantsGlow())
            {
                return;
            }

            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private void OnSceneUnloaded(Scene scene)
        {
            Jotunn.Logger.LogInfo($"Scene unloaded: {scene.name}");

            // If the table is already gone at unload, nothing is restored and this handler retries
            // on the next unload.
            if (!AddPlantsGlow())
            {
                return;
            }

            SceneManager.sceneUnloaded -= OnSceneUnloaded;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }


        private bool RemovePlantsGlow()
        {
            ICollection<GameObject> prefabs = Prefabs;
            if (prefabs == null)
            {
                return false;
            }

            // Lookups use exact names, and FirstOrDefault gives null for a missing prefab; every
            // helper returns early on null, so a missing prefab leaves that plant unchanged.
            GameObject thistle = prefabs.FirstOrDefault(x => x.name == "Pickable_Thistle");
            GameObject fjellkjuke = prefabs.FirstOrDefault(x => x.name == "GlowingMushroom");
            GameObject blaavaarsopp = prefabs.FirstOrDefault(x => x.name == "Pickable_Mushroom_blue");
            GameObject guldvaarsopp = prefabs.FirstOrDefault(x => x.name == "Pickable_Mushroom_yellow");
            GameObject jomfrusopp = prefabs.FirstOrDefault(x => x.name == "Pickable_Mushroom_Magecap");
            GameObject jotunnpuffs = prefabs.FirstOrDefault(x => x.name == "Pickable_Mushroom_JotunPuffs");

            // Thistle
            SetChildrenInactive(thistle, "Point light", "flare", "bees");

            // Fjellkjuke
            SetChildrenInactive(fjellkjuke, "Point light");
            // Emission is switched off on the material of the child renderer named "Cube", on top
            // of hiding its light.
            DisableShaderKeyword(fjellkjuke, "Cube", "_EMISSION");

            // Blåvaarsopp
            SetChildrenInactive(blaavaarsopp, "Point light");
            DisableShaderKeyword(blaavaarsopp, "visual", "_EMISSION");

            // Gulvaarsopp
            SetChildrenInactive(guldvaarsopp, "Point light");
            DisableShaderKeyword(guldvaarsopp, "visual", "_EMISSION");

            // Jomfrusopp
            SetChildrenInactive(jomfrusopp, "Point Light", "Particle System");

            // Jotunnpuffs
            SetChildrenInactive(jotunnpuffs, "Point light");

            // True only means the prefab table existed, not that every prefab or child was found.
            return true;
        }

        private bool AddPlantsGlow()
        {
            ICollection<GameObject> prefabs = Prefabs;
            if (prefabs == null)
            {
                return false;
            }

            GameObject thistle = prefabs.FirstOrDefault(x => x.name == "Pickable_Thistle");
            GameObject fjellkjuke = prefabs.FirstOrDefault(x => x.name == "GlowingMushroom");
            GameObject blaavaarsopp = prefabs.FirstOrDefault(x => x.name == "Pickable_Mushroom_blue");
            GameObject guldvaarsopp = prefabs.FirstOrDefault(x => x.name == "Pickable_Mushroom_yellow");
            GameObject jomfrusopp = prefabs.FirstOrDefault(x => x.name == "Pickable_Mushroom_Magecap");
            GameObject jotunnpuffs = prefabs.FirstOrDefault(x => x.name == "Pickable_Mushroom_JotunPuffs");

            // Thistle
            SetChildrenActive(thistle, "Point light", "flare", "bees");

            // Fjellkjuke
            SetChildrenActive(fjellkjuke, "Point light");
            EnableShaderKeyword(fjellkjuke, "Cube", "_EMISSION");

            // Blåvaarsopp
            SetChildrenActive(blaavaarsopp, "Point light");
            EnableShaderKeyword(blaavaarsopp, "visual", "_EMISSION");

            // Gulvaarsopp
            SetChildrenActive(guldvaarsopp, "Point light");
            EnableShaderKeyword(guldvaarsopp, "visual", "_EMISSION");

            // Jomfrusopp
            SetChildrenActive(jomfrusopp, "Point Light", "Particle System");

            // Jotunnpuffs
            SetChildrenActive(jotunnpuffs, "Point light");

            return true;
        }

        #endregion
        #region Utility


        private void SetChildrenInactive(GameObject prefab, params string[] names)
        {
            if (prefab == null)
            {
                return;
            }

            // Passing false skips children that are already inactive or sit under an inactive
            // parent. The prefab root itself is also in the result.
            Transform[] children = prefab.GetComponentsInChildren<Transform>(false);
            foreach (Transform child in children)
            {
                if (child != null && names.Contains(child.name))
                {
                    child.gameObject?.SetActive(false);
                }
            }
        }

        private void SetChildrenActive(GameObject prefab, params string[] names)
        {
            if (prefab == null)
            {
                return;
            }

            // Passing true includes inactive children, which is required because
            // SetChildrenInactive left the targets inactive and they would not be found otherwise.
            Transform[] children = prefab.GetComponentsInChildren<Transform>(true);
            foreach (Transform child in children)
            {
                if (child != null && names.Contains(child.name))
                {
                    child.gameObject?.SetActive(true);
                }
            }
        }

        private void DisableShaderKeyword(GameObject prefab, string rendererName, string keyword)
        {
            if (prefab == null) { return; }

            // Renderers on inactive children are not returned, so a renderer hidden by
            // SetChildrenInactive cannot be matched here.
            Renderer[] renderers = prefab.GetComponentsInChildren<Renderer>();
            if (renderers == null)
            {
                return;
            }

            // Only the first renderer with the given name is changed, even if several share it.
            Renderer renderer = renderers.FirstOrDefault(x => x.name == rendererName);
            // sharedMaterial is the material asset, so the keyword change reaches every object
            // using that material, not only this prefab.
            renderer?.sharedMaterial?.DisableKeyword(keyword);
        }

        private void EnableShaderKeyword(GameObject prefab, string rendererName, string keyword)
        {
            if (prefab == null) { return; }

            Renderer[] renderers = prefab.GetComponentsInChildren<Renderer>();
            if (renderers == null)
            {
                return;
            }

            Renderer renderer = renderers.FirstOrDefault(x => x.name == rendererName);
            // Reverses DisableShaderKeyword, with the same shared-material scope.
            renderer?.sharedMaterial?.EnableKeyword(keyword);
        }


        #endregion
    }
}
