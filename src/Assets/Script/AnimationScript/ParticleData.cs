using System;
using UnityEngine;

/// <summary>
/// A particle effect the ParticleManager can play: its type and its prefab.
/// </summary>
[Serializable]
public class ParticleData
{
    public enum ParticleType
    {
        None,
        BombSpawn,
        AreaBomb_Blast,
        ColorBomb_Blast,
        HBomb_Blast,
        VBomb_Blast,
        TripleHBomb_Blast,
        TripleVBomb_Blast,
        XBomb_Blast,
        GachaponChargeUp,
        Collect_Cube0,
        Collect_Cube1,
        Collect_Cube2,
        Collect_Cube3,
        Collect_Cube4,
        Collect_Cube5,
        Collect_Cube6,
        Collect_Cube7,
        Collect_Cube8,
        Collect_Cube9,
        Collect_Cube10,
        Collect_Cube11,
        Collect_Cube12
    }

    public ParticleType Type;
    public GameObject Prefab;
}
