/// <summary>
/// The flow of an offline time trial in GamePlayOffline. Being first, COUNTDOWN is also the value
/// before a trial starts.
/// </summary>
public enum OfflineState
{
    COUNTDOWN,
    RACING,
    FINISHED
}
