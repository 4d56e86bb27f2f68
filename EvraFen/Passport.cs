namespace EvraFen
{
    /// <summary>
    /// A player's or official's pass for one team.
    /// </summary>
    public class Passport
    {
        public string PassNumber { get; set; }

        public Position Position { get; set; }

        public Person Player { get; set; }

        public bool Active { get; set; }

        /// <summary>
        /// Set when the list holds the team's squad, officials A to D included.
        /// </summary>
        public bool Squad { get; set; }
    }
}
