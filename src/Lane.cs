/// <summary>
/// The three lanes; each value is also the multiplier of LevelSpawner.laneXOffset.
/// </summary>
public enum Lane
{
    Left = -1,
    Middle = 0,
    Right = 1
}
