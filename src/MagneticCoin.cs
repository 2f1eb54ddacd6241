/*
 * Pulls a coin toward the current player each physics step while the coin lies ahead in z,
 * snapping onto the player once close.
 */
using UnityEngine;

public class MagneticCoin : MonoBehaviour {

    public GameObject player;
    // Use this for initialization
	void Start ()
	{
	    player = Player.currentPlayer;
	}

    void FixedUpdate()
    {
        if(transform.position.z > player.transform.position.z)
        {
            // Each step halves the remaining gap, e.g. 8 units becomes 4, then 2, then 1.
            transform.position = Vector3.Lerp(transform.position, player.transform.position, 0.5f);
        }

        if (Vector3.Magnitude(player.transform.position - transform.position) < 1f)
        {
            transform.position = player.transform.position;
        }
    }
}
