/// <summary>
/// Three game phases, home, game and finish, numbered 0 to 2 in order.
/// </summary>
public enum GameState
{
    home,
    game,
    finish
}
