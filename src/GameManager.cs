/*
 * Holds the run's state machine and scoring. Update derives the score from elapsed play time and
 * the coin multiplier and sets Time.timeScale per state. SetGameState also switches between the
 * muffled and clear music snapshots, and EndGame adds the run's coins to the stored total. A
 * static flag lets a reloaded scene skip the main menu and start straight into play.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public int multiplier = 1;

    private GameState currentGameState;
    public GameState previousGameState;

    public int score;
    public int coins;
    private float time;

    public static bool sceneRestartedToPlayMode;
    public float startZ;
    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        GameSettings.LoadUserPrefs();

        // The flag is static and so survives a scene reload; it is cleared after use so a later
        // load goes to the menu.
        if (sceneRestartedToPlayMode)
        {
            UIHandler.Instance.StartGame();
            sceneRestartedToPlayMode = false;
        }
        else
        {
            currentGameState = GameState.MainMenu;
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch (currentGameState)
        {
            case GameState.Playing:
                time += Time.deltaTime;
                // Whole tenths of a second times the multiplier: 3.27 s with multiplier 4 gives 32
                // * 4 = 128.
                score = ((int) (time*10))*multiplier;
                Time.timeScale = 1;
                break;
            case GameState.Paused:
                Time.timeScale = 0;
                break;
            case GameState.Lost:
                {
                    Time.timeScale = 0;
                    break;
                }
            case GameState.MainMenu:
                Time.timeScale = 1;
                break;
        }
    }

    public void SetGameState(GameState target)
    {
        if (target == GameState.Playing)
        {
            AudioManager.Instance.UnmuffleBGM();
        }
        else
        {
            AudioManager.Instance.MuffleBGM();
        }

        previousGameState = currentGameState;
        currentGameState = target;
    }

    public GameState GetCurrentGameState()
    {
        return currentGameState;
    }

    public void EndGame()
    {
        SetGameState(GameState.Lost);
        if (GameSettings.Vibration_Enabled)
        {
            Handheld.Vibrate();
        }
        Player.Instance.PlayDeath();
        // Only this run's coins are added; on a first run the stored total reads as the default 0.
        int coinTotal = PlayerPrefs.GetInt("Coins", 0);
        coinTotal += coins;
        PlayerPrefs.SetInt("Coins", coinTotal);
    }
}
