/*
 * Pairs an Amount with a LoginEnvelope holding the credentials.
 */
namespace EvraFen.ESB
{
    public class MatchEnvelope
    {
        public int Amount { get; set; }

        public LoginEnvelope Login { get; set; }
    }
}
