/*
 * Carries a Team together with a separate TeamNr string.
 */
namespace EvraFen.ESB
{
    public class PassportEnvelope
    {
        public Team Team { get; set; }

        public string TeamNr { get; set; }
    }
}
