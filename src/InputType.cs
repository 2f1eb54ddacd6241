/// <summary>
/// These are the three input methods; Touch, as value 0, is the default value.
/// </summary>
public enum InputType
{
    Touch,
    Accelerometer,
    Gyroscope
}
