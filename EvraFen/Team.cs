/*
 * Holds a team's identity, passwords, address, team number and shirt colors, plus its list of
 * Passport entries. No Equals override is declared, so two Team objects compare by reference.
 */
using System.Collections.Generic;

namespace EvraFen
{
    public class Team
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public string Password { get; set; }

        public string PasswordResult { get; set; }

        public Address Address { get; set; }

        public string TeamNr { get; set; }

        public string ShirtColorPlayer { get; set; }

        public string ShirtColorKeeper { get; set; }

        /// <summary>
        /// Starts empty, so Passports reads as non-null until a setter assigns null.
        /// </summary>
        private List<Passport> passports = new List<Passport>();

        public List<Passport> Passports
        {
            get { return passports; }
            set { passports = value; }
        }
    }
}
