/*
 * Keeps quality, input type and vibration as static settings mirrored to PlayerPrefs. The change
 * methods step an enum with wrap-around and save it. UpdateQualitySettings applies the quality
 * level and bloom to the cameras, and LoadUserPrefs restores everything at scene start. Applying
 * settings needs CameraController.gameplayCamera and UIHandler.Instance to be set beforehand.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityStandardAssets.ImageEffects;

public class GameSettings 
{
    public static Quality QualitySetting = Quality.Medium;
    public static InputType InputType = InputType.Touch;
    public static bool Vibration_Enabled = true;
    
    public static void ChangeQuality(int value)
    {
        // Steps by value and wraps at the ends: one step up from High gives Low, one step down
        // from Low gives High.
        int quality = (int) QualitySetting;
        quality += value;

        if (quality > (int)Quality.High)
        {
            quality = (int)Quality.Low;
        }
        if (quality < (int)Quality.Low)
        {
            quality = (int)Quality.High;
        }
        QualitySetting = (Quality)quality;

        PlayerPrefs.SetInt("Quality", quality);

        UpdateQualitySettings();
    }

    public static void toggleVibrations(bool enable)
    {
        Vibration_Enabled = enable;
        // Stored as 1 or 0 to match LoadUserPrefs, which treats only 1 as enabled.
        PlayerPrefs.SetInt("Vibration", enable ? 1 : 0); 
    }

    public static void UpdateQualitySettings()
    {
        // Maps Low, Medium and High to project quality levels 0, 1 and 2; bloom is on only at
        // High. The cinematic camera is null-checked because Cinematic destroys itself once play
        // starts.
        switch (QualitySetting)
        {
            case Quality.Low:
                QualitySettings.SetQualityLevel(0);
                CameraController.gameplayCamera.GetComponent<Bloom>().enabled = false;
                if (Cinematic.cinematicCam != null)
                {
                    Cinematic.cinematicCam.GetComponent<Bloom>().enabled = false;
                }
                break;
            case Quality.Medium:
                QualitySettings.SetQualityLevel(1);
                CameraController.gameplayCamera.GetComponent<Bloom>().enabled = false;
                if (Cinematic.cinematicCam != null)
                {
                    Cinematic.cinematicCam.GetComponent<Bloom>().enabled = false;
                }
                break;
            case Quality.High:
                QualitySettings.SetQualityLevel(2);
                CameraController.gameplayCamera.GetComponent<Bloom>().enabled = true;
                if (Cinematic.cinematicCam != null)
                {
                    Cinematic.cinematicCam.GetComponent<Bloom>().enabled = true;
                }
                break;
        }
    }

    public static void LoadUserPrefs()
    {
        // Defaults to Medium and Touch on first run; the stored ints are cast without range checks.
        QualitySetting = (Quality)PlayerPrefs.GetInt("Quality",(int)Quality.Medium);
        InputType = (InputType) PlayerPrefs.GetInt("InputType", (int)InputType.Touch);
        Vibration_Enabled = PlayerPrefs.GetInt("Vibration", 1) == 1;
        UpdateQualitySettings();
        UIHandler.Instance.UpdateOptionsUI();
    }

    public static void ChangeInput(int value)
    {
        int input = (int)InputType + value;
        // Without a gyroscope, the top of the cycle is Accelerometer instead of Gyroscope, and it
        // wraps the same way as ChangeQuality.
        if (SystemInfo.supportsGyroscope)
        {
            if (input > (int)InputType.Gyroscope)
            {
                input = (int)InputType.Touch;
            }

            if (input < (int)InputType.Touch)
            {
                input = (int)InputType.Gyroscope;
            }
        }
        else
        {
            if (input > (int)InputType.Accelerometer)
            {
                input = (int)InputType.Touch;
            }

            if (input < (int)InputType.Touch)
            {
                input = (int)InputType.Accelerometer;
            }
        }

        InputType = (InputType) input;
        // Only the setting is saved here; GyroInputHandler enables the gyroscope in its own Start.
        PlayerPrefs.SetInt("InputType", input);
        
    }
}
