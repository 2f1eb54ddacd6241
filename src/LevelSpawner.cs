/*
 * Builds the endless track ahead of the player in 100-unit segments. When the player passes the
 * start of the newest segment, the next prefab is placed 100 units further on, old segments are
 * destroyed, and obstacles, coins and maybe a power-up are scattered near it. Lane positions are
 * -1, 0 and 1 times laneXOffset. Prefab pools are loaded in Awake before any spawning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSpawner : MonoBehaviour
{
    public static LevelSpawner Instance;
    public GameObject[] LevelPrefabs;
    public List<GameObject> spawnedLevels;
    public int count;
    public float laneXOffset;
    public int obstacleFrequency;
    public int coinFrequency;
    public int powerUpFrequency;

    private WaitForFixedUpdate wait;

    void Awake()
    {
        Instance = this;
        ObstacleCollection.LoadObstacles();
    }

    void Start()
    {
        wait = new WaitForFixedUpdate();
        // The scene's starting segment takes index 0 in spawnedLevels, so list index matches
        // segment number as count grows.
        spawnedLevels.Add(GameObject.FindGameObjectWithTag("StartLevel"));
        count++;
    }
    // Update is called once per frame
    void Update()
    {
        // If count starts at 0, it is 1 after Start, so the player passing z = 0 places segment 1
        // at z = 100, and passing 100 places segment 2 at 200.
        if (Player.currentPlayer.transform.position.z > (count - 1)*100)
        {
            // Prefabs cycle by segment number, so LevelPrefabs needs at least five entries.
            int prefabIndex = count % 5;

            Vector3 prefabPosition = LevelPrefabs[prefabIndex].transform.position;
            prefabPosition.z = count*100;
            
            var level =
                Instantiate(LevelPrefabs[prefabIndex], prefabPosition, LevelPrefabs[prefabIndex].transform.rotation);
            spawnedLevels.Add(level);
            StaticBatchingUtility.Combine(level);

            count++;
            
            // Entries are only destroyed, never removed, so indices stay aligned: spawning segment
            // 4 at z = 400 raises count to 5 and destroys the segment at z = 100, leaving those at
            // 200, 300 and 400.
            if(count - 4 >= 0)
            Destroy(spawnedLevels[count - 4]);

            StartCoroutine("SpawnObstacles");
            StartCoroutine("SpawnCoins");
            SpawnPowerUp();
        }
    }

    void SpawnPowerUp()
    {
        if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
        {
            int section = UnityEngine.Random.Range(-1, 2);
           

            // count has already been incremented, so the power-up lands at z = count * 100 + 50:
            // after segment 1 is spawned at z = 100, that is z = 250.
            Vector3 firstPosition = new Vector3(section * laneXOffset, 0, 
                count * 100 + 50);
            GameObject powerUp = ObstacleCollection.GetRandomPowerUp();
            Instantiate(powerUp, firstPosition, powerUp.transform.rotation);


        }
    }

    IEnumerator SpawnObstacles()
    {
        //Hard Coded because I cba to change things
        for (int i = 0; i < obstacleFrequency; i++)
        {
            // Rows are 100 / obstacleFrequency apart in integer math and placed from (count - 1) *
            // 100, the new segment's start. Frequency 10 gives rows at offsets 20 to 90, the ones
            // between 15 and 95. Above 100 the spacing is 0 and no row qualifies.
            if (i * (100 / obstacleFrequency) > 15 && i * (100 / obstacleFrequency) < 95)
            {
                int countPerSection = UnityEngine.Random.Range(0, 2);
                int first = UnityEngine.Random.Range(-1, 2);

                Vector3 firstPosition = new Vector3(first * laneXOffset, 0, 
                    i*(100/obstacleFrequency) + (count - 1)*100);
                GameObject obstacle1 = ObstacleCollection.GetRandomObstacle();
                Instantiate(obstacle1, firstPosition, obstacle1.transform.rotation);

                if (countPerSection >= 1)
                {
                    // Adding 1 or 2 and wrapping keeps the second lane in -1..1 and different from
                    // the first: 0 + 2 = 2 becomes -1, and 1 + 2 = 3 becomes 0.
                    int second = first + UnityEngine.Random.Range(1, 3);
                    if (second > 1)
                    {
                        second = -2 + (second - 1);
                    }
                    Vector3 secondPosition = new Vector3(second*laneXOffset, 0,
                        i*(100 / obstacleFrequency) + (count-1) * 100);
                    GameObject obstacle2 = ObstacleCollection.GetRandomObstacle();
                    Instantiate(obstacle2, secondPosition, obstacle2.transform.rotation);

                }
            }
            yield return wait;
        }      
    }

    IEnumerator SpawnCoins()
    {
        //Hard Coded because I cba to change things
        for (int i = 0; i < coinFrequency; i++)
        {
            // Coin rows skip offsets up to 15 and have no upper bound; only qualifying rows wait a
            // physics step.
            if (i * (100 / coinFrequency) > 15)
            {
                // Places 0, 1 or 2 chains per row; a second chain goes in another lane and 2 to 9
                // units earlier on z.
                int countPerSection = UnityEngine.Random.Range(0, 3);
                int first = UnityEngine.Random.Range(-1, 2);
                if (countPerSection >= 1)
                {
                    Vector3 firstPosition = new Vector3(first * laneXOffset, 0, 
                        i * (100 / coinFrequency) + (count - 1) * 100);
                    GameObject coin1 = ObstacleCollection.GetRandomCoinChain();
                    Instantiate(coin1, firstPosition, coin1.transform.rotation);
                }

                if (countPerSection >= 2)
                {
                    int second = first + UnityEngine.Random.Range(1, 3);
                    if (second > 1)
                    {
                        second = -2 + (second - 1);
                    }
                    Vector3 secondPosition = new Vector3(second * laneXOffset, 0,
                        i * (100 / coinFrequency) + (count - 1) * 100 - UnityEngine.Random.Range(2, 10));
                    GameObject coins2 = ObstacleCollection.GetRandomCoinChain();
                    Instantiate(coins2, secondPosition, coins2.transform.rotation);
                }
                yield return wait;
            }
        }
    }
}
