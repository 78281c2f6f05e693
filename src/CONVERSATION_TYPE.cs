/// <summary>
/// Conversation set; the name is also the XML node under "conversations" in the texts file.
/// </summary>
public enum CONVERSATION_TYPE
{
    PIMPOLLO,
    GUARDIAN
}
