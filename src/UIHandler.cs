/*
 * Drives the menus and HUD from the GameManager's current state. Every frame Update writes the
 * text for that state, then UpdateGamestatePanels switches panel visibility to match. Button and
 * option handlers never toggle panels themselves. They change the state through GameManager or a
 * setting through GameSettings, and the next Update shows the result. Awake publishes the static
 * Instance and Start caches GameManager.Instance, so that manager must already exist when Start
 * runs.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class UIHandler : MonoBehaviour
{
	//Singleton
	public static UIHandler Instance;

    //Self References
    //Gameplay
    [SerializeField]
    private GamePlayUIElements gameplayUIElements;
    [SerializeField]
    private OptionsUIElements optionsUIElements;
    [SerializeField]
    private GameOverUIElements gameOverUIElements;
    [SerializeField]
    private ShopUIElements shopUIElements;

    [SerializeField]
    private UIPanels UIPanels;

    /// <summary>
    /// Cached in Start and read every frame by Update, so it has to be non-null before the first
    /// Update.
    /// </summary>
    private GameManager manager;

	private void Awake()
	{
		// Set in Awake so other scripts can reach this handler from their own Start; a second
		// UIHandler would replace the reference.
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		manager = GameManager.Instance;
	}



	// Update is called once per frame
	void Update ()
	{
        // Only the values for the current state are written; MainMenu and Cinematic update no
        // text.
        switch (manager.GetCurrentGameState())
        {
                case GameState.MainMenu:
                    break;
                case GameState.Cinematic:
                    break;
                case GameState.Playing:
                    gameplayUIElements.txtCoin.text = manager.coins.ToString();
                    gameplayUIElements.txtScore.text = manager.score.ToString();
                    break;
                case GameState.Lost:
                    gameOverUIElements.Coins.text = "Coins:  " + manager.coins.ToString();
                    gameOverUIElements.Score.text = "Score:  " + manager.score.ToString();
                    // The player's z travel since the run began, halved and truncated to an int: z
                    // 105 with startZ 5 gives 100 / 2 = 50, shown as Distance: 50m.
                    gameOverUIElements.Distance.text = "Distance:  " + ((int)((Player.Instance.transform.position.z - manager.startZ)/2.0f)).ToString() + "m";
                    break;
                case GameState.Shop:
                    // The shop shows the saved total under the PlayerPrefs key Coins, defaulting
                    // to 0, not the current run's manager.coins.
                    shopUIElements.Coins.text = PlayerPrefs.GetInt("Coins", 0).ToString();
                    break;
        }

	    UpdateGamestatePanels();
	}

    /// <summary>
    /// Sets each panel listed under the current state on or off. A panel a case does not list keeps
    /// whatever visibility it had, and a state with no case here leaves every panel untouched.
    /// </summary>
    private void UpdateGamestatePanels()
    {
        switch (manager.GetCurrentGameState())
        {
            case GameState.MainMenu:
                UIPanels.MainMenu.SetActive(true);
                UIPanels.Options.SetActive(false);
                UIPanels.Pause.SetActive(false);
                UIPanels.Playing.SetActive(false);
                UIPanels.Lost.SetActive(false);
                UIPanels.Shop.SetActive(false);
                UIPanels.Credits.SetActive(false);
                break;
            // Credits is not set here, so it keeps its previous visibility during the cinematic.
            case GameState.Cinematic:
                UIPanels.MainMenu.SetActive(false);
                UIPanels.Options.SetActive(false);
                UIPanels.Pause.SetActive(false);
                UIPanels.Playing.SetActive(false);
                UIPanels.Lost.SetActive(false);
                UIPanels.Shop.SetActive(false);
                break;
            case GameState.Playing:
                UIPanels.MainMenu.SetActive(false);
                UIPanels.Options.SetActive(false);
                UIPanels.Pause.SetActive(false);
                UIPanels.Playing.SetActive(true);
                UIPanels.Lost.SetActive(false);
                UIPanels.Shop.SetActive(false);
                UIPanels.Credits.SetActive(false);
                break;
            case GameState.Paused:
                UIPanels.MainMenu.SetActive(false);
                UIPanels.Options.SetActive(false);
                UIPanels.Pause.SetActive(true);
                UIPanels.Playing.SetActive(true);
                UIPanels.Lost.SetActive(false);
                UIPanels.Shop.SetActive(false);
                UIPanels.Credits.SetActive(false);
                break;
            // Playing is not listed, so the HUD keeps the visibility it had when Options opened.
            case GameState.Options:
                UIPanels.MainMenu.SetActive(false);
                UIPanels.Options.SetActive(true);
                UIPanels.Pause.SetActive(false);
                UIPanels.Lost.SetActive(false);
                UIPanels.Shop.SetActive(false);
                UIPanels.Credits.SetActive(false);
                break;
            case GameState.Lost:
                UIPanels.MainMenu.SetActive(false);
                UIPanels.Options.SetActive(false);
                UIPanels.Pause.SetActive(false);
                UIPanels.Lost.SetActive(true);
                UIPanels.Playing.SetActive(false);
                UIPanels.Shop.SetActive(false);
                UIPanels.Credits.SetActive(false);
                break;
            // MainMenu is set neither here nor under Credits, so it stays as it was when these
            // screens opened.
            case GameState.Shop:
                UIPanels.Options.SetActive(false);
                UIPanels.Pause.SetActive(false);
                UIPanels.Lost.SetActive(false);
                UIPanels.Playing.SetActive(false);
                UIPanels.Shop.SetActive(true);
                UIPanels.Credits.SetActive(false);
                break;
            case GameState.Credits:
                UIPanels.Options.SetActive(false);
                UIPanels.Pause.SetActive(false);
                UIPanels.Lost.SetActive(false);
                UIPanels.Playing.SetActive(false);
                UIPanels.Shop.SetActive(false);
                UIPanels.Credits.SetActive(true);
                break;
        }
    }

    #region Options
    /// <summary>
    /// Applies the change through GameSettings first, then refreshes the labels so they show the
    /// stored setting.
    /// </summary>
    public void ChangeQuality(int value)
    {
        GameSettings.ChangeQuality(value);
        UpdateOptionsUI();
    }

    public void ChangeInput(int value)
    {
        GameSettings.ChangeInput(value);
        UpdateOptionsUI();
    }

    /// <summary>
    /// Rewrites every options control from GameSettings. Gyro recalibration is enabled only for
    /// Gyroscope input, and an input type or quality with no case throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void UpdateOptionsUI()
    {
        switch (GameSettings.InputType)
        {
            case InputType.Touch:
                optionsUIElements.InputType.text = "TOUCH";
                optionsUIElements.RecalibrateGyro.interactable = false;
                break;
            case InputType.Accelerometer:
                optionsUIElements.InputType.text = "ACCELEROMETER";
                optionsUIElements.RecalibrateGyro.interactable = false;
                break;
            case InputType.Gyroscope:
                optionsUIElements.InputType.text = "GYROSCOPE";
                optionsUIElements.RecalibrateGyro.interactable = true;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        switch (GameSettings.QualitySetting)
        {
            case Quality.Low:
                optionsUIElements.Quality.text = "LOW";
                break;
            case Quality.Medium:
                optionsUIElements.Quality.text = "MEDIUM";
                break;
            case Quality.High:
                optionsUIElements.Quality.text = "HIGH";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        optionsUIElements.Vibration.isOn = GameSettings.Vibration_Enabled;
    }

    public void RecalibrateGyroscope()
    {
        GyroInputHandler.Instance.RecalibrateGyro();
    }

    public void ToggleVibration(bool value)
    {
        GameSettings.toggleVibrations(value);
        UpdateOptionsUI();
    }

    /// <summary>
    /// Volume handlers pass the slider value straight to AudioManager and do not refresh the
    /// options UI.
    /// </summary>
    public void UpdateSFXVolume(float volume)
    {
        AudioManager.Instance.ChangeSFXVolume(volume);
    }
    
    public void UpdateBGMVolume(float volume)
    {
        AudioManager.Instance.ChangeBGMVolume(volume);
    }
    #endregion

	#region Button Events

	/// <summary>
	/// Starts the cinematic, switches to the Cinematic state, then plays the start sound; the
	/// panels change on the next Update.
	/// </summary>
	public void StartGame()
	{
	    Cinematic.Instance.StartCinematic();
        GameManager.Instance.SetGameState(GameState.Cinematic);
		AudioManager.Instance.PlayStart();
	}

	public void OpenOptions()
	{
        GameManager.Instance.SetGameState(GameState.Options);
	}

	public void OpenShop()
	{
	    GameManager.Instance.SetGameState(GameState.Shop);
	}

    public void OpenCredits()
    {
        GameManager.Instance.SetGameState(GameState.Credits);
    }

	public void Pause()
	{
	    GameManager.Instance.SetGameState(GameState.Paused);
	}

	public void ResumeGame()
	{
	    GameManager.Instance.SetGameState(GameState.Playing);
	}

	/// <summary>
	/// Reloads scene 0 instead of setting a MainMenu state, so the whole scene, this handler
	/// included, starts over.
	/// </summary>
	public void MainMenu()
	{
	    SceneManager.LoadScene(0);
	}

	public void RestartGame()
	{
		// A static field keeps its value across the scene reload, so the flag is still set for the
		// freshly loaded scene.
		GameManager.sceneRestartedToPlayMode = true;
        SceneManager.LoadScene(0);
	}

	public void PreviousMenu()
	{
	    // Goes back to whatever state GameManager holds as previousGameState.
	    GameManager.Instance.SetGameState(GameManager.Instance.previousGameState);
	}

    #endregion
}
