/*
 * Drives the chaser behind the player. Each physics step it moves forward 0.5 slower than the
 * player's base speed and ends the game when within one unit on z. During play it jumps up to stay
 * no more than five units behind. SetXCoordinate slides it into the player's lane after a short
 * delay, and ResetZCoordinate places it just behind the player when the cinematic hands over.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour
{
    public static Enemy Instance;
    private GameObject player;
    private PlayerController playerController;

    private float speed;
    private Lane currentLane;
    private Rigidbody rigidBody;
    private WaitForSeconds wait;

    void Awake()
    {
        Instance = this;
    }

    void Start () 
    {
	    player = Player.currentPlayer;
	    playerController = player.GetComponent<PlayerController>();
        rigidBody = GetComponent<Rigidbody>();
        wait = new WaitForSeconds(.2f);
	}

    void FixedUpdate()
    {
        if (GameManager.Instance.GetCurrentGameState() == GameState.Playing || GameManager.Instance.GetCurrentGameState() == GameState.Cinematic)
        {
            speed = playerController.moveSpeed - 0.5f;
            rigidBody.velocity = new Vector3(rigidBody.velocity.x, rigidBody.velocity.y, speed);

            // EndGame switches the state to Lost, which fails the outer check, so this fires once
            // per catch.
            if (Mathf.Abs(transform.position.z - player.transform.position.z) < 1)
            {
                GameManager.Instance.EndGame();
            }

            if (player.transform.position.z - transform.position.z > 5)
            {
                if(GameManager.Instance.GetCurrentGameState() == GameState.Playing)
                transform.position = new Vector3(player.transform.position.x, 0, player.transform.position.z - 5);
            }
        }
    }

    public void SetXCoordinate(Lane targetLane)
    {
        currentLane = targetLane;
       // Started by name; a second call while one runs starts another, but both steer toward the
       // shared currentLane and so agree on the target.
       StartCoroutine("SetXCoord");
    }

     IEnumerator SetXCoord()
    {
        yield return wait;
        // Each pass moves a fraction Time.deltaTime * 10 of the remaining gap, so x approaches the
        // lane without reaching it; the loop stops within 0.1 units and the final assignment snaps
        // onto the lane.
        while (Mathf.Abs(transform.position.x - LevelSpawner.Instance.laneXOffset * (int)currentLane) > 0.1f)
        {
            float targetX = Mathf.Lerp(transform.position.x, LevelSpawner.Instance.laneXOffset * (int)currentLane,
                Time.deltaTime * 10);
            transform.position = new Vector3(targetX, transform.position.y, transform.position.z);
            yield return new WaitForFixedUpdate();
        }
        transform.position = new Vector3(LevelSpawner.Instance.laneXOffset * (int)currentLane,
            transform.position.y, transform.position.z);
    }

    public void ResetZCoordinate()
    {
        Vector3 pos = player.transform.position;
        pos.z -= 2.88f;
        transform.position = pos;
    }
}
