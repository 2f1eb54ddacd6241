/*
 * Plays the game through the host's typed commands (UI messages, keys, touches, tilts, frame
 * steps) and checks state, panels, sounds, positions and saved prefs after each step. Small
 * helpers read the game's singletons, find UI elements by panel and element name, place prefabs in
 * a lane and move the player. The prefs, device fields and time scale are static, so they outlive
 * each test's instance; the constructor resets them before Host.Start, and the assembly attribute
 * stops tests from running at once over that shared state. Timing rests on frame counts: the fps
 * test expects 20 ms a frame, so 50 frames are one second.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the game, played through the host's scene with the typed commands, then the
/// rules the jobs rest on. Each test starts from a fresh device and a first run's prefs.
/// </summary>
public class JobTests
{
    public JobTests()
    {
        PlayerPrefs.ints.Clear();
        Handheld.vibrations = 0;
        // A loss leaves the time scale at 0, which would freeze the next test's frames if it were
        // not set back here.
        Time.timeScale = 1;
        Input.gyro.attitude = Quaternion.Euler(0, 0, 0);
        Input.acceleration = new Vector3(0, 0, 0);
        // With support on, the input cycle includes GYROSCOPE; the wrap test turns it off to see
        // that option skipped.
        SystemInfo.supportsGyroscope = true;
        GameManager.sceneRestartedToPlayMode = false;
        Host.Start();
    }

    static void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            Host.Run(command);
        }
    }

    // Starts a run and plays the cinematic through to StartGame.
    static void Play()
    {
        // The 100 frames match the 1 + 50 + 49 that the cinematic test steps before the state is
        // Playing.
        Run("send UI StartGame", "frames 100");
    }

    /// <summary>
    /// Stepping one frame at a time stops the loop on the frame of the loss; the 5000-frame cap
    /// (100 seconds) ends a run that is never caught, so the callers' asserts on Lost fail instead
    /// of the test hanging.
    /// </summary>
    static void RunUntilCaught()
    {
        for (int i = 0; i < 5000 && State != GameState.Lost; i++)
        {
            Run("frames 1");
        }
    }

    static GameState State
    {
        get { return GameManager.Instance.GetCurrentGameState(); }
    }

    static Transform PlayerAt
    {
        get { return Player.Instance.transform; }
    }

    static Lane CurrentLane
    {
        get { return Player.Instance.GetComponent<PlayerController>().currentLane; }
    }

    /// <summary>
    /// Lists by name the UI root's direct children whose own flag is on, in child order; activeSelf
    /// ignores the parent.
    /// </summary>
    static string[] ActivePanels()
    {
        return UIHandler.Instance.transform.Cast<Transform>().Where(p => p.gameObject.activeSelf).Select(p => p.name).ToArray();
    }

    static T Element<T>(string panel, string name)
    {
        return UIHandler.Instance.transform.FindChild(panel).FindChild(name).GetComponent<T>();
    }

    /// <summary>
    /// GameObject.Find skips inactive objects, so the sound's object must be active or the null
    /// result throws.
    /// </summary>
    static AudioSource Sound(string name)
    {
        return GameObject.Find(name).GetComponent<AudioSource>();
    }

    /// <summary>
    /// Puts a copy on the ground at lane x (-3, 0 or 3 in these tests) and z, keeping the prefab's
    /// rotation.
    /// </summary>
    static GameObject Place(GameObject prefab, float x, float z)
    {
        return Object.Instantiate(prefab, new Vector3(x, 0, z), prefab.transform.rotation);
    }

    /// <summary>
    /// Keeps the lane and sets y to 0; children such as the power-up sphere move with the player,
    /// and the one frame lets the game react to the new spot.
    /// </summary>
    static void Teleport(float z)
    {
        PlayerAt.position = new Vector3(PlayerAt.position.x, 0, z);
        Run("frames 1");
    }

    [Fact]
    public void LaunchShowsTheMainMenuWithTheSavedSettingsAndMenuMusic()
    {
        // The prefs were cleared, so these are the defaults: MEDIUM quality, TOUCH input,
        // vibration on.
        Assert.Equal(GameState.MainMenu, State);
        Assert.Equal(new[] { "MainMenu" }, ActivePanels());
        Assert.Equal("MEDIUM", Element<Text>("Options", "Quality").text);
        Assert.Equal("TOUCH", Element<Text>("Options", "InputType").text);
        Assert.True(Element<Toggle>("Options", "Vibration").isOn);
        Assert.True(Sound("MainMenuBGM").isPlaying);
    }

    [Fact]
    public void StartGamePlaysTheCinematicThenStartsTheRun()
    {
        // One frame after StartGame, every panel is hidden and the mixer is on the Cinematic
        // snapshot.
        Run("send UI StartGame", "frames 1");
        Assert.Equal(GameState.Cinematic, State);
        Assert.Empty(ActivePanels());
        Assert.False(Sound("MainMenuBGM").isPlaying);
        Assert.True(Sound("PlayBGM").isPlaying && Sound("Breeze").isPlaying);
        Assert.Equal("Cinematic", AudioManager.Instance.mixer.current.name);

        // 50 frames, one second, reach the chicken sound; 49 more make the 100 frames that end the
        // cinematic.
        Run("frames 50");
        Assert.True(Sound("ChickenSound").isPlaying);

        Run("frames 49");
        var camera = CameraController.gameplayCamera;
        Assert.Equal(GameState.Playing, State);
        Assert.True(camera.GetComponent<Camera>().enabled && camera.GetComponent<AudioListener>().enabled);
        Assert.True(camera.transform.FindChild("Clouds").gameObject.activeSelf);
        Assert.Equal("GamePlay", AudioManager.Instance.mixer.current.name);
        // The enemy starts 2.88 units behind the player; the enemy test expects the gap to settle
        // at 5.
        Assert.Equal(2.88f, PlayerAt.position.z - Enemy.Instance.transform.position.z, 3);
        Assert.Null(GameObject.Find("Cinematic"));
        // The Playing panel appears one frame after the state change.
        Run("frames 1");
        Assert.Equal(new[] { "Playing" }, ActivePanels());
    }

    [Fact]
    public void TheRunScoresTenthsOfSecondsTimesTheMultiplierAndTheCameraFollowsForward()
    {
        Play();
        var camera = CameraController.gameplayCamera.transform;
        float startZ = PlayerAt.position.z, offset = camera.position.z - startZ;
        Place(ObstacleCollection.GetRandomCoinChain(), 3, startZ + 4);
        Run("key D", "frames 99");
        var game = GameManager.Instance;
        Assert.Equal(5, game.multiplier);
        // 99 frames are 1.98 seconds, 19 or 20 whole tenths, so at multiplier 5 the score lies in
        // 95 to 100, and the modulo check keeps it a multiple of 5.
        Assert.InRange(game.score, 19 * 5, 20 * 5);
        Assert.Equal(0, game.score % 5);
        Assert.Equal(game.score.ToString(), Element<Text>("Playing", "txtScore").text);
        Assert.Equal("4", Element<Text>("Playing", "txtCoin").text);
        Assert.True(PlayerAt.position.z > startZ + 19);
        Assert.Equal(3, PlayerAt.position.x, 1);
        // The camera keeps x 0 while the player is at x 3 and keeps its starting z offset, so it
        // follows forward only.
        Assert.Equal(0, camera.position.x);
        Assert.Equal(offset, camera.position.z - PlayerAt.position.z, 3);
        var track = GameObject.Find("World").GetComponent<CurveModifier>().mat[0];
        // PingPong over 20 minus 10 swings the curvature between -10 and 10 with distance: z 25
        // gives 15 - 10 = 5.
        Assert.Equal(Mathf.PingPong(PlayerAt.position.z, 20) - 10, track.vectors["_Curvature"].x, 3);
    }

    [Fact]
    public void KeysMoveOneLaneNeverPastTheEdgesAndTheEnemyFollowsLater()
    {
        Play();
        Run("key D");
        Assert.Equal(Lane.Right, CurrentLane);
        // A second D in the right lane keeps it there; lanes stop at the edges instead of
        // wrapping.
        Run("key D");
        Assert.Equal(Lane.Right, CurrentLane);
        Run("key A", "key A");
        Assert.Equal(Lane.Left, CurrentLane);
        Run("key A");
        Assert.Equal(Lane.Left, CurrentLane);
        // The enemy holds its x for 5 frames, then within 40 more reaches the player's lane at -3.
        float enemyX = Enemy.Instance.transform.position.x;
        Run("frames 5");
        Assert.Equal(enemyX, Enemy.Instance.transform.position.x);
        Run("frames 40");
        Assert.Equal(-3, Enemy.Instance.transform.position.x);
        Assert.Equal(-3, PlayerAt.position.x, 1);
    }

    [Fact]
    public void TapsAndSidewaysSwipesChangeLaneAndAnUpwardSwipeJumps()
    {
        Play();
        // Equal start and end points are taps: x 900 moves right from the middle, x 200 moves
        // back.
        Run("touch 900 900 900 900");
        Assert.Equal(Lane.Right, CurrentLane);
        Run("touch 200 900 200 900");
        Assert.Equal(Lane.Middle, CurrentLane);
        // From 600 to 200 is a swipe left; 200 to 600 with a 50-unit rise still counts as
        // sideways.
        Run("touch 600 900 200 900");
        Assert.Equal(Lane.Left, CurrentLane);
        Run("touch 200 900 600 950");
        Assert.Equal(Lane.Middle, CurrentLane);
        // A 400-unit move straight up keeps the lane and jumps.
        Run("touch 500 1000 500 1400", "frames 10");
        Assert.Equal(Lane.Middle, CurrentLane);
        Assert.True(PlayerAt.position.y > 0.5f);
    }

    [Fact]
    public void GyroscopeRollAndAccelerometerTiltChangeLane()
    {
        // One step from TOUCH selects ACCELEROMETER, as the options test shows.
        Run("send UI ChangeInput 1");
        Play();
        Run("accel 0.5", "frames 1");
        Assert.Equal(Lane.Right, CurrentLane);
        // Tilting straight to the other side moves nothing; the reading must return to 0 before
        // the next change.
        Run("accel -0.5", "frames 1");
        Assert.Equal(Lane.Right, CurrentLane);
        Run("accel 0", "frames 1", "accel -0.5", "frames 1");
        Assert.Equal(Lane.Middle, CurrentLane);

        // The second step selects GYROSCOPE. A roll from 90 to 104, 14 degrees, moves left;
        // swinging straight to 76 is ignored until 92, near rest, rearms it.
        Run("accel 0", "frames 1", "send UI ChangeInput 1", "tilt 90", "frames 1", "tilt 104", "frames 1");
        Assert.Equal(Lane.Left, CurrentLane);
        Run("tilt 76", "frames 1");
        Assert.Equal(Lane.Left, CurrentLane);
        Run("tilt 92", "frames 1", "tilt 76", "frames 1");
        Assert.Equal(Lane.Middle, CurrentLane);
        // Recalibrating at 50 moves the zero, so 64 is again 14 past it and moves left.
        Run("tilt 50", "send UI RecalibrateGyroscope", "frames 1", "tilt 64", "frames 1");
        Assert.Equal(Lane.Left, CurrentLane);
        // Recalibrated at 355, a reading of 5 is 10 degrees past it across 0/360 and still moves
        // left, so the difference wraps.
        Run("tilt 355", "send UI RecalibrateGyroscope", "frames 1", "tilt 5", "frames 1");
        Assert.Equal(Lane.Left, CurrentLane);
        // Back at 355 rearms; 340, 15 degrees the other way, returns to the middle.
        Run("tilt 355", "frames 1", "tilt 340", "frames 1");
        Assert.Equal(Lane.Middle, CurrentLane);
    }

    [Fact]
    public void JumpRisesAndLandsAndIsRefusedInTheAir()
    {
        Play();
        Run("key W", "frames 20");
        Assert.True(Sound("JumpSound").isPlaying);
        float rising = PlayerAt.position.y;
        Assert.True(rising > 1);
        // At 60 frames the player is falling, and the second W adds no upward speed.
        Run("frames 40", "key W");
        Assert.True(Player.Instance.GetComponent<Rigidbody>().velocity.y < 0);
        Run("frames 60");
        // By 120 frames the player is back on the ground, running at the base speed of 10.
        Assert.Equal(0, PlayerAt.position.y, 2);
        Assert.Equal(10, Player.Instance.GetComponent<Rigidbody>().velocity.z, 2);
    }

    [Fact]
    public void EachCoinAddsACoinAndMultiplierRaisesThePitchAndTheSpeed()
    {
        Play();
        Place(ObstacleCollection.GetRandomCoinChain(), 0, PlayerAt.position.z + 2);
        Run("frames 60");
        var game = GameManager.Instance;
        // Four coins give multiplier 5 and pitch 1 + 4/15, about 1.267.
        Assert.Equal(4, game.coins);
        Assert.Equal(5, game.multiplier);
        Assert.Equal(1 + 4 / 15f, Sound("CoinSound").pitch, 3);
        // 10.08 is 0.08 above the 10 the jump test expects with no coins.
        Assert.Equal(10.08f, Player.Instance.GetComponent<Rigidbody>().velocity.z, 3);
        Assert.Equal("4", Element<Text>("Playing", "txtCoin").text);
    }

    [Fact]
    public void ComboResetsAfterASecondWithoutACoin()
    {
        Play();
        var chain = ObstacleCollection.GetRandomCoinChain();
        Place(chain, 0, PlayerAt.position.z + 2);
        Run("frames 40");
        // A second chain within a second continues the combo: its first coin is the fifth, pitch 1
        // + 5/15.
        Place(chain, 0, PlayerAt.position.z + 2);
        Run("frames 10");
        Assert.Equal(1 + 5 / 15f, Sound("CoinSound").pitch, 3);
        // Two seconds without a coin end the combo, so the next coin counts as the first again: 1
        // + 1/15.
        Run("frames 100");
        Place(chain, 0, PlayerAt.position.z + 2);
        Run("frames 10");
        Assert.Equal(1 + 1 / 15f, Sound("CoinSound").pitch, 3);
    }

    [Fact]
    public void LaneChangesAreIgnoredInsideATunnel()
    {
        Play();
        // At z 235 key D is ignored; at 275 the same key moves right.
        Teleport(235);
        Run("key D");
        Assert.Equal(Lane.Middle, CurrentLane);
        Teleport(275);
        Run("key D");
        Assert.Equal(Lane.Right, CurrentLane);
    }

    [Fact]
    public void ThePowerUpPullsInNearbyCoinsForFiveSeconds()
    {
        Play();
        var sphere = PlayerAt.FindChild("PowerUpSphere").gameObject;
        float z = PlayerAt.position.z;
        // The coins lie one lane over, out of reach unless the sphere pulls them in.
        var powerUp = Place(ObstacleCollection.GetRandomPowerUp(), 0, z + 2);
        Place(ObstacleCollection.GetRandomCoinChain(), 3, z + 6);
        Run("frames 30");
        // A picked-up power-up is destroyed, and a destroyed object compares equal to null.
        Assert.True(powerUp == null);
        Assert.True(sphere.activeSelf);
        Assert.Equal(4, GameManager.Instance.coins);
        Place(ObstacleCollection.GetRandomPowerUp(), 0, PlayerAt.position.z + 2);
        // 30 + 235 frames, 5.3 seconds after the first pickup, the sphere is still on, so the
        // second pickup restarted the five seconds; 30 more frames pass five seconds from it.
        Run("frames 235");
        Assert.True(sphere.activeSelf);
        Run("frames 30");
        Assert.False(sphere.activeSelf);
        Place(ObstacleCollection.GetRandomCoinChain(), 3, PlayerAt.position.z + 6);
        Run("frames 60");
        // With the sphere off, coins one lane over stay out of reach and the count stays 4.
        Assert.Equal(4, GameManager.Instance.coins);
    }

    [Fact]
    public void TheTrackIsSpawnedAheadWithObstaclesCoinsAndACleanerBehind()
    {
        Play();
        float z = PlayerAt.position.z + 60;
        Place(ObstacleCollection.GetRandomObstacle(), 0, z);
        // A coin chain placed on an obstacle ends at x 2.6 within 40 frames.
        var inside = Place(ObstacleCollection.GetRandomCoinChain(), 0, z);
        var enemy = Enemy.Instance.transform.position;
        // Objects just in front of the enemy, behind the player, are removed within 40 frames.
        var behind = Place(ObstacleCollection.GetRandomObstacle(), -3, enemy.z + 1);
        var coinBehind = Place(ObstacleCollection.GetRandomCoinChain(), -3, enemy.z + 1).transform.FindChild("Coin");
        Run("frames 40");
        Assert.Equal(2.6f, inside.transform.position.x, 1);
        Assert.True(behind == null && coinBehind == null);

        var spawned = LevelSpawner.Instance.spawnedLevels;
        // Level i starts at z 100 × i: index 1 at 100, index 3 at 300.
        Assert.Equal(new[] { "StartLevel", "Level1" }, spawned.Select(l => l.name));
        Assert.Equal(100, spawned[1].transform.position.z);
        Teleport(155);
        Run("frames 20");
        Teleport(245);
        Run("frames 20");
        // Moving to 155 and then 245 adds two levels and removes StartLevel, whose destroyed entry
        // stays in the list, so the names are read past != null.
        Assert.Equal(new[] { "Level1", "Level2", "Level3" }, spawned.Where(l => l != null).Select(l => l.name));
        Assert.Equal(300, spawned[3].transform.position.z);
        var rows = GameObject.FindGameObjectsWithTag("obstacle").GroupBy(o => o.transform.position.z).ToArray();
        Assert.NotEmpty(rows);
        // For each row of equal z, InRange needs distinct x values at least the row's count and at
        // most 2: no two obstacles share a lane and one lane stays free.
        Assert.All(rows, row => Assert.InRange(row.Select(o => o.transform.position.x).Distinct().Count(), row.Count(), 2));
        Assert.All(GameObject.FindGameObjectsWithTag("obstacle"), o => Assert.Contains(o.transform.position.x, new[] { -3f, 0f, 3f }));
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("coin"));
    }

    [Fact]
    public void CaughtEndsTheRunSavesTheCoinsAndShowsTheTexts()
    {
        // Saving 5 first shows the loss adds the run's coins to the saved total.
        PlayerPrefs.SetInt("Coins", 5);
        Play();
        float startZ = PlayerAt.position.z;
        RunUntilCaught();
        Assert.Equal(GameState.Lost, State);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Sound("DeathSound").isPlaying);
        Assert.Equal(1, Handheld.vibrations);
        var game = GameManager.Instance;
        Assert.Equal(5 + game.coins, PlayerPrefs.GetInt("Coins"));
        float z = PlayerAt.position.z;
        Run("frames 50");
        // With time scale 0 the player stays put over the next 50 frames.
        Assert.Equal(z, PlayerAt.position.z);
        Assert.Equal(new[] { "Lost" }, ActivePanels());
        Assert.Equal("Coins:  " + game.coins, Element<Text>("Lost", "Coins").text);
        Assert.Equal("Score:  " + game.score, Element<Text>("Lost", "Score").text);
        // Distance is half the units run, truncated: 41 units give 20m.
        Assert.Equal("Distance:  " + (int)((z - startZ) / 2) + "m", Element<Text>("Lost", "Distance").text);
    }

    [Fact]
    public void EnemyKeepsWithinFiveUnitsWhileThePlayerRuns()
    {
        Play();
        Run("frames 300");
        Assert.Equal(GameState.Playing, State);
        // After six seconds the gap has grown from 2.88 to 5, within 0.1.
        Assert.Equal(5, PlayerAt.position.z - Enemy.Instance.transform.position.z, 1);
    }

    [Fact]
    public void PauseStopsTimeUnderThePausePanelAndResumeGoesOn()
    {
        Play();
        // The two frames let the pause take hold before the position is read.
        Run("send UI Pause", "frames 2");
        float z = PlayerAt.position.z;
        Run("frames 20");
        Assert.Equal(GameState.Paused, State);
        Assert.Equal(new[] { "Pause", "Playing" }, ActivePanels());
        Assert.Equal(z, PlayerAt.position.z);
        Run("send UI ResumeGame", "frames 20");
        Assert.Equal(GameState.Playing, State);
        // 20 frames at speed 10 make 4 units, so more than 3 shows the run went on.
        Assert.True(PlayerAt.position.z > z + 3);
    }

    [Fact]
    public void OptionsChangeAndSaveQualityInputVibrationAndVolumes()
    {
        Run("send UI OpenOptions", "frames 1");
        Assert.Equal(new[] { "Options" }, ActivePanels());
        // MEDIUM steps to HIGH, turning bloom on for both cameras, then wraps to LOW, level 0,
        // which turns it off.
        Run("send UI ChangeQuality 1");
        Assert.Equal("HIGH", Element<Text>("Options", "Quality").text);
        Assert.True(CameraController.gameplayCamera.GetComponent<Bloom>().enabled);
        Assert.True(Cinematic.cinematicCam.GetComponent<Bloom>().enabled);
        Run("send UI ChangeQuality 1");
        Assert.Equal("LOW", Element<Text>("Options", "Quality").text);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.False(CameraController.gameplayCamera.GetComponent<Bloom>().enabled);
        // TOUCH steps to ACCELEROMETER and then GYROSCOPE; recalibrating is offered only with the
        // gyroscope.
        Run("send UI ChangeInput 1");
        Assert.Equal("ACCELEROMETER", Element<Text>("Options", "InputType").text);
        Assert.False(Element<Button>("Options", "RecalibrateGyro").interactable);
        Run("send UI ChangeInput 1");
        Assert.Equal("GYROSCOPE", Element<Text>("Options", "InputType").text);
        Assert.True(Element<Button>("Options", "RecalibrateGyro").interactable);
        Run("send UI ToggleVibration false", "send UI UpdateBGMVolume -20", "send UI UpdateSFXVolume -5");
        Assert.Equal(-20, AudioManager.Instance.mixer.floats["BGMVolume"]);
        Assert.Equal(-5, AudioManager.Instance.mixer.floats["SFXVolume"]);
        Run("send UI PreviousMenu", "frames 1");
        Assert.Equal(new[] { "MainMenu" }, ActivePanels());

        // After the scene reloads, the options read back LOW, GYROSCOPE and vibration off, and the
        // later loss gives no vibration.
        Run("send UI MainMenu", "frames 2");
        Assert.Equal("LOW", Element<Text>("Options", "Quality").text);
        Assert.Equal("GYROSCOPE", Element<Text>("Options", "InputType").text);
        Assert.False(Element<Toggle>("Options", "Vibration").isOn);
        Play();
        RunUntilCaught();
        Assert.Equal(GameState.Lost, State);
        Assert.Equal(0, Handheld.vibrations);
    }

    [Fact]
    public void QualityAndInputWrapBothWaysAndSkipTheMissingGyroscope()
    {
        // Two steps back from MEDIUM pass LOW and wrap to HIGH, level 2.
        Run("send UI ChangeQuality -1", "send UI ChangeQuality -1");
        Assert.Equal("HIGH", Element<Text>("Options", "Quality").text);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Run("send UI ChangeInput -1");
        Assert.Equal("GYROSCOPE", Element<Text>("Options", "InputType").text);
        Run("send UI ChangeInput 1");
        Assert.Equal("TOUCH", Element<Text>("Options", "InputType").text);
        // With no gyroscope reported, one step back from TOUCH skips to ACCELEROMETER.
        Run("gyroscope no", "send UI ChangeInput -1");
        Assert.Equal("ACCELEROMETER", Element<Text>("Options", "InputType").text);
        Run("send UI ChangeInput 1");
        Assert.Equal("TOUCH", Element<Text>("Options", "InputType").text);
    }

    [Fact]
    public void ShopShowsTheSavedCoinsAndCreditsItsPanel()
    {
        PlayerPrefs.SetInt("Coins", 42);
        Run("send UI OpenShop", "frames 1");
        Assert.Contains("Shop", ActivePanels());
        Assert.Equal("42", Element<Text>("Shop", "Coins").text);
        // Credits replaces the shop panel instead of showing with it.
        Run("send UI OpenCredits", "frames 1");
        Assert.Contains("Credits", ActivePanels());
        Assert.DoesNotContain("Shop", ActivePanels());
    }

    [Fact]
    public void RestartReloadsIntoANewRunAndMainMenuIntoTheMenu()
    {
        Play();
        RunUntilCaught();
        // Restart goes straight into the cinematic with a fresh score; MainMenu later returns to
        // the menu with 0 coins and the player at z 0.
        Run("send UI RestartGame", "frames 2");
        Assert.Equal(GameState.Cinematic, State);
        Assert.Equal(0, GameManager.Instance.score);
        Run("frames 100");
        Assert.Equal(GameState.Playing, State);

        RunUntilCaught();
        Run("send UI MainMenu", "frames 2");
        Assert.Equal(GameState.MainMenu, State);
        Assert.Equal(new[] { "MainMenu" }, ActivePanels());
        Assert.Equal(0, GameManager.Instance.coins);
        Assert.Equal(0, PlayerAt.position.z);
    }

    [Fact]
    public void TheFpsLabelShowsTheSmoothedFrameTime()
    {
        // After 100 frames of 20 ms the smoothed label reads 20.0 ms; the frames and show outputs
        // are joined before the check.
        Assert.Contains("fps label \"20.0 ms (50 fps)\"", Host.Run("frames 100") + Host.Run("show"));
    }

    [Fact]
    public void UpdateSnowSetsTheProceduralMaterialsOnly()
    {
        Run("send World UpdateSnow 0.5");
        var materials = GameObject.Find("World").GetComponent<CurveModifier>().mat;
        // Single needs exactly one ProceduralMaterial among the track's materials, and only it
        // gets the snow value and one rebuild.
        var snow = materials.OfType<ProceduralMaterial>().Single();
        Assert.Equal(0.5f, snow.floats["Snow_Strength"]);
        Assert.Equal(1, snow.rebuilds);
    }

    [Fact]
    public void LoadSceneLoadsABuildIndexAndRefusesAMissingOne()
    {
        var first = GameManager.Instance;
        // The stub refuses an index past the scene list, so nothing loads and the same GameManager
        // remains; index 0 builds a new one that opens on the menu even after Options was opened.
        Run("send UI LoadScene 3", "frames 1");
        Assert.Same(first, GameManager.Instance);
        Run("send UI OpenOptions", "send UI LoadScene 0", "frames 1");
        Assert.NotSame(first, GameManager.Instance);
        Assert.Equal(GameState.MainMenu, State);
    }

    [Fact]
    public void EachStateShowsItsPanels()
    {
        // Options during a run keeps Playing shown, unlike Options from the menu; Pause also keeps
        // Playing under it.
        var expected = new (GameState state, string[] panels)[]
        {
            (GameState.Shop, new[] { "MainMenu", "Shop" }),
            (GameState.Credits, new[] { "MainMenu", "Credits" }),
            (GameState.Options, new[] { "Options" }),
            (GameState.Playing, new[] { "Playing" }),
            (GameState.Paused, new[] { "Pause", "Playing" }),
            (GameState.Options, new[] { "Playing", "Options" }),
            (GameState.Lost, new[] { "Lost" }),
            (GameState.Cinematic, new string[0]),
            (GameState.MainMenu, new[] { "MainMenu" })
        };
        foreach (var (state, panels) in expected)
        {
            GameManager.Instance.SetGameState(state);
            Run("frames 1");
            // Both sides are sorted, so the order of the UI root's children does not matter.
            Assert.Equal(panels.OrderBy(p => p), ActivePanels().OrderBy(p => p));
        }
    }

    [Fact]
    public void SidewaysTouchMovesOnlyWithTouchInput()
    {
        Run("send UI ChangeInput 1");
        Play();
        // Under accelerometer input a tap and a sideways swipe leave the lane alone, but an upward
        // swipe still jumps.
        Run("touch 900 900 900 900", "touch 200 900 600 900");
        Assert.Equal(Lane.Middle, CurrentLane);
        Run("touch 500 1000 500 1400", "frames 10");
        Assert.True(PlayerAt.position.y > 0.5f);
    }
}
