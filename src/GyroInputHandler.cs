/*
 * Turns device tilt into one-frame turn signals for PlayerController. Gyroscope mode measures roll
 * against a calibrated attitude, and accelerometer mode reads sideways acceleration. A turn fires
 * once a threshold is passed and then stays disarmed until the device returns near level.
 * LateUpdate clears the flags so each turn is seen for a single frame.
 */
using UnityEngine;

public class GyroInputHandler : MonoBehaviour
{

    private float rotationZ;
    private float currentPos;
    private float accelerationX;
    private bool turnleft;
    private bool turnright;
    private bool allowGyro;
    private Quaternion initialOffset;

    public static GyroInputHandler Instance;
    private float minimumTurning = 14f;
    private bool firstRun = true;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (GameSettings.InputType == InputType.Gyroscope)
        {
            Input.gyro.enabled = true;
        }
    }

    // Update is called once per frame
    void Update () {

        // Calibration waits for the first frame whose attitude has a nonzero z angle, then stores
        // that attitude as the neutral pose.
        if (firstRun)
        {
            if (Input.gyro.attitude.eulerAngles.z != 0)
            {
                RecalibrateGyro();
                firstRun = false;
            }
        }

        if (GameSettings.InputType == InputType.Gyroscope)
        {
            // DeltaAngle gives the signed shortest difference: neutral 350 and current 10 give 20,
            // past the 14-degree threshold, so Turn reports left.
            rotationZ = Mathf.DeltaAngle(initialOffset.eulerAngles.z, Input.gyro.attitude.eulerAngles.z);
            // Returning within 4 degrees of neutral, or within 0.05 of zero acceleration, re-arms
            // turning.
            if (rotationZ >= -4 && rotationZ <= 4)
            {
                allowGyro = true;
            }
        }
        else if(GameSettings.InputType == InputType.Accelerometer)
        {
            accelerationX = Input.acceleration.x;
            if (accelerationX <= 0.05f && accelerationX >= -0.05f)
            {
                allowGyro = true;
            }
        }

        if (allowGyro)
        {
            Turn();
        }
	}

    void LateUpdate()
    {
        turnright = false;
        turnleft = false;
    }

    public void Turn()
    {
        if (rotationZ >= minimumTurning || accelerationX < -0.4f)
        {
            turnleft = true;
            allowGyro = false;
        }
        else if (rotationZ <= -minimumTurning || accelerationX > 0.4f)
        {
            turnright = true;
            allowGyro = false;
        }
    }

    public bool CanTurnRight()
    {
        return turnright;
    }

    public bool CanTurnLeft()
    {
        return turnleft;
    }

    void OnDestroy()
    {
        if(GyroCheck())
        Input.gyro.enabled = false;
    }

    public bool GyroCheck()
    {
        return SystemInfo.supportsGyroscope;
    }

    public void RecalibrateGyro()
    {
        initialOffset = Input.gyro.attitude;
    }
}
