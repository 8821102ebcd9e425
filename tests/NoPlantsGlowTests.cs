/*
 * The tests play the game's side against the NoPlantsGlow plugin: they build the six plants with
 * Program.MakeWorld, fire scene loads and unloads through SceneManager, and then use AssertGlow to
 * check each child's active flag and each material's _EMISSION keyword.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace NoPlantsGlow.Tests
{
    // SceneManager's events and ZNetScene.instance are static: the plugin is added once, and each test ends with it waiting for a load.
    public class NoPlantsGlowTests
    {
        /// <summary>
        /// These are the children the plugin switches off. Each prefab root and the Cube and visual
        /// children are not listed, so they must stay active and only lose _EMISSION.
        /// </summary>
        private static readonly string[] Named = { "Point light", "flare", "bees", "Point Light", "Particle System" };

        static NoPlantsGlowTests()
        {
            new GameObject("BepInEx_Manager").AddComponent<NoPlantsGlow>();
        }

        [Fact]
        public void SceneWithoutWorldLeavesPlantsAndKeepsWaiting()
        {
            ZNetScene world = Program.MakeWorld();
            // A null instance is a scene loaded before the world is up, so the plants must keep
            // their glow.
            ZNetScene.instance = null;
            SceneManager.LoadScene("start", LoadSceneMode.Single);
            AssertGlow(world, true);

            ZNetScene.instance = world;
            SceneManager.LoadScene("main", LoadSceneMode.Single);
            AssertGlow(world, false);
            // Unloading leaves the plugin waiting for a load, so the next test starts from that
            // state.
            SceneManager.UnloadSceneAsync("main");
        }

        [Fact]
        public void WorldLoadRemovesGlow()
        {
            ZNetScene world = ZNetScene.instance = Program.MakeWorld();
            SceneManager.LoadScene("main", LoadSceneMode.Single);
            AssertGlow(world, false);
            SceneManager.UnloadSceneAsync("main");
        }

        [Fact]
        public void WorldUnloadRestoresGlowAndWaitsForLoad()
        {
            ZNetScene world = ZNetScene.instance = Program.MakeWorld();
            SceneManager.LoadScene("main", LoadSceneMode.Single);
            SceneManager.UnloadSceneAsync("main");
            AssertGlow(world, true);

            SceneManager.LoadScene("main", LoadSceneMode.Single);
            AssertGlow(world, false);
            SceneManager.UnloadSceneAsync("main");
        }

        // The named children are on only with the glow, every other child stays on, and _EMISSION follows the glow.
        private static void AssertGlow(ZNetScene world, bool on)
        {
            foreach (GameObject prefab in world.m_namedPrefabs.Values)
            {
                // Passing true keeps children that are already switched off, which would otherwise
                // be skipped along with everything under them.
                foreach (Transform child in prefab.GetComponentsInChildren<Transform>(true))
                {
                    // For example, with on false, the Point light child of GlowingMushroom must be
                    // off, while GlowingMushroom itself and Cube must be on.
                    Assert.True(child.gameObject.activeSelf == (on || !Named.Contains(child.name)), $"{prefab.name}/{child.name}");
                }
                foreach (Renderer renderer in prefab.GetComponentsInChildren<Renderer>(true))
                {
                    Assert.True(renderer.sharedMaterial.IsKeywordEnabled("_EMISSION") == on, $"{prefab.name}/{renderer.name} _EMISSION");
                }
            }
        }
    }
}
