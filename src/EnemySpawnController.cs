/*
 * Spawns each configured enemy type on its own timer. An entry whose canSpawn is set spawns once
 * in Update and is disarmed, and a coroutine re-arms it by index after that entry's delay. Since
 * canSpawn starts true, every type spawns on the first frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyData
{
    public GameObject enemy;
    public float delay;
    public bool canSpawn=true;
}
public class EnemySpawnController : MonoBehaviour
{
    public EnemyData[] enemies;
    public float spawnDelay;
    public Vector2Int spawnBoundsX;
    public Vector2Int spawnBoundsY;
    public Transform playerTransform;

    // Update is called once per frame
    void Update()
    {
        for(int i=0; i < enemies.Length; i++)
        {
            EnemyData enemy = enemies[i];
            if (enemy.canSpawn)
            {
                SpawnEnemy(enemy.enemy);
                enemy.canSpawn = false;
                StartCoroutine(SetTrue(i, enemy.delay));
            }
        }
    }

    IEnumerator SetTrue(int index, float delay)
    {
        yield return new WaitForSeconds(delay);
        enemies[index].canSpawn = true;
    }

    void SpawnEnemy(GameObject _enemy)
    {
        // Integer Range excludes the max, so bounds (10, 20) give 10 to 19, and the random sign
        // makes it -19 to -10 or 10 to 19. spawnBoundsY drives the z offset.
        var randomOffsetX = Random.Range(spawnBoundsX.x, spawnBoundsX.y);
        var randomOffsetY = Random.Range(spawnBoundsY.x, spawnBoundsY.y);

        randomOffsetX = Random.value > 0.5f ? randomOffsetX : -randomOffsetX;
        randomOffsetY = Random.value > 0.5f ? randomOffsetY : -randomOffsetY;

        var position = new Vector3(randomOffsetX, 0, randomOffsetY) + playerTransform.position;
        Instantiate(_enemy, position, Quaternion.identity);
    }
}
