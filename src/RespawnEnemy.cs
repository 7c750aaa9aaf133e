using UnityEngine;

/// <summary>
/// One entry of a wave's spawn list (RespawnData.GetWaveData): the enemy prefab and the time it
/// appears.
/// </summary>
public class RespawnEnemy
{
    public GameObject go_Enemy;
    public float respawnTime;
}
