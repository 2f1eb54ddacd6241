/*
 * Runs the opening cinematic before play. Start hides the gameplay camera, its listener, its
 * clouds and the UI, and applies a fixed curvature. StartCinematic triggers the Animator, and
 * StartGame, run from the cinematic, hands control back and destroys this object. Other scripts
 * reach it through the static fields set in Awake.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Cinematic : MonoBehaviour {

    public GameObject actualCamera;
    public Enemy enemy;
    public CurveModifier curveMod;
    public AudioMixerSnapshot GamePlaySnapshot;
    public GameObject gamePlayUI;

    public static Cinematic Instance;
    public static GameObject cinematicCam;

	public void Start () {
	    // Disable control, can use legacy cinematics if Unity updates it's platform independence
        curveMod.UpdateCurve(new Vector3(-140, -80, 0));
        gamePlayUI.SetActive(false);
        actualCamera.GetComponent<Camera>().enabled = false;
        actualCamera.GetComponent<AudioListener>().enabled = false;
        actualCamera.transform.FindChild("Clouds").gameObject.SetActive(false);

        // Time scale is static, is kept across scene loads and is set to 0 by GameManager when a
        // run is lost, so it is reset here for the animation to play.
        Time.timeScale = 1;
	}

    public void Awake()
    {
        Instance = this;
        cinematicCam = gameObject;
    }

    public void StartCinematic()
    {
        GetComponent<Animator>().SetBool("GameStart", true);
    }

    // Run from cinematic
    public void StartGame()
    {
        actualCamera.GetComponent<Camera>().enabled = true;
        actualCamera.GetComponent<AudioListener>().enabled = true;
        actualCamera.transform.FindChild("Clouds").gameObject.SetActive(true);
        GamePlaySnapshot.TransitionTo(0f);
        enemy.ResetZCoordinate();
        curveMod.enabled = true;
        gamePlayUI.SetActive(true);
        GameManager.Instance.SetGameState(GameState.Playing);
        GameManager.Instance.startZ = Player.Instance.transform.position.z;

        // After destruction cinematicCam compares equal to null under Unity's object equality,
        // which is why GameSettings checks it before use.
        Destroy(gameObject);
    }

    public void PlayChicken()
    {
        Player.currentPlayer.GetComponent<Player>().PlayChicken();
    }
}
