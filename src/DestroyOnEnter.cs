using UnityEngine;

public class DestroyOnEnter : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        // Destroys only obstacles and coins, so the player and track pieces pass through unharmed.
        if(other.tag == "obstacle" || other.tag == "coin")
        Destroy(other.gameObject);
    }
}
