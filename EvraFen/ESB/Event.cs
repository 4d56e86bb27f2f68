namespace EvraFen.ESB
{
    /// <summary>
    /// Base of the events recorded for a match.
    /// </summary>
    public class Event
    {
    }
}
