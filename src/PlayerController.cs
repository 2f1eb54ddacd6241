/*
 * Moves the player along three lanes while the game is playing. Update turns keyboard, touch and
 * tilt input into lane changes and jumps, and runs the coin combo timer. FixedUpdate eases x
 * toward the lane and sets forward speed. Lane changes are passed on to Enemy so the chaser
 * follows. Coin triggers raise the coin count, score multiplier and combo, and tunnel triggers
 * block lane changes while inside.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    [Header("References")]
    public InputManager inputManager;
    public GyroInputHandler gyroInput;
    public Rigidbody rigidBody;

    [Header("Movement")]
    public float jumpHeight;
    public float moveSpeed;
    public GameObject groundCheck;
    public Lane currentLane;
    
    private GameManager gameManager;
    private float comboCurrentTime;
    private int comboCounter;
    private bool canMoveLeftRight = true;
    private readonly float comboMaxTime = 1;


    // Use this for initialization
    protected void Start()
    {
        gameManager = GameManager.Instance;
        currentLane = Lane.Middle; //Start in the middle.
    }

    // Update is called once per frame
    protected void Update()
    {
        if (gameManager.GetCurrentGameState() == GameState.Playing)
        {
            if (canMoveLeftRight)
            {
                // Each case offers only the moves that stay on the track, so the outer lanes are
                // never passed; any other lane value throws.
                switch (currentLane)
                {
                    case Lane.Left:
                        {
                            if (Input.GetKeyDown(KeyCode.D) || inputManager.TappedRight() || inputManager.SwippedRight() || gyroInput.CanTurnRight())
                            {
                                MoveRight();
                            }

                            break;
                        }
                    case Lane.Middle:
                        {
                            if (Input.GetKeyDown(KeyCode.D) || inputManager.TappedRight() || inputManager.SwippedRight() || gyroInput.CanTurnRight())
                            {
                                MoveRight();
                            }

                            else if (Input.GetKeyDown(KeyCode.A) || inputManager.TappedLeft() || inputManager.SwippedLeft() || gyroInput.CanTurnLeft())
                            {
                                MoveLeft();
                            }

                            break;
                        }
                    case Lane.Right:
                        {
                            if (Input.GetKeyDown(KeyCode.A) || inputManager.TappedLeft() || inputManager.SwippedLeft() || gyroInput.CanTurnLeft())
                            {
                                MoveLeft();
                            }

                            break;
                        }
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            
            if (Input.GetKeyDown(KeyCode.W) || inputManager.SwippedUp())
            {
                Jump();
            }
            // The combo resets after a full second without a coin; CoinPickup zeroes the timer.
            comboCurrentTime += Time.deltaTime;

            if (comboCurrentTime >= comboMaxTime)
            {
                comboCounter = 0;
            }
        }
    }

    void FixedUpdate()
    {
        if (gameManager.GetCurrentGameState() == GameState.Playing || gameManager.GetCurrentGameState() == GameState.Cinematic)
        {
            SetXCoordinate();
            // Forward speed grows by 0.02 per coin collected this run: 50 coins add 1.
            rigidBody.velocity = new Vector3(rigidBody.velocity.x, rigidBody.velocity.y, moveSpeed + gameManager.coins / 1000f * 20f);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "coin")
        {
            CoinPickup();
            Destroy(other.gameObject);
        }

        if(other.tag == "Tunnel")
        {
            // Lane changes stay blocked from entering a Tunnel trigger until leaving it.
            canMoveLeftRight = false;
        }
    }

    void CoinPickup()
    {
        gameManager.coins += 1;
        // The multiplier also scales GameManager's score, so each coin raises the scoring rate by
        // one step.
        gameManager.multiplier  += 1;
        comboCounter++;
        comboCurrentTime = 0;
        Player.Instance.PlayCoin(comboCounter);
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Tunnel")
        {
            canMoveLeftRight = true;
        }
    }

    protected void MoveLeft()
    {
        // Relies on consecutive lane enum values; the switch in Update keeps the result within
        // Left..Right.
        currentLane--; // Previous lane
        Enemy.Instance.SetXCoordinate(currentLane);
    }

    protected void MoveRight()
    {
        currentLane++; // Next lane
        Enemy.Instance.SetXCoordinate(currentLane);
    }

    protected void SetXCoordinate()
    {
        // Moves a fraction Time.deltaTime * 10 of the gap each physics step, so x eases toward the
        // lane and slows as it nears; the lane position is the lane's integer value times
        // laneXOffset.
        float targetX = Mathf.Lerp(transform.position.x, LevelSpawner.Instance.laneXOffset * (int)currentLane,
                Time.deltaTime * 10);
        transform.position = new Vector3(targetX, transform.position.y, transform.position.z);
    }

    protected void Jump()
    {
        // Jumps only from the ground; the velocity is replaced outright, so forward speed is zero
        // until the next FixedUpdate sets it again.
        if (Grounded())
        {
            Player.Instance.PlayJump();
            rigidBody.velocity = Vector3.up * jumpHeight;
        }
    }

    protected void Slide()
    {
    }

    protected bool Grounded()
    {
        // Counts the player as grounded when the 0.2-unit sphere at groundCheck touches more than
        // one collider; a single overlap is not enough.
        return Physics.OverlapSphere(groundCheck.transform.position, 0.2f).Length > 1;
    }
}
