/*
 * Lists the game server states, declared from IDLE (0) to GAME_FINISHED (4).
 */
namespace MMO.Common
{
    public enum EGameServerSate
    {
        IDLE,
        WAIT_PLAYERS,
        REDY_TO_START_GAME,
        GAME,
        GAME_FINISHED,
    }
}
