/*
 * Bundles a Match with the checks, protest details, seal flags, passwords, staff count and
 * replacement referees kept alongside it. The Selection properties start as NothingSelected, the
 * enum's zero value, while Referee1Active and Referee2Active start true. Equality rests on Match,
 * Sealed and Passwords only, and the hash on Match alone.
 */
using System;
using EvraFen.ESB;

namespace EvraFen
{
    public class SIM
    {
        /// <summary>
        /// Leaves Match null until it is assigned.
        /// </summary>
        public SIM() {}

        public SIM(Match match)
        {
            Match = match;
        }

        public Selection Balls { get; set; }

        public Selection Clothing { get; set; }

        public bool EmergencySealed { get; set; }

        public Selection Field { get; set; }

        public Match Match { get; set; }

        public Selection PassportCheck { get; set; }

        public Password Passwords { get; set; }

        public string Protest { get; set; }

        public bool ProtestGuest { get; set; }

        public bool ProtestHome { get; set; }

        public bool Referee1Active { get; set; } = true;

        public bool Referee2Active { get; set; } = true;

        public string RefereeReport { get; set; }

        public Person ReplacementReferee1 { get; set; }

        public Person ReplacementReferee2 { get; set; }

        public bool Sealed { get; set; }

        public int Staff { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var sim = (SIM) obj;

            // Passwords go through static object.Equals, which accepts null on either side, but
            // Match.Equals is called on this instance's Match, so that must be non-null here.
            return Match.Equals(sim.Match) && Sealed == sim.Sealed && Equals(Passwords, sim.Passwords);
        }

        public override int GetHashCode()
        {
            // Hashes Match alone, times 89; Equals also requires equal Matches, so no member that
            // Equals ignores enters the hash.
            return (Match != null ? Match.GetHashCode() : 0) * 89;
        }
    }
}
