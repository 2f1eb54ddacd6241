// The host: does the Unity engine's part for the built game. It builds the one scene in code, as
// the Unity scene holds it (plain boxes, no art), runs the frames on the stand-in engine in stubs/
// and takes the player's input and button presses as typed commands, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Holds the state that outlives a single command. The assets are built once by Start and reused by
/// every reload of build index 0. Run and Show then work on whatever scene is currently loaded,
/// reaching it through the scripts' static fields.
/// </summary>
public class Host
{
    // Assets, made once like the prefabs: they keep their state across scene loads.
    static GameObject[] levels;
    /// <summary>
    /// Show reads this mixer's current snapshot and its floats. BuildScene hands it to
    /// AudioManager, and Cinematic gets its GamePlay snapshot through FindSnapshot.
    /// </summary>
    static AudioMixer mixer;
    /// <summary>
    /// CurveModifier receives the whole array as curve.mat. Show reads _Curvature from element 0
    /// and Snow_Strength from the ProceduralMaterial.
    /// </summary>
    static Material[] materials;

    /// <summary>
    /// Commands are read until standard input ends, when ReadLine gives null. Start runs first, so
    /// a scene and its first frame already exist when the first command arrives.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Run(line));
        }
    }

    /// <summary>
    /// Sets up the device, the assets and build index 0 once, then loads the scene and runs its
    /// first frame.
    /// </summary>
    public static void Start()
    {
        // levels doubles as the first-run flag. On a later Start only the scene is reloaded, so
        // the layer names, the screen, the assets and the single registered scene are not set up
        // or added twice.
        if (levels == null)
        {
            // These layer names must match the layers given to the obstacle (8) and coin (9)
            // prefabs. LayerMask.GetMask looks a name up by its index in this array, so
            // GetMask("Coin") gives 1 << 9 = 512.
            LayerMask.names[8] = "Obstacle";
            LayerMask.names[9] = "Coin";
            Screen.width = 1080;
            Screen.height = 1920;
            // This is only the starting value; the gyroscope command can switch it later.
            SystemInfo.supportsGyroscope = true;
            BuildAssets();
            // BuildScene becomes build index 0, which is the index loaded just below.
            Engine.scenes.Add(BuildScene);
        }
        Engine.Load(0);
        // The frame right after loading gives every live behaviour its Start call, because
        // Engine.Frame starts unstarted behaviours before its first FixedUpdate.
        Engine.Frame();
    }

    static void BuildAssets()
    {
        // Objects made while Engine.prefabs is true are kept as templates outside the scene. The
        // flag is cleared at the end of the prefab section, before BuildScene runs, so the scene
        // objects are not treated the same way.
        Engine.prefabs = true;
        // The obstacle box is 2 wide, 2 tall and 1 deep. Its center is at y 1 with a half height
        // of 1, so it rests on the object's origin.
        var obstacle = new GameObject("Obstacle") { tag = "obstacle", layer = 8 };
        Box(obstacle, new Vector3(0, 1, 0), new Vector3(2, 2, 1), false);
        obstacle.AddComponent<Obstacle>();

        var coins = new GameObject("Coins");
        coins.AddComponent<CoinHandler>();
        // Four coins sit in a row along z at local offsets 0, 2, 4 and 6. Each is a 1-unit trigger
        // box resting at the origin's height (center y 0.5).
        for (int i = 0; i < 4; i++)
        {
            var coin = Child(coins, "Coin", new Vector3(0, 0, i * 2));
            coin.tag = "coin";
            coin.layer = 9;
            Box(coin, new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1), true);
        }

        var powerUp = new GameObject("PowerUps") { tag = "PowerUp" };
        Box(powerUp, new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1), true);
        powerUp.AddComponent<CoinMagnetTrigger>();

        // Each folder name maps to a one-element array holding its single prefab.
        Resources.folders["Obstacle"] = new UnityEngine.Object[] { obstacle };
        Resources.folders["Coins"] = new UnityEngine.Object[] { coins };
        Resources.folders["PowerUps"] = new UnityEngine.Object[] { powerUp };

        // Five track pieces are made, each a solid slab 9 wide and 100 long. With center z 50 and
        // size 100, a slab runs from z 0 to 100 around its origin, and with center y -0.5 and
        // height 1 its top is at y 0.
        levels = new GameObject[5];
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i] = new GameObject("Level" + i);
            Box(levels[i], new Vector3(0, -0.5f, 50), new Vector3(9, 1, 100), false);
        }
        // Only level 2 gets a tunnel. It is a trigger 9 by 10 by 40, centered 50 ahead of the
        // level's origin, so it spans z 30 to 70 and y 0 to 10.
        var tunnel = Child(levels[2], "Tunnel", new Vector3(0, 0, 50));
        tunnel.tag = "Tunnel";
        Box(tunnel, new Vector3(0, 5, 0), new Vector3(9, 10, 40), true);
        Engine.prefabs = false;

        // Both volumes start at 0, and snapshots[0], GamePlay, is the current snapshot from the
        // start.
        mixer = new AudioMixer();
        mixer.floats["BGMVolume"] = 0;
        mixer.floats["SFXVolume"] = 0;
        foreach (var name in new[] { "GamePlay", "Cinematic" })
        {
            mixer.snapshots.Add(new AudioMixerSnapshot { name = name, audioMixer = mixer });
        }
        mixer.current = mixer.snapshots[0];
        materials = new Material[] { new Material { name = "Track" }, new ProceduralMaterial { name = "Snow" } };
    }

    /// <summary>
    /// Build index 0: the scene's objects in the order the scripts need them, InputManager and
    /// GyroInputHandler before the player.
    /// </summary>
    static void BuildScene()
    {
        // Engine.Load sends Awake in the order components were added, so the order of the lines
        // below is the order of the scripts' Awake calls.
        new GameObject("GameManager").AddComponent<GameManager>();

        var input = new GameObject("Input");
        // Both input scripts share one object, and the PlayerController below is handed both of
        // them.
        var inputManager = input.AddComponent<InputManager>();
        var gyroInput = input.AddComponent<GyroInputHandler>();

        var player = new GameObject("Player") { tag = "Player" };
        // Each of the Player script's sound fields gets its own AudioSource on a child of the
        // player.
        var sounds = player.AddComponent<Player>();
        sounds.chickenSound = Sound(player, "ChickenSound", 1);
        sounds.coinSound = Sound(player, "CoinSound", 0.3f);
        sounds.jumpSound = Sound(player, "JumpSound", 0.5f);
        sounds.deathSound = Sound(player, "DeathSound", 2);
        var controller = player.AddComponent<PlayerController>();
        controller.inputManager = inputManager;
        controller.gyroInput = gyroInput;
        // A Rigidbody has gravity on by default, so each fixed step Physics.Step pulls the player
        // down and then pushes it back out of the solid slab underneath.
        controller.rigidBody = player.AddComponent<Rigidbody>();
        controller.jumpHeight = 8;
        controller.moveSpeed = 10;
        // GroundCheck sits at the player's origin, which is the bottom of the player's box.
        controller.groundCheck = Child(player, "GroundCheck", new Vector3(0, 0, 0));
        // The solid player box spans y 0 to 1 above the origin. That puts it exactly on the slabs'
        // top face at y 0.
        Box(player, new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1), false);
        // The sphere starts inactive; Show reports its activeSelf.
        Child(player, "PowerUpSphere", new Vector3(0, 0.5f, 0)).SetActive(false);

        var enemy = new GameObject("Enemy");
        enemy.transform.position = new Vector3(0, 0, -4);
        var chaser = enemy.AddComponent<Enemy>();
        // With gravity off, the enemy keeps its height. Its Rigidbody still matters: the Cleaner
        // child gets it as its attached body, and Physics.Step only reports trigger pairs where at
        // least one side has a body.
        enemy.AddComponent<Rigidbody>().useGravity = false;
        var cleaner = Child(enemy, "Cleaner", new Vector3(0, 0, 0));
        cleaner.AddComponent<DestroyOnEnter>();
        // This trigger is 9 wide, so it covers all three lane positions at x -3, 0 and 3. It sits
        // at the enemy's position.
        Box(cleaner, new Vector3(0, 1, 0), new Vector3(9, 2, 1), true);

        var camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0, 3, -6);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        camera.AddComponent<Bloom>();
        // CameraController follows the player object. Show later reaches this camera through
        // CameraController.gameplayCamera.
        camera.AddComponent<CameraController>().target = player;
        camera.AddComponent<FPSDisplay>();
        // Clouds is made a child so that Show can find it by name under the camera.
        Child(camera, "Clouds", new Vector3(0, 20, 60));

        var cinematicObject = new GameObject("Cinematic");
        var cinematic = cinematicObject.AddComponent<Cinematic>();
        cinematicObject.AddComponent<Animator>().clip = new[] { (1f, "PlayChicken"), (2f, "StartGame") };
        cinematicObject.AddComponent<Camera>();
        cinematicObject.AddComponent<Bloom>();

        var world = new GameObject("World");
        var curve = world.AddComponent<CurveModifier>();
        curve.enabled = false;
        curve.curveVector = new Vector3(10, -5, 0);
        curve.mat = materials;

        var audio = new GameObject("Audio");
        var audioManager = audio.AddComponent<AudioManager>();
        audioManager.mixer = mixer;
        audioManager.PlayBGM = Sound(audio, "PlayBGM", 0);
        audioManager.Breeze = Sound(audio, "Breeze", 0);
        audioManager.MainMenuBGM = Sound(audio, "MainMenuBGM", 0);
        // Only the main-menu music is started here. This happens while the scene is still being
        // built, before any script's Awake.
        audioManager.MainMenuBGM.Play();

        var ui = new GameObject("UI");
        var handler = ui.AddComponent<UIHandler>();
        ui.AddComponent<LoadSceneDemo>();
        var panels = new UIPanels();
        // Reflection over UIPanels' fields gives one child panel per field, named after the field.
        // Only MainMenu starts active, and Show later walks the UI object's children to list the
        // active panels.
        foreach (var field in typeof(UIPanels).GetFields())
        {
            var panel = Child(ui, field.Name, new Vector3(0, 0, 0));
            panel.SetActive(field.Name == "MainMenu");
            // UIPanels is a class, so SetValue writes into this panels instance. The
            // panels.Playing, panels.Options and similar reads below therefore see the new
            // objects.
            field.SetValue(panels, panel);
        }
        Set(handler, "UIPanels", panels);
        // Labels, buttons and toggles are children of their panel. That is how Show's
        // GetComponentsInChildren lists them under that panel.
        Set(handler, "gameplayUIElements", new GamePlayUIElements
        {
            txtCoin = Label(panels.Playing, "txtCoin"),
            txtScore = Label(panels.Playing, "txtScore")
        });
        Set(handler, "optionsUIElements", new OptionsUIElements
        {
            InputType = Label(panels.Options, "InputType"),
            Quality = Label(panels.Options, "Quality"),
            RecalibrateGyro = Child(panels.Options, "RecalibrateGyro", new Vector3(0, 0, 0)).AddComponent<Button>(),
            Vibration = Child(panels.Options, "Vibration", new Vector3(0, 0, 0)).AddComponent<Toggle>()
        });
        Set(handler, "gameOverUIElements", new GameOverUIElements
        {
            Coins = Label(panels.Lost, "Coins"),
            Score = Label(panels.Lost, "Score"),
            Distance = Label(panels.Lost, "Distance")
        });
        Set(handler, "shopUIElements", new ShopUIElements { Coins = Label(panels.Shop, "Coins") });

        // All these references are set while BuildScene runs, which is before Engine.Load sends
        // Awake, so the scripts already have them in Awake.
        cinematic.actualCamera = camera;
        cinematic.enemy = chaser;
        cinematic.curveMod = curve;
        cinematic.GamePlaySnapshot = mixer.FindSnapshot("GamePlay");
        cinematic.gamePlayUI = panels.Playing;

        // A fresh list is made on every load. Show counts its entries that are not null, reading
        // it through LevelSpawner.Instance.
        var spawner = new GameObject("LevelSpawner").AddComponent<LevelSpawner>();
        spawner.LevelPrefabs = levels;
        spawner.spawnedLevels = new List<GameObject>();
        // With Lane values -1, 0 and 1 as multipliers, an offset of 3 puts the lanes at x -3, 0
        // and 3.
        spawner.laneXOffset = 3;
        spawner.obstacleFrequency = 10;
        spawner.coinFrequency = 10;
        spawner.powerUpFrequency = 1;
        // The start slab runs from z -20 to 100 with its top at y 0, so the player at z 0 and the
        // enemy at z -4 both begin over it.
        var startLevel = new GameObject("StartLevel") { tag = "StartLevel" };
        Box(startLevel, new Vector3(0, -0.5f, 40), new Vector3(9, 1, 120), false);
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        // The offset is simply added to the parent's position at the moment the child is created.
        child.transform.position = parent.transform.position + localPosition;
        return child;
    }

    static void Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        // min and max are position + center ± size / 2, so a size of 2 reaches 1 unit to each side
        // of the center.
        var box = go.AddComponent<Collider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
    }

    static AudioSource Sound(GameObject parent, string name, float length)
    {
        var sound = Child(parent, name, new Vector3(0, 0, 0)).AddComponent<AudioSource>();
        sound.length = length;
        return sound;
    }

    static Text Label(GameObject panel, string name)
    {
        return Child(panel, name, new Vector3(0, 0, 0)).AddComponent<Text>();
    }

    // As Unity's serializer does, fills a script's private [SerializeField] field.
    static void Set(object script, string field, object value)
    {
        // GetField only finds instance non-public fields. A name that does not match one gives
        // null, and SetValue then throws.
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
    }

    static void Frames(int count)
    {
        // A count of 0 or less runs no frames.
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Carries out one typed command and returns what it prints.
    /// </summary>
    public static string Run(string line)
    {
        // Runs of spaces are ignored. A blank line prints nothing and runs no frame.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        // Every word after the command is also parsed as an invariant-culture float, and a word
        // that fails becomes 0. So "frames ten" runs no frames.
        var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0).ToArray();
        switch (words[0])
        {
            // The cast truncates, so "frames 2.9" runs 2 frames.
            case "frames" when words.Length == 2:
                Frames((int)numbers[0]);
                return "";
            // A name that does not parse falls through to the help text. A valid key is held for
            // exactly one frame and then released.
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Input.key = key;
                Frames(1);
                Input.key = KeyCode.None;
                return "";
            // A swipe takes three frames. Began comes at (X1, Y1), then Moved and Ended both come
            // at (X2, Y2). The touches are cleared afterwards so later frames see none.
            case "touch" when words.Length == 5:
                var phases = new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended };
                foreach (var phase in phases)
                {
                    int at = phase == TouchPhase.Began ? 0 : 2;
                    Input.touches = new[] { new Touch { phase = phase, position = new Vector2(numbers[at], numbers[at + 1]) } };
                    Frames(1);
                }
                Input.touches = new Touch[0];
                return "";
            case "tilt" when words.Length == 2:
                // No frame runs here, and the value stays until the next tilt command. The roll is
                // about z only, so "tilt -30" reads back through eulerAngles as z 330.
                Input.gyro.attitude = Quaternion.Euler(0, 0, numbers[0]);
                return "";
            case "accel" when words.Length == 2:
                // This value also holds until the next accel command; only x is set.
                Input.acceleration = new Vector3(numbers[0], 0, 0);
                return "";
            case "gyroscope" when words.Length == 2:
                // Any word other than "yes" turns the gyroscope off.
                SystemInfo.supportsGyroscope = words[1] == "yes";
                return "";
            case "send" when words.Length >= 3:
                var target = GameObject.Find(words[1]);
                if (target == null)
                {
                    return "no object " + words[1] + "\n";
                }
                // The optional fourth word is passed on as a string, otherwise null. Any further
                // words are ignored.
                target.SendMessage(words[2], words.Length > 3 ? words[3] : null);
                return "";
            case "show":
                return Show();
        }
        // An unknown command, or a known one with the wrong number of words, ends up here.
        return "commands: frames N | key A|D|W | touch X1 Y1 X2 Y2 | tilt DEGREES | accel X | gyroscope yes|no | send OBJECT METHOD [VALUE] | show\n";
    }

    static string OnOff(bool on)
    {
        return on ? "on" : "off";
    }

    /// <summary>
    /// What the screen and the speakers would show.
    /// </summary>
    static string Show()
    {
        // Show reads the scene through the scripts' static fields, so it expects a loaded scene in
        // which those fields are set.
        var game = GameManager.Instance;
        var player = Player.Instance;
        var text = new StringBuilder();
        text.AppendLine($"state {game.GetCurrentGameState()}, score {game.score}, coins {game.coins}, multiplier {game.multiplier}, time scale {Time.timeScale}");
        text.AppendLine($"player {player.transform.position} lane {player.GetComponent<PlayerController>().currentLane}, enemy {Enemy.Instance.transform.position}, camera {CameraController.gameplayCamera.transform.position}");
        var camera = CameraController.gameplayCamera;
        // The cinematic is reported as gone once Cinematic.cinematicCam compares equal to null.
        text.AppendLine($"main camera {OnOff(camera.GetComponent<Camera>().enabled)}, listener {OnOff(camera.GetComponent<AudioListener>().enabled)}, clouds {OnOff(camera.transform.FindChild("Clouds").gameObject.activeSelf)}, power-up sphere {OnOff(player.transform.FindChild("PowerUpSphere").gameObject.activeSelf)}, cinematic {(Cinematic.cinematicCam != null ? "running" : "gone")}");
        // Enumerating the UI transform visits its child panels. Each active one prints its labels'
        // text, its buttons' interactable flag and its toggles' isOn; any other behaviour adds
        // nothing.
        foreach (Transform panel in UIHandler.Instance.transform)
        {
            if (panel.gameObject.activeSelf)
            {
                text.Append("panel " + panel.name + ":");
                foreach (var element in panel.gameObject.GetComponentsInChildren<Behaviour>())
                {
                    text.Append(element is Text label ? $" {label.name} \"{label.text}\""
                        : element is Button button ? $" {button.name} button {OnOff(button.interactable)}"
                        : element is Toggle toggle ? $" {toggle.name} toggle {OnOff(toggle.isOn)}" : "");
                }
                text.AppendLine();
            }
        }
        // Only playing sources are listed. The pitch is shown to two decimals whenever it is not
        // 1.
        var playing = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.name + (s.pitch != 1 ? $" (pitch {s.pitch:0.00})" : ""));
        text.AppendLine("sounds playing: " + string.Join(", ", playing));
        text.AppendLine($"mixer snapshot {mixer.current.name}, " + string.Join(", ", mixer.floats.Select(f => f.Key + " " + f.Value)));
        var cinematicBloom = Cinematic.cinematicCam != null ? OnOff(Cinematic.cinematicCam.GetComponent<Bloom>().enabled) : "gone";
        text.AppendLine($"quality level {QualitySettings.GetQualityLevel()}, bloom main {OnOff(camera.GetComponent<Bloom>().enabled)}, bloom cinematic {cinematicBloom}");
        var snow = materials.OfType<ProceduralMaterial>().First();
        // The result is "none" until something sets _Curvature on the Track material.
        text.AppendLine($"curvature {(materials[0].vectors.TryGetValue("_Curvature", out var curvature) ? curvature.ToString() : "none")}, snow {snow.floats.GetValueOrDefault("Snow_Strength")} (rebuilt {snow.rebuilds}x)");
        text.AppendLine($"fps label \"{GUI.lastLabel}\", vibrations {Handheld.vibrations}");
        text.AppendLine("prefs: " + string.Join(", ", PlayerPrefs.ints.Select(p => p.Key + " " + p.Value)));
        float z = player.transform.position.z;
        // Obstacles, power-ups and tunnels are listed nearest first when their z lies strictly
        // between the player's z and 40 beyond it. With the player at z 10, one at z 49.5 is shown
        // and one at z 50 is not.
        var ahead = new[] { "obstacle", "PowerUp", "Tunnel" }.SelectMany(GameObject.FindGameObjectsWithTag)
            .Where(o => o.transform.position.z > z && o.transform.position.z < z + 40).OrderBy(o => o.transform.position.z);
        text.AppendLine("ahead: " + string.Join(", ", ahead.Select(o => o.name + " " + o.transform.position)));
        // spawnedLevels entries that compare equal to null are left out of the track count.
        text.AppendLine($"track pieces {LevelSpawner.Instance.spawnedLevels.Count(l => l != null)}, obstacles {GameObject.FindGameObjectsWithTag("obstacle").Length}, coins {GameObject.FindGameObjectsWithTag("coin").Length}, power-ups {GameObject.FindGameObjectsWithTag("PowerUp").Length}");
        return text.ToString();
    }
}
