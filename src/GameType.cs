/// <summary>
/// The game modes started through AppManager/GameManager.GameStart.
/// </summary>
public enum GameType
{
    Stage,
    MultiPin10,
    Pin100,
    TwoPlayer
}
