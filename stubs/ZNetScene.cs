// Stand-in for Valheim's ZNetScene, which holds every prefab of a loaded world: only the members that NoPlantsGlow reads.
using System.Collections.Generic;
using UnityEngine;

public class ZNetScene : MonoBehaviour
{
    public static ZNetScene instance;

    public Dictionary<int, GameObject> m_namedPrefabs = new Dictionary<int, GameObject>();
}
