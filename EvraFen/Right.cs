/*
 * Plain data holder for Art, Recht and RechtAls, with no behavior.
 */
namespace EvraFen
{
    public class Right
    {
        public int Art { get; set; }

        public string Recht { get; set; }

        public int RechtAls { get; set; }
    }
}
