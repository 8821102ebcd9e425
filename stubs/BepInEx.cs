// Stand-in for the BepInEx plugin loader: only the members that NoPlantsGlow and its example use.
using System;
using UnityEngine;

namespace BepInEx
{
    /// <summary>
    /// Empty, unlike BepInEx's, which has Config and Logger.
    /// </summary>
    public class BaseUnityPlugin : MonoBehaviour
    {
    }

    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }

        public string GUID { get; }

        public string Name { get; }

        public string Version { get; }
    }

    public class BepInDependency : Attribute
    {
        public BepInDependency(string DependencyGUID)
        {
            this.DependencyGUID = DependencyGUID;
        }

        public string DependencyGUID { get; }
    }
}
