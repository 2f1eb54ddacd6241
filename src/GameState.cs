/// <summary>
/// The screens and phases GameManager moves between; MainMenu is the state before any is set.
/// </summary>
public enum GameState
{
    MainMenu,
    Cinematic,
    Playing,
    Paused,
    Options,
    Lost,
    Shop,
    Credits
}
