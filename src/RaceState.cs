/// <summary>
/// The race flow RaceControl drives and each pilot reports: waiting for pilots, the shared
/// countdown, racing, finished.
/// </summary>
public enum RaceState
{
    PRE_START,
    COUNTDOWN,
    RACING,
    FINISHED
}
