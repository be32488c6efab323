/*
 * Spawns enemies at random spawn points until the level timer held by GameController runs out. The
 * first enemy appears at once, and the rest follow after random waits drawn from GameController's
 * Delay range. Each spawn picks a prefab by the level's DifficultyPercent, or from level 3 on a
 * bow prefab half the time, and hands the new enemy EnemyTarget.
 */
using System.Collections;
using UnityEngine;

public class EnemySpawn : MonoBehaviour
{
    public GameObject[] Enemies;
    public Transform EnemyTarget;
    public Transform[] SpawnPoints;
    
    RangedFloat _delay;
    GameObject _enemyPrefab;
    private GameObject _enemyBowPrefab;
    private int _lstSpawnPoint = 0;
    private bool _enemyBow = false;

    void Start()
    {
        _delay = Patterns.Singleton<GameController>.Instance.Delay;

        _enemyBow = PlayerPrefs.GetInt(Prefs.LoadLevel.ToString()) > 2;

        // Enemies needs at least four entries: index 3 is the bow prefab and indices 0 to 2 are
        // the others.
        _enemyBowPrefab = Enemies[3];
        StartCoroutine(Spawn());
    }

    private void CheckEnemyDifficulty()
    {
        var random = Random.Range(0, 3);
        var difficultyPer = Patterns.Singleton<GameController>.Instance.DifficultyPercent;

        // A roll of 0 to 100 above DifficultyPercent gives the basic Enemies[0]; otherwise each of
        // the first three is equally likely. With 30 percent, a roll of 45 gives the basic enemy.
        if (Random.Range(0, 101) > difficultyPer)
        {
            _enemyPrefab = Enemies[0];
            return;
        }
        if (random > 1)
        {
            _enemyPrefab = Enemies[2];
            return;
        }
        if (random > 0)
        {
            _enemyPrefab = Enemies[1];
            return;
        }
        if (random == 0)
        {
            _enemyPrefab = Enemies[0];
        }
    }

    IEnumerator Spawn()
    {
        InstantiateEnemy(SpawnPoints[GetSpawnPoint()]);

        // Time is checked before each wait, so one more enemy can appear after the timer reaches
        // zero.
        while (Patterns.Singleton<GameController>.Instance.RemindedTime > 0)
        {
            yield return new WaitForSeconds(Random.Range(_delay.Min, _delay.Max));
            var spawnPoint = SpawnPoints[GetSpawnPoint()];
            InstantiateEnemy(spawnPoint);
        }
    }

    private void InstantiateEnemy(Transform point)
    {
        CheckEnemyDifficulty();

        GameObject clone;

        if (_enemyBow && Random.Range(0,2) == 1)
        {
            if (_enemyBowPrefab == null)
                return;

            clone = Instantiate(_enemyBowPrefab, point.position, point.rotation);
        }
        else
        {   
            clone = Instantiate(_enemyPrefab, point.position, point.rotation);
        }
        clone.transform.GetComponent<EnemyController>().Target = EnemyTarget;
    }

    int GetSpawnPoint()
    {
        var rn = Random.Range(0, SpawnPoints.Length);
        // Rerolls until the point differs from the last one used; with a single spawn point, that
        // point is reused every time.
        if (rn == _lstSpawnPoint && SpawnPoints.Length > 1)
        {
            rn = GetSpawnPoint();
        }
        else
        {
            _lstSpawnPoint = rn;
        }
        return rn;
    }
}
