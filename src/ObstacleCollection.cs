/*
 * Loads every prefab in the Obstacle, Coins and PowerUps resource folders into static arrays and
 * hands out a uniformly random one of each kind. LoadObstacles must run first, which
 * LevelSpawner.Awake does.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObstacleCollection : MonoBehaviour
{

    private static GameObject[] obs;
    private static GameObject[] coins;
    private static GameObject[] powerups;

	// Use this for initialization
	public static void LoadObstacles () 
    {
        obs = Resources.LoadAll<GameObject>("Obstacle");
        coins = Resources.LoadAll<GameObject>("Coins");
        powerups = Resources.LoadAll<GameObject>("PowerUps");
	}

    public static GameObject GetRandomObstacle()
    {
        // An empty folder gives Random.Range(0, 0) = 0, and indexing the empty array then throws.
        return obs[Random.Range(0, obs.Length)];
    }

    public static GameObject GetRandomCoinChain()
    {
        return coins[Random.Range(0, coins.Length)];
    }

    public static GameObject GetRandomPowerUp()
    {
        return powerups[Random.Range(0, powerups.Length)];
    }
}
