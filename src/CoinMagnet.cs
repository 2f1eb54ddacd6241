using UnityEngine;

public class CoinMagnet : MonoBehaviour {

    private GameObject powerUpSphere;
    private WaitForFixedUpdate wait;
    private Collider[] coins;
    private bool running;
    
	// Use this for initialization
	void Start () {
        // Removing this component after five seconds ends the magnet, and OnDestroy then hides the
        // sphere unless another magnet still runs.
        Destroy(this, 5f);
        powerUpSphere = transform.FindChild("PowerUpSphere").gameObject;
        if (powerUpSphere != null)
        {
            powerUpSphere.SetActive(true);
        }

        wait = new WaitForFixedUpdate();
        running = true;
	}
	
	// Update is called once per frame
	void Update () {
	    if(running)
        {
            // The scan runs every frame, so coins that come within the 10-unit radius later are
            // caught too.
            coins = Physics.OverlapSphere(transform.position, 10f, LayerMask.GetMask("Coin"));

            foreach (var coin in coins)
            {
                // This check keeps each coin to a single MagneticCoin.
                if(coin.GetComponent<MagneticCoin>() == null)
                {
                    coin.gameObject.AddComponent<MagneticCoin>();
                }
            }
        }    
	}

    void OnDestroy()
    {
        // A magnet picked up while this one runs keeps the sphere until it ends too.
        if (powerUpSphere != null && GetComponents<CoinMagnet>().Length == 1)
        {
            powerUpSphere.SetActive(false);
        }
        running = false;
    }
}
