namespace GameStates
{
    /// <summary>
    /// A state of the StateMachine, entered and left as the game state changes.
    /// </summary>
    public interface IGameState
    {
        GAME_STATE MyState { get; }

        void OnEnterState();

        void OnExitState();
    }
}
