/// <summary>
/// States of the StateMachine; NORMAL is the zero value and the plain gameplay state.
/// </summary>
public enum GAME_STATE
{
    NORMAL,
    INVENTORY,
    PAUSE,
    DEAD_PLAYER,
    INTRO,
    LOADING,
    LOADING_NEXT_ARCHIPELAGO,
    MENU
}
