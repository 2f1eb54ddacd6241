using UnityEngine;

public class CurveModifier : MonoBehaviour {

    private Vector3 actualCurveVector;
    public Vector3 curveVector;
    public Material[] mat;

    [Range(0, 1)]
    public float snowStrength;
    // Use this for initialization
    void Start () {
	}



    // Update is called once per frame
    void LateUpdate ()
    {
        if (GameManager.Instance.GetCurrentGameState() == GameState.Playing)
        {
            actualCurveVector = curveVector;
            // PingPong sweeps x from -curveVector.x to +curveVector.x as the player moves forward;
            // with x = 10, z = 25 gives 15 - 10 = 5.
            actualCurveVector.x = Mathf.PingPong(Player.currentPlayer.transform.position.z, curveVector.x * 2) - curveVector.x;

            foreach (Material m in mat)
            {
                m.SetVector("_Curvature", actualCurveVector);
            }
        }
    }

    private WaitForEndOfFrame wait = new WaitForEndOfFrame();

    public void UpdateSnow(float strength)
    {
        foreach (Material m in mat)
        {
            // Only procedural materials take the snow strength; plain materials are skipped.
            var pm = m as ProceduralMaterial;
            if (pm)
            {
                pm.SetProceduralFloat("Snow_Strength", strength);
                pm.RebuildTextures();
            }
        }
    }

    public void UpdateCurve(Vector3 factor)
    {
        foreach (Material m in mat)
        {
            m.SetVector("_Curvature", factor);
        }
    }
}
