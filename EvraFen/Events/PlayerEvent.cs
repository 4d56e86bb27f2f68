using Event = EvraFen.ESB.Event;

namespace EvraFen.Events
{
    /// <summary>
    /// Event of one player or official, with the game time and the score as entered.
    /// </summary>
    public class PlayerEvent: Event
    {
        public Category Category { get; set; }

        public string GameTime { get; set; }

        public string Score { get; set; }

        public bool Written { get; set; }

        public Passport Player { get; set; }

        /// <summary>
        /// Two events are equal when they have the same category for the same pass number and
        /// name. Time and score are ignored, so an entry of "0" or "00:00" finds the earlier one
        /// and removes it.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var playerEvent = (PlayerEvent) obj;

            return Category == playerEvent.Category && Key(Player) == Key(playerEvent.Player);
        }

        public override int GetHashCode()
        {
            return Category.GetHashCode() * 397 ^ Key(Player).GetHashCode();
        }

        private static string Key(Passport passport)
        {
            return passport == null ? "" : passport.PassNumber + "|" + (passport.Player == null ? "" : passport.Player.LastName + ", " + passport.Player.FirstName);
        }
    }
}
