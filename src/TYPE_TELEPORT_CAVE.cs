/// <summary>
/// Exit kind of a cave teleport; cast to int it is the id of the door the player comes out at.
/// Door 0 is the plain way back, DOORS_COMPLETED the door that also completes the cave.
/// </summary>
public enum TYPE_TELEPORT_CAVE
{
    DOORS_COMPLETED = 1
}
