/*
 * Each frame a coin is within 1.5 units of an Obstacle-layer collider, it moves 0.1 along its
 * local x; after two seconds only this component is destroyed, which ends the nudging while the
 * coin stays.
 */
using UnityEngine;

public class CoinHandler : MonoBehaviour {

    public bool Magnetic;
	// Use this for initialization
	void Start () {
        Destroy(this, 2f);
    }

    void Update()
    {
        if (Physics.OverlapSphere(transform.position, 1.5f, LayerMask.GetMask("Obstacle")).Length != 0)
        {
            transform.Translate(.1f, 0, 0);
        }
    }
}
