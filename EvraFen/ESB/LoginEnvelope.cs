/*
 * Carries login credentials together with Nr, a Sport string and a list of Right entries, with
 * equality based on the credentials alone.
 */
using System.Collections.Generic;

namespace EvraFen.ESB
{
    public class LoginEnvelope
    {
        public string Login { get; set; }

        public string Password { get; set; }
        
        public string Nr { get; set; }

        public List<Right> Rights { get; set; }

        public string Sport { get; set; }

        /// <summary>
        /// Starts Rights as an empty list, so entries can be added without a null check.
        /// </summary>
        public LoginEnvelope()
        {
            Rights = new List<Right>();
        }

        /// <summary>
        /// Nr, Rights and Sport play no part, and string == lets either credential be null on
        /// either side.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var loginEnvelope = (LoginEnvelope)obj;

            return Login == loginEnvelope.Login &&
                   Password == loginEnvelope.Password;
        }

        public override int GetHashCode()
        {
            // Mixes only the two compared fields, so envelopes that are equal hash alike; a null
            // field contributes 0.
            return (Login != null ? Login.GetHashCode() : 0) * 397 ^ (Password != null ? Password.GetHashCode() : 0);
        }
    }
}
