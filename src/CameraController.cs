using UnityEngine;

public class CameraController : MonoBehaviour {

    public GameObject target;
    private Vector3 offset;
    public static GameObject gameplayCamera;

    void Awake()
    {
        // Stored statically so GameSettings can toggle Bloom on this camera without a reference.
        gameplayCamera = gameObject;
    }
    
	// Use this for initialization
	protected void Start () {
        // Set the offset between player character and camera
        offset = transform.position - target.transform.position;
	}
	
	// Update is called once per frame
	protected void LateUpdate () {
        // Maintain offset to player character
        Vector3 desiredPosition = target.transform.position;
        // X and Y are zeroed so the camera follows only forward progress and ignores lane changes
        // and jumps.
        desiredPosition.x = 0f;
        desiredPosition.y = 0f;
        transform.position = desiredPosition + offset;
	}
}
