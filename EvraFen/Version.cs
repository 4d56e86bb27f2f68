/*
 * Holds an assembly version as a plain string.
 */
namespace EvraFen
{
    public class Version
    {
        public string AssemblyVersion { get; set; }
    }
}
