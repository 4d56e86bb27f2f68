using EvraFen;
using EvraFen.ESB;
using Newtonsoft.Json;
using System;
using System.IO;

namespace Spielbericht.Core
{
    /// <summary>
    /// Writes and reads the SIM of a match as a JSON ".sim" file in the SIM folder beside the
    /// executable, the folder Start opens.
    /// </summary>
    public class SimCreator
    {
        /// <summary>
        /// Writes "&lt;FileName&gt;.sim" for the SIM's match and makes the SIM the session's
        /// CurrentSim.
        /// </summary>
        public void createSimFile(SIM sim)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory + "/SIM/";
            Directory.CreateDirectory(folder);
            File.WriteAllText(folder + sim.Match.FileName + ".sim", JsonConvert.SerializeObject(sim, Formatting.Indented));
            SessionController.Instance.CurrentSim = sim;
        }

        /// <summary>
        /// Returns the match of the file's SIM and makes that SIM the CurrentSim. A JSON file that
        /// holds no match gives null; a file that is no JSON throws.
        /// </summary>
        public Match readSimFile(string path)
        {
            var sim = JsonConvert.DeserializeObject<SIM>(File.ReadAllText(path));
            if (sim == null || sim.Match == null)
            {
                return null;
            }

            SessionController.Instance.CurrentSim = sim;
            return sim.Match;
        }
    }
}
