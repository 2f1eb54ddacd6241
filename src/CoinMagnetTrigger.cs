using UnityEngine;

public class CoinMagnetTrigger : MonoBehaviour {

    // Use this for initialization
    void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            other.gameObject.AddComponent<CoinMagnet>();
            // Removing the pickup right away lets it grant only one magnet.
            Destroy(this.gameObject);
        }
    }
}
