/*
 * Same three fields as Right, Art, Recht and RechtAls, with no behavior.
 */
namespace EvraFen
{
    public class Squad
    {
        public int Art { get; set; }

        public string Recht { get; set; }

        public int RechtAls { get; set; }
    }
}
