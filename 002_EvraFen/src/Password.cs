namespace EvraFen
{
    /// <summary>
    /// Six passwords for one match: each team before and after play, and each referee.
    /// </summary>
    public class Password
    {
        public string HomeBeforeGame { get; set; }

        public string HomeAfterGame { get; set; }

        public string GuestBeforeGame { get; set; }

        public string GuestAfterGame { get; set; }

        public string Referee1 { get; set; }

        public string Referee2 { get; set; }
    }
}
