/*
 * Bundles a list of Squad entries with an Amount and a LoginEnvelope; Amount is not tied to the
 * list's count.
 */
using System.Collections.Generic;

namespace EvraFen.ESB
{
    public class SquadEnvelope
    {
        public int Amount { get; set; }
    
        public List<Squad> Squads { get; set; }

        public LoginEnvelope Login { get; set; }

        public SquadEnvelope()
        {
            // Starts Squads empty rather than null.
            Squads = new List<Squad>();
        }
    }
}
