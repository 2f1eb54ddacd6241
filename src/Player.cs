/*
 * Exposes the player object and its sound effects through static fields set in Awake, so other
 * scripts can reach them.
 */
using UnityEngine;

public class Player : MonoBehaviour {
    public static GameObject currentPlayer;
    public static Player Instance;

    public AudioSource chickenSound;
    public AudioSource coinSound;
    public AudioSource jumpSound;
    public AudioSource deathSound;

    void Awake()
    {
        Instance = this;
        currentPlayer = gameObject;
    }

    public void PlayChicken()
    {
        chickenSound.Play();
    }

    public void PlayCoin(int combo)
    {
        // Pitch rises with the combo and caps at double: combo 6 gives 1.4, and 15 or more gives
        // 2.
        coinSound.pitch = 1f + ((combo > 15) ? 1f : (combo/15f));
        coinSound.Play();
    }

    public void PlayJump()
    {
        jumpSound.Play();
    }

    public void PlayDeath()
    {
        deathSound.Play();
    }
}
