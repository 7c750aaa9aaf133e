using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the current wave's enemies before the battle (inactive, as children of this object) and sends each
/// out at its respawn time. The wave is won when every enemy has come out and fallen.
/// </summary>
public class EnemyRespawner : MonoBehaviour
{
    /// <summary>
    /// Where the enemies come in, at the right end of the road.
    /// </summary>
    public Vector3 respawnPosition;

    /// <summary>
    /// The castle (the object with PlayerGateManager) that enemies hit at the end of the road.
    /// </summary>
    public Transform tGate;

    private List<RespawnEnemy> listWave = new List<RespawnEnemy>();

    private List<GameObject> listEnemy = new List<GameObject>();

    private int nSpawned;

    private bool isStarted;

    public IEnumerator PreLoading(Action onComplete)
    {
        yield return null;
        RespawnData.GetWaveData(out listWave, int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()));
        // The road of the enemies ends at the back gate, which GameInterface has put in place.
        float deadLine = MonoSingleton<GameInterface>.inst.gate_Back.transform.position.x;
        for (int i = 0; i < listWave.Count; i++)
        {
            GameObject enemy = Instantiate(listWave[i].go_Enemy);
            enemy.transform.parent = transform;
            enemy.transform.position = respawnPosition;
            enemy.GetComponent<CharacterData>().fDeadLine = deadLine;
            enemy.SetActive(false);
            listEnemy.Add(enemy);
            yield return null;
        }
        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Starts the wave once; respawn times count from here, in battle time.
    /// </summary>
    public void StartRespawn()
    {
        if (isStarted)
        {
            return;
        }
        isStarted = true;
        StartCoroutine(Respawn());
    }

    private IEnumerator Respawn()
    {
        float time = 0f;
        bool[] isOut = new bool[listEnemy.Count];
        while (nSpawned < listEnemy.Count)
        {
            yield return null;
            if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game)
            {
                continue;
            }
            time += Time.deltaTime;
            for (int i = 0; i < listEnemy.Count; i++)
            {
                if (!isOut[i] && listWave[i].respawnTime <= time)
                {
                    isOut[i] = true;
                    nSpawned++;
                    listEnemy[i].transform.position = respawnPosition;
                    listEnemy[i].SetActive(true);
                }
            }
        }
    }

    private void Update()
    {
        if (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game && CheckWin())
        {
            Win();
        }
    }

    public bool CheckWin()
    {
        if (!isStarted || nSpawned < listEnemy.Count)
        {
            return false;
        }
        for (int i = 0; i < listEnemy.Count; i++)
        {
            if (listEnemy[i] != null && listEnemy[i].activeSelf)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The last enemy fell while the hero was down: the revived battle ends as a win.
    /// </summary>
    public void Revive_Win()
    {
        Win();
    }

    private void Win()
    {
        MonoSingleton<GameInterface>.inst.gameState = GAMESTATE.win;
        MonoSingleton<GameInterface>.inst.winEffect.gameObject.SetActive(true);
    }
}
