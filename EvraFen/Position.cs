/*
 * Holds a passport's position name and whether it is a goalkeeper's.
 */
namespace EvraFen
{
    public class Position
    {
        public PositionName PositionName { get; set; }

        public bool Goalkeeper { get; set; }
    }
}
