/// <summary>
/// Phase of a battle, kept in GameInterface.gameState.
/// </summary>
public enum GAMESTATE
{
    loading,
    ready,
    game,
    win,
    lose
}
