/*
 * Tests the data the WPF windows bind to and the resources embedded in the main assembly.
 * GridViewModel reads its squads from SessionController's current SIM and match, so both are set
 * before it is built. The template test checks every placeholder that the report fill-in replaces,
 * and that the logo is embedded.
 */
using System.Data;
using System.IO;
using System.Linq;
using EvraFen;
using Spielbericht.Core;
using Spielbericht.ViewModel;
using Xunit;

namespace Spielbericht.Tests
{
    public class WindowDataTests
    {
        [Fact]
        public void GridViewModel_ShowsTheActivePassportsWithTheirEvents()
        {
            var sim = Sample.Sim();
            // Both the SIM and its match must be in the session before the view model is created.
            SessionController.Instance.CurrentSim = sim;
            SessionController.Instance.CurrentMatch = sim.Match;
            var viewModel = new GridViewModel();

            DataTable home = viewModel.SquadHomeDetails;
            // The order matches the PDF table, with keepers first and officials last, but the
            // columns have their own names and the Torwart and Offizieller flags are kept.
            Assert.Equal(new[] { "12", "2", "10", "OA" }, home.AsEnumerable().Select(r => r["Trikotnummer"].ToString()));
            Assert.True((bool)home.Rows[0]["Torwart"]);
            Assert.Equal("12:30", home.Rows[2]["ZweiMin1"]);
            Assert.Equal("", home.Rows[1]["ZweiMin1"]);
            Assert.True((bool)home.Rows[3]["Offizieller"]);
            Assert.Equal(5, home.Rows[3]["Verwarnung"]);
            // With no guest passports the grid gets an empty table, whereas PDFCreator returns
            // null.
            Assert.Empty(viewModel.SquadGuestDetails.Rows);
            Assert.Equal("Gast", viewModel.ClubNameGuest);

            // A squad without active passports still gives a table that takes a new passport.
            sim.Match.HomeTeam.Passports.Clear();
            // The view model is rebuilt so that it reads the now empty home squad.
            viewModel = new GridViewModel();
            // AddPlayerHandler must work on a table that has its columns but no rows.
            viewModel.AddPlayerHandler(Sample.Pass("P7", "Nina", "Neu", 7, PositionName.FieldPlayer));
            Assert.Equal("7", viewModel.SquadHomeDetails.Rows[0]["Trikotnummer"]);
        }

        [Fact]
        public void Resources_TheReportTemplateHoldsEveryPlaceholderAndTheLogoIsEmbedded()
        {
            var assembly = typeof(PDFCreator).Assembly;
            string template;
            // An embedded resource name is the default namespace followed by the folder and file
            // names, joined by dots.
            using (var reader = new StreamReader(assembly.GetManifestResourceStream("Spielbericht.Resources.Spielbericht_Lite_Template.html")))
            {
                template = reader.ReadToEnd();
            }

            // Every placeholder that PDFCreator.GetMatchReport replaces.
            foreach (string name in new[] { "LeagueName", "GameNumber", "Date", "Time", "Hall", "TechnicalDelegate", "Timekeeper", "TimekeeperID",
                "Secretary", "SecretaryID", "RefereeObserver", "Home", "Guest", "Field", "Staff", "Dress", "Balls", "Spectator", "Winner",
                "GoalsEnd1", "GoalsEnd2", "GoalsHT1", "GoalsHT2", "PassControl", "RefereeReport", "Protest", "HomeTeam", "GuestTeam",
                "Referee1", "Referee1TravelCosts", "Referee1Allowance", "Referee1Sum", "Referee2", "Referee2TravelCosts",
                "Referee2Allowance", "Referee2Sum", "RefereeSum" })
            {
                // Placeholders are written in braces, for example {LeagueName}.
                Assert.Contains("{" + name + "}", template);
            }
            Assert.NotNull(assembly.GetManifestResourceStream("Spielbericht.Resources.SIS_Logo.png"));
        }
    }
}
