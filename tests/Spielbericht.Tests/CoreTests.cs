/*
 * Tests the core without any UI. SimCreator writes a SIM into the SIM folder beside the test
 * assembly and reads it back into SessionController. PDFCreator turns a SIM's squad into a
 * DataTable and a DataTable into an HTML table. Helper marks repeated shirt numbers, and the
 * ViewModel builds its menu tree. Most cases start from Sample.Sim(), and the expected values
 * follow its squad order and events.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using EvraFen;
using Spielbericht.Core;
using Xunit;

namespace Spielbericht.Tests
{
    public class CoreTests
    {
        [Fact]
        public void SimCreator_WritesTheSimIntoTheSimFolderAndReadsItBack()
        {
            var sim = Sample.Sim();
            sim.Passwords = new Password { HomeBeforeGame = "verschluesselt" };
            sim.EmergencySealed = true;
            // createSimFile also makes the written SIM the session's current one; Assert.Same
            // proves it is the same object, not a copy.
            new SimCreator().createSimFile(sim);
            Assert.Same(sim, SessionController.Instance.CurrentSim);

            // Clearing CurrentSim first shows that readSimFile, not the earlier write, sets it
            // again.
            SessionController.Instance.CurrentSim = null;
            // The path follows the sample FileName, so the file written above is the one read
            // back.
            var match = new SimCreator().readSimFile(AppDomain.CurrentDomain.BaseDirectory + "/SIM/Test_001_Heim_Gast.sim");

            var read = SessionController.Instance.CurrentSim;
            Assert.Same(read.Match, match);
            Assert.Equal("Bezirksliga", match.LeagueName);
            // Passports keep the order they were stored in, including the official's empty pass
            // number.
            Assert.Equal(new[] { "P12", "P10", "P2", "P5", "" }, match.HomeTeam.Passports.Select(p => p.PassNumber));
            Assert.Equal(PositionName.OfficalA, match.HomeTeam.Passports[4].Position.PositionName);
            Assert.False(match.HomeTeam.Passports[3].Active);
            Assert.Equal(new DateTime(1990, 5, 17), match.HomeTeam.Passports[0].Player.Birthdate);
            // The read events are new objects, so the lists match only through PlayerEvent's own
            // equality, element by element.
            Assert.Equal(sim.Match.PlayerEvents, match.PlayerEvents);
            Assert.Equal("12:30", match.PlayerEvents[0].GameTime);
            // 12.5 travel costs plus 20 allowance from the sample give 32.5.
            Assert.Equal(32.5m, match.Referee1.Cost.TravelCosts + match.Referee1.Cost.Allowance);
            Assert.True(match.Referee1.Competed);
            Assert.False(match.Referee2.Competed);
            Assert.Equal("verschluesselt", read.Passwords.HomeBeforeGame);
            Assert.True(read.EmergencySealed);
            // Only EmergencySealed was set, so Sealed must still be false after reading.
            Assert.False(read.Sealed);
        }

        [Fact]
        public void SimCreator_AFileWithoutASimGivesNullOrThrows()
        {
            string path = Path.GetTempFileName();
            // Valid JSON with no SIM content reads as null, while text that is not JSON throws.
            File.WriteAllText(path, "{}");
            Assert.Null(new SimCreator().readSimFile(path));
            File.WriteAllText(path, "Kein Spielbericht");
            Assert.ThrowsAny<Exception>(() => new SimCreator().readSimFile(path));
        }

        [Fact]
        public void PDFCreator_GetSquadDetailsListsActivePassportsWithTheirEvents()
        {
            var sim = Sample.Sim();
            DataTable home = PDFCreator.GetSquadDetails(new DataTable("Home"), sim);

            // Keepers first, then shirt numbers in natural order, officials last; inactive 5 is left out.
            Assert.Equal(new[] { "12", "2", "10", "OA" }, home.AsEnumerable().Select(r => r["NR"].ToString()));
            // Row 2 is shirt 10: its name is written last name first, its birth date as
            // dd.MM.yyyy, and its 12:30 time penalty goes in the 2MIN column.
            Assert.Equal("Muster, Max", home.Rows[2]["NAME"]);
            Assert.Equal("17.05.1990", home.Rows[2]["GEBDAT"]);
            Assert.Equal("12:30", home.Rows[2]["2MIN"]);
            // The official's warning had GameTime "5", which lands in column V as the integer 5.
            Assert.Equal(5, home.Rows[3]["V"]);
            Assert.Equal("", home.Rows[1]["2MIN"]);
            // The PDF table drops the keeper and official flag columns that the grid view keeps.
            Assert.False(home.Columns.Contains("Torwart") || home.Columns.Contains("Offizieller"));

            // The guest team has no passports, so its table comes back null instead of empty.
            Assert.Null(PDFCreator.GetSquadDetails(new DataTable("Guest"), sim));
        }

        [Fact]
        public void PDFCreator_ConvertDataTableToHTMLWritesAHeaderRowAndOneRowPerRecord()
        {
            var dt = new DataTable();
            dt.Columns.Add("NR");
            dt.Columns.Add("2MIN(1)");
            dt.Rows.Add("7", "10:00");
            // The header drops the bracketed suffix, so 2MIN(1) is written as 2MIN, and each cell
            // is a plain td with no escaping of its own.
            Assert.Equal("<table border=\"1\" style=\"width:100%;\"><tr><td>NR</td><td>2MIN</td></tr><tr><td>7</td><td>10:00</td></tr></table>", PDFCreator.ConvertDataTableToHTML(dt));
        }

        [Fact]
        public void Helper_CheckDataTableFlagsRowsThatShareAShirtNumber()
        {
            var dt = new DataTable();
            dt.Columns.Add("Trikotnummer", typeof(int));
            dt.Columns.Add("Farbe", typeof(bool));
            dt.Rows.Add(7, false);
            dt.Rows.Add(9, false);
            dt.Rows.Add(7, false);
            // Both rows with shirt 7 get Farbe true, while the single 9 stays false.
            Helper.CheckDataTable(dt);
            Assert.Equal(new[] { true, false, true }, dt.AsEnumerable().Select(r => r.Field<bool>("Farbe")));
        }

        [Fact]
        public void ViewModel_BuildsTheMenuTree()
        {
            // Assert.Single fails on no items and on more than one, so the tree must have exactly
            // one root.
            var menu = Assert.Single(new ViewModel.ViewModel().MenuItems);
            Assert.Equal("Menü", menu.Header);
            var windows = Assert.Single(menu.SubItems);
            Assert.Equal("Fenster", windows.Header);
            Assert.Equal(new[] { "Heimkader", "Gastkader", "Offizielle", "Versiegeln", "Neues Spiel", "Spiel" }, windows.SubItems.Select(m => m.Header));
        }
    }
}
