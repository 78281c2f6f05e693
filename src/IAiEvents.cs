/// <summary>
/// Receives the actions sent by the AI.
/// </summary>
public interface IAiEvents
{
    void ReceiveAiEvent(SAiEventActions _aiaction);
}
