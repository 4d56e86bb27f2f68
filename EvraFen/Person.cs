using System;

namespace EvraFen
{
    /// <summary>
    /// A player, referee or other official of a match.
    /// </summary>
    public class Person
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public DateTime Birthdate { get; set; }

        public int ShirtNumber { get; set; }

        public string IdNumber { get; set; }

        public string Password { get; set; }

        public Cost Cost { get; set; }

        /// <summary>
        /// A referee counts as competed unless set to false.
        /// </summary>
        public bool Competed { get; set; } = true;

        /// <summary>
        /// True when the person came with the match from the server.
        /// </summary>
        public bool Loaded { get; set; }
    }
}
