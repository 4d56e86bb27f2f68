/*
 * Holds one shared session object, created on first read of Instance, carrying login, match list,
 * current match and id, online flag and current SIM.
 */
using EvraFen;
using EvraFen.ESB;
using System.Collections.Generic;

namespace Spielbericht.Core
{
    public class SessionController
    {
        private static SessionController instance = null;
        public LoginEnvelope Login { get; set; }
        public List<Match> Matches { get; set; }
        public Match CurrentMatch { get; set; }
        public int MatchId { get; set; }
        public bool online { get; set; }

        public SIM CurrentSim { get; set; }

        private SessionController()
        {
            // Matches starts empty, never null; the other properties start null, zero or false.
            this.Matches = new List<Match>();
        }

        public static SessionController Instance
        {
            get
            {
                // Every later read returns this same object.
                if (instance == null)
                {
                    instance = new SessionController();
                }
                return instance;
            }
        }
    }
}
