/// <summary>
/// Defines two enums: whether a player is connected or disconnected, and which of three gate types
/// is used.
/// </summary>
public enum PlayerState
{
    Connected,
    Disconnected
}

public enum TypeOfGate
{
    simple,
    cloth,
    clothSide
}
