/*
 * Adds a Team reference to the Event type named through the alias.
 */
using Event = EvraFen.ESB.Event;

namespace EvraFen.Events
{
    public class TeamEvent: Event
    {
        public Team Team { get; set; }
    }
}
