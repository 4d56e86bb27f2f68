/*
 * Groups six password strings, for home and guest before and after the game and for two referees,
 * with value equality over all of them.
 */
namespace EvraFen
{
    public class Password
    {
        public string HomeBeforeGame { get; set; }

        public string HomeAfterGame { get; set; }

        public string GuestBeforeGame { get; set; }

        public string GuestAfterGame { get; set; }

        public string Referee1 { get; set; }

        public string Referee2 { get; set; }

        /// <summary>
        /// All six passwords must match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var password = (Password) obj;

            // Uses string ==, so null fields are allowed and two nulls count as matching.
            return HomeBeforeGame == password.HomeBeforeGame && HomeAfterGame == password.HomeAfterGame &&
                   GuestBeforeGame == password.GuestBeforeGame && GuestAfterGame == password.GuestAfterGame &&
                   Referee1 == password.Referee1 && Referee2 == password.Referee2;
        }

        public override int GetHashCode()
        {
            // Only HomeBeforeGame is hashed, scaled by 13 with unchecked wraparound; since Equals
            // requires that field to match, equal objects share a hash.
            return (HomeBeforeGame != null ? HomeBeforeGame.GetHashCode() : 0) * 13;
        }
    }
}
