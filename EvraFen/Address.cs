namespace EvraFen
{
    /// <summary>
    /// Address of a team.
    /// </summary>
    public class Address
    {
    }
}
