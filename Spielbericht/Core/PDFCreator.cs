/*
 * Builds a match report PDF from a SIM record. GetMatchReport reads an HTML template embedded in
 * the assembly and fills its brace placeholders with match, official, referee and squad data. It
 * then renders the result to an A4 PDF, saves it under the SIM subfolder of the application base
 * directory and opens it. Each team's squad comes from GetSquadDetails, which lists active
 * passports, writes penalty events into their rows and sorts goalkeepers first, then numbers,
 * using NaturalSortComparer. ConvertDataTableToHTML turns each squad table into HTML for the
 * template. Exceptions while saving or opening are caught and shown in a message box.
 */
using System.Reflection;
using EvraFen;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using TheArtOfDev.HtmlRenderer.PdfSharp;
using PdfSharp = PdfSharpCore;
using System.Data;
using System.Windows;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Spielbericht.Core
{
    /// <summary>
    /// Has only static methods and a nested comparer type, so no state is shared between report
    /// runs.
    /// </summary>
    public class PDFCreator
    {
        /// <summary>
        /// Produces and opens the report for one match. value.Match, its teams, hall, both referees
        /// and Spectator are dereferenced without null checks and must be set. The optional
        /// officials and replacement referees are checked before use.
        /// </summary>
        public static void GetMatchReport(SIM value, string sVersion)
        {
            var assembly = Assembly.GetExecutingAssembly();
            string resourceName = "Spielbericht.Resources.Spielbericht_Lite_Template.html";
            string HTMLReport = "";
            var items = assembly.GetManifestResourceNames();
            // Reads the whole template into memory. GetManifestResourceStream returns null for an
            // unknown resource name, and the StreamReader constructor then throws.
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                HTMLReport = reader.ReadToEnd();
            }

            string sWinner = "";
            // The winner comes from the final goals. For example, 25:23 gives the home team's name
            // and 24:24 gives the draw text.
            if (value.Match.GoalsEnd1 > value.Match.GoalsEnd2)
            {
                sWinner = value.Match.HomeTeam.Name;
            }
            else if (value.Match.GoalsEnd1 < value.Match.GoalsEnd2)
            {
                sWinner = value.Match.GuestTeam.Name;
            }
            else
            {
                sWinner = "Unentschieden";
            }

            var dtHome = new DataTable("Home");
            string htmlHome = "";
            var dtGuest = new DataTable("Guest");
            string htmlGuest = "";

            // Each call adds the squad columns to its own table, and the table name Home or
            // anything else selects home or guest passports. A null result means the team had no
            // active passport, and its placeholder then gets an empty string.
            dtHome = GetSquadDetails(dtHome, value);
            dtGuest = GetSquadDetails(dtGuest, value);

            if (dtHome != null)
                htmlHome = ConvertDataTableToHTML(dtHome);

            if (dtGuest != null)
                htmlGuest = ConvertDataTableToHTML(dtGuest);

            Person Referee1 = new Person();
            Person Referee2 = new Person();

            // A referee who competed is copied as is. Otherwise a replacement with a non-empty
            // last name is used. If neither applies, the Person stays as its constructor left it.
            if (value.Match.Referee1.Competed)
            {
                Referee1.LastName = value.Match.Referee1.LastName;
                Referee1.FirstName = value.Match.Referee1.FirstName;
                Referee1.Cost = value.Match.Referee1.Cost;
            }
            else if (value.ReplacementReferee1 != null && value.ReplacementReferee1.LastName != "")
            {
                Referee1.LastName = value.ReplacementReferee1.LastName;
                Referee1.FirstName = value.ReplacementReferee1.FirstName;
                Referee1.Cost = value.ReplacementReferee1.Cost;
            }

            if (value.Match.Referee2.Competed)
            {
                Referee2.LastName = value.Match.Referee2.LastName;
                Referee2.FirstName = value.Match.Referee2.FirstName;
                Referee2.Cost = value.Match.Referee2.Cost;
            }
            else if (value.ReplacementReferee2 != null && value.ReplacementReferee2.LastName != "")
            {
                Referee2.LastName = value.ReplacementReferee2.LastName;
                Referee2.FirstName = value.ReplacementReferee2.FirstName;
                Referee2.Cost = value.ReplacementReferee2.Cost;
            }

            HTMLReport = HTMLReport.Replace("{LeagueName}", value.Match.LeagueName);
            // Keeps the characters from index 36 on. LeagueNumber must be at least 36 characters
            // long, or Substring throws ArgumentOutOfRangeException.
            HTMLReport = HTMLReport.Replace("{GameNumber}", value.Match.LeagueNumber.Substring(36));
            HTMLReport = HTMLReport.Replace("{Date}", value.Match.GameDate.ToShortDateString());
            HTMLReport = HTMLReport.Replace("{Time}", value.Match.GameBegin.ToShortTimeString());
            // A hall named unbekannt yields an empty field instead of the name, street and
            // postcode/city line.
            HTMLReport = HTMLReport.Replace("{Hall}", value.Match.Hall.Name != "unbekannt" ? value.Match.Hall.Name + ", " + value.Match.Hall.Street + ", " + value.Match.Hall.PostcodeCity : "");
            // Each optional official prints as "LastName, FirstName" only when present with a
            // non-empty last name. The ID placeholders print only when IdNumber is non-empty.
            HTMLReport = HTMLReport.Replace("{TechnicalDelegate}", value.Match.TechnicalDelegate != null && value.Match.TechnicalDelegate.LastName != "" ? value.Match.TechnicalDelegate.LastName + ", " + value.Match.TechnicalDelegate.FirstName : "");
            HTMLReport = HTMLReport.Replace("{Timekeeper}", value.Match.Timekeeper != null && value.Match.Timekeeper.LastName != "" ? value.Match.Timekeeper.LastName + ", " + value.Match.Timekeeper.FirstName : "");
            HTMLReport = HTMLReport.Replace("{TimekeeperID}", value.Match.Timekeeper != null && value.Match.Timekeeper.IdNumber != "" ? "(Ausweisnummer: " + value.Match.Timekeeper.IdNumber + ")" : "");
            HTMLReport = HTMLReport.Replace("{Secretary}", value.Match.Secretary != null && value.Match.Secretary.LastName != "" ? value.Match.Secretary.LastName + ", " + value.Match.Secretary.FirstName : "");
            HTMLReport = HTMLReport.Replace("{SecretaryID}", value.Match.Secretary != null && value.Match.Secretary.IdNumber != "" ? "(Ausweisnummer: " + value.Match.Secretary.IdNumber + ")" : "");
            HTMLReport = HTMLReport.Replace("{RefereeObserver}", value.Match.RefereeObserver != null && value.Match.RefereeObserver.LastName != "" ? value.Match.RefereeObserver.LastName + ", " + value.Match.RefereeObserver.FirstName : "");
            HTMLReport = HTMLReport.Replace("{Home}", value.Match.HomeTeam.Name);
            HTMLReport = HTMLReport.Replace("{Guest}", value.Match.GuestTeam.Name);

            // A Selection value other than NothingSelected, OK or NOK leaves the placeholder text in
            // the output.
            if (value.Field == Selection.NothingSelected)
            {
                HTMLReport = HTMLReport.Replace("{Field}", "keine Auswahl getroffen");
            }
            else if (value.Field == Selection.OK)
            {
                HTMLReport = HTMLReport.Replace("{Field}", "OK");
            }
            else if (value.Field == Selection.NOK)
            {
                HTMLReport = HTMLReport.Replace("{Field}", "nicht OK");
            }

            HTMLReport = HTMLReport.Replace("{Staff}", value.Staff.ToString());

            // Clothing and Balls use the same three-way mapping as Field.
            if (value.Clothing == Selection.NothingSelected)
            {
                HTMLReport = HTMLReport.Replace("{Dress}", "keine Auswahl getroffen");
            }
            else if (value.Clothing == Selection.OK)
            {
                HTMLReport = HTMLReport.Replace("{Dress}", "OK");
            }
            else if (value.Clothing == Selection.NOK)
            {
                HTMLReport = HTMLReport.Replace("{Dress}", "nicht OK");
            }

            if (value.Balls == Selection.NothingSelected)
            {
                HTMLReport = HTMLReport.Replace("{Balls}", "keine Auswahl getroffen");
            }
            else if (value.Balls == Selection.OK)
            {
                HTMLReport = HTMLReport.Replace("{Balls}", "OK");
            }
            else if (value.Balls == Selection.NOK)
            {
                HTMLReport = HTMLReport.Replace("{Balls}", "nicht OK");
            }

            HTMLReport = HTMLReport.Replace("{Spectator}", value.Match.Spectator.ToString());
            HTMLReport = HTMLReport.Replace("{Winner}", sWinner);
            HTMLReport = HTMLReport.Replace("{GoalsEnd1}", value.Match.GoalsEnd1.ToString());
            HTMLReport = HTMLReport.Replace("{GoalsEnd2}", value.Match.GoalsEnd2.ToString());
            HTMLReport = HTMLReport.Replace("{GoalsHT1}", value.Match.GoalsHT1.ToString());
            HTMLReport = HTMLReport.Replace("{GoalsHT2}", value.Match.GoalsHT2.ToString());

            // For the passport check, OK and NOK map to referee-check texts rather than to OK and
            // nicht OK.
            if (value.PassportCheck == Selection.NothingSelected)
            {
                HTMLReport = HTMLReport.Replace("{PassControl}", "keine Auswahl getroffen");
            }
            else if (value.PassportCheck == Selection.OK)
            {
                HTMLReport = HTMLReport.Replace("{PassControl}", "Kontrolle durch Schiedsrichter - ohne Anmerkung");
            }
            else if (value.PassportCheck == Selection.NOK)
            {
                HTMLReport = HTMLReport.Replace("{PassControl}", "Kontrolle durch Schiedsrichter - siehe Bericht");
            }

            // The referee report is inserted unchanged. An empty Protest becomes the fixed
            // no-protest notice.
            HTMLReport = HTMLReport.Replace("{RefereeReport}", value.RefereeReport);
            HTMLReport = HTMLReport.Replace("{Protest}", value.Protest == "" ? "KEIN EINSPRUCH ANGEKÜNDIGT." : value.Protest);
            // These placeholders take the complete HTML tables built from the squad DataTables.
            HTMLReport = HTMLReport.Replace("{HomeTeam}", htmlHome);
            HTMLReport = HTMLReport.Replace("{GuestTeam}", htmlGuest);
            HTMLReport = HTMLReport.Replace("{Referee1}", Referee1 != null ? Referee1.LastName + ", " + Referee1.FirstName : "");
            // Amounts use the current culture's currency format through {0:C}. A missing Cost
            // falls back to the fixed text 0,00 €. The sum adds TravelCosts and Allowance, so 30
            // and 50 give 80 in currency format.
            HTMLReport = HTMLReport.Replace("{Referee1TravelCosts}", Referee1.Cost != null ? String.Format("{0:C}", Referee1.Cost.TravelCosts) : "0,00 €");
            HTMLReport = HTMLReport.Replace("{Referee1Allowance}", Referee1.Cost != null ? String.Format("{0:C}", Referee1.Cost.Allowance) : "0,00 €");
            HTMLReport = HTMLReport.Replace("{Referee1Sum}", Referee1.Cost != null ? String.Format("{0:C}", Referee1.Cost.TravelCosts + Referee1.Cost.Allowance) : "0,00 €");
            HTMLReport = HTMLReport.Replace("{Referee2}", Referee2 != null ? Referee2.LastName + ", " + Referee2.FirstName : "");
            HTMLReport = HTMLReport.Replace("{Referee2TravelCosts}", Referee2.Cost != null ? String.Format("{0:C}", Referee2.Cost.TravelCosts) : "0,00 €");
            HTMLReport = HTMLReport.Replace("{Referee2Allowance}", Referee2.Cost != null ? String.Format("{0:C}", Referee2.Cost.Allowance) : "0,00 €");
            HTMLReport = HTMLReport.Replace("{Referee2Sum}", Referee2.Cost != null ? String.Format("{0:C}", Referee2.Cost.TravelCosts + Referee2.Cost.Allowance) : "0,00 €");

            // The total adds whichever referees have a Cost. With both present, 80 and 65 give
            // 145. With neither present, it shows 0,00 €.
            if (Referee1.Cost != null && Referee2.Cost != null)
            {
                HTMLReport = HTMLReport.Replace("{RefereeSum}", String.Format("{0:C}", Referee1.Cost.TravelCosts + Referee1.Cost.Allowance + Referee2.Cost.TravelCosts + Referee2.Cost.Allowance));
            }
            else if (Referee1.Cost != null)
            {
                HTMLReport = HTMLReport.Replace("{RefereeSum}", String.Format("{0:C}", Referee1.Cost.TravelCosts + Referee1.Cost.Allowance));
            }
            else if (Referee2.Cost != null)
            {
                HTMLReport = HTMLReport.Replace("{RefereeSum}", String.Format("{0:C}", Referee2.Cost.TravelCosts + Referee2.Cost.Allowance));
            }
            else
            {
                HTMLReport = HTMLReport.Replace("{RefereeSum}", "0,00 €");
            }

            // Lays the filled HTML out across as many A4 pages as it needs.
            PdfSharp.Pdf.PdfDocument document = PdfGenerator.GeneratePdf(HTMLReport, PdfSharp.PageSize.A4);

            // Any exception from saving or opening is caught. The message asks the user to close
            // the open document and retry, and the method returns without opening anything.
            try
            {
                document.Save(AppDomain.CurrentDomain.BaseDirectory + "/SIM/" + value.Match.FileName + ".pdf");
                Process.Start(AppDomain.CurrentDomain.BaseDirectory + "/SIM/" + value.Match.FileName + ".pdf");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Es ist ein Fehler aufgetreten. Bitte schließen Sie zuerst das geöffnete Dokument und versuchen Sie es dann erneut.", "SIS|Spielbericht - Drucken", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        /// <summary>
        /// Builds a bordered, full-width HTML table with one header row from the column names, then
        /// one row per DataRow in table order. Each cell shows its ToString text, so DBNull cells
        /// appear empty. dt must not be null, which is why the caller checks first.
        /// </summary>
        public static string ConvertDataTableToHTML(DataTable dt)
        {
            string html = "<table border=\"1\" style=\"width:100%;\">";
            //add header row
            html += "<tr>";
            for (int i = 0; i < dt.Columns.Count; i++)
                if (dt.Columns[i].ColumnName == "2MIN(1)")
                {
                    html += "<td>2MIN</td>";
                }
                else
                    html += "<td>" + dt.Columns[i].ColumnName + "</td>";

            html += "</tr>";
            //add rows
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                html += "<tr>";
                for (int j = 0; j < dt.Columns.Count; j++)
                    html += "<td>" + dt.Rows[i][j].ToString() + "</td>";
                html += "</tr>";
            }

            html += "</table>";
            return html;
        }

        /// <summary>
        /// Adds the report columns to dt, adds one row per active passport of the team chosen by
        /// dt.TableName, and writes player events into those rows. Returns a sorted copy without
        /// the Torwart and Offizieller helper columns. Returns null when no passport is active. dt
        /// itself keeps all columns and its unsorted rows.
        /// </summary>
        public static DataTable GetSquadDetails(DataTable dt, SIM value)
        {
            // The object arrays passed to Rows.Add below are positional and must keep this
            // 13-column order. Columns added without a type hold strings.
            dt.Columns.Add("NR");
            dt.Columns.Add("NAME");
            dt.Columns.Add("GEBDAT");
            dt.Columns.Add("PASSNR");
            dt.Columns.Add("V", typeof(int));
            dt.Columns.Add("2MIN");
            dt.Columns.Add("2MIN(1)");
            dt.Columns.Add("2MIN + D");
            dt.Columns.Add("D");
            dt.Columns.Add("D + B");
            dt.Columns.Add("SPIELSTAND");
            dt.Columns.Add("Torwart", typeof(bool));
            dt.Columns.Add("Offizieller", typeof(bool));

            var match = value.Match;
            var playerEvent = match.PlayerEvents;
            // passList is dynamic, so every member access on a passport in the loop is bound at
            // run time.
            dynamic passList = null;
            if (dt.TableName == "Home")
            {
                passList = match.HomeTeam.Passports;
            }
            else
            {
                passList = match.GuestTeam.Passports;
            }

            foreach (var passport in passList)
            {
                if (passport.Active)
                {
                    // Players get shirt number, name, birth date as dd.MM.yyyy and pass number. V
                    // starts as null and the other event cells as empty strings. Torwart is true
                    // only for goalkeepers.
                    if (passport.Position.PositionName != PositionName.OfficalA
                        && passport.Position.PositionName != PositionName.OfficalB
                        && passport.Position.PositionName != PositionName.OfficalC
                        && passport.Position.PositionName != PositionName.OfficalD)
                    {
                        dt.Rows.Add(new object[] {
                            passport.Player.ShirtNumber,
                            passport.Player.LastName + ", " + passport.Player.FirstName,
                            passport.Player.Birthdate.ToString("dd.MM.yyyy"),
                            passport.PassNumber, null,
                            "", "", "", "", "", "",
                            passport.Position.PositionName != null && passport.Position.PositionName == PositionName.Goalkeeper ? true : false,
                            false });
                    }
                    else
                    {
                        // Officials A to D get the codes OA to OD in NR, with empty birth date and
                        // pass number. Later event matching for them can therefore only succeed by
                        // name.
                        if (passport.Position.PositionName == PositionName.OfficalA)
                        {
                            dt.Rows.Add(new object[] {
                                "OA",
                                passport.Player.LastName + ", " + passport.Player.FirstName,
                                "", "", null,
                                "", "", "", "", "", "", false, true });
                        }
                        else
                        {
                            if (passport.Position.PositionName == PositionName.OfficalB)
                            {
                                dt.Rows.Add(new object[] {
                                    "OB",
                                    passport.Player.LastName + ", " + passport.Player.FirstName,
                                    "", "", null,
                                    "", "", "", "", "", "", false, true });
                            }
                            else
                            {
                                if (passport.Position.PositionName == PositionName.OfficalC)
                                {
                                    dt.Rows.Add(new object[] {
                                        "OC",
                                        passport.Player.LastName + ", " + passport.Player.FirstName,
                                        "", "", null,
                                        "", "", "", "", "", "", false, true });
                                }
                                else
                                {
                                    if (passport.Position.PositionName == PositionName.OfficalD)
                                    {
                                        dt.Rows.Add(new object[] {
                                            "OD",
                                            passport.Player.LastName + ", " + passport.Player.FirstName,
                                            "", "", null,
                                            "", "", "", "", "", "", false, true });
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Every event is tested against every row, with no team filter. A row matches by an
            // equal, non-empty pass number, or else by the text "LastName, FirstName" of the
            // event's player. When several events of one category hit the same row, the last in
            // list order stays.
            if (playerEvent.Count != 0)
            {
                for (int rowIndex = 0; rowIndex < dt.Rows.Count; rowIndex++)
                {
                    foreach (var pEvent in playerEvent)
                    {
                        // ToString turns a DBNull PASSNR cell into an empty string, which the
                        // second condition never accepts as a match.
                        if (dt.Rows[rowIndex]["PASSNR"].ToString() == pEvent.Player.PassNumber && dt.Rows[rowIndex]["PASSNR"].ToString() != "")
                        {
                            // V is typed int, so the DataTable converts the game time string when
                            // it is stored. The value must therefore parse as an integer.
                            if (pEvent.Category == Category.Warning)
                            {
                                dt.Rows[rowIndex]["V"] = pEvent.GameTime.ToString();
                            }

                            if (pEvent.Category == Category.TimePenalty)
                            {
                                dt.Rows[rowIndex]["2MIN"] = pEvent.GameTime.ToString();
                            }

                            if (pEvent.Category == Category.TimePenalty2)
                            {
                                dt.Rows[rowIndex]["2MIN(1)"] = pEvent.GameTime.ToString();
                            }

                            // The three disqualification-type categories also store the score in
                            // SPIELSTAND. If a player has more than one, the one processed last
                            // sets the score.
                            if (pEvent.Category == Category.TimePenaltyDisqualification)
                            {
                                dt.Rows[rowIndex]["2MIN + D"] = pEvent.GameTime.ToString();
                                dt.Rows[rowIndex]["SPIELSTAND"] = pEvent.Score.ToString();
                            }

                            if (pEvent.Category == Category.Disqualification)
                            {
                                dt.Rows[rowIndex]["D"] = pEvent.GameTime.ToString();
                                dt.Rows[rowIndex]["SPIELSTAND"] = pEvent.Score.ToString();
                            }

                            if (pEvent.Category == Category.BlueCard)
                            {
                                dt.Rows[rowIndex]["D + B"] = pEvent.GameTime.ToString();
                                dt.Rows[rowIndex]["SPIELSTAND"] = pEvent.Score.ToString();
                            }
                        }
                        else
                        {
                            // Fallback match by name when the pass number does not match. The same
                            // category handling as above applies.
                            if (dt.Rows[rowIndex]["NAME"].ToString().Equals(pEvent.Player.Player.LastName + ", " + pEvent.Player.Player.FirstName))
                            {
                                if (pEvent.Category == Category.Warning)
                                {
                                    dt.Rows[rowIndex]["V"] = pEvent.GameTime.ToString();
                                }

                                if (pEvent.Category == Category.TimePenalty)
                                {
                                    dt.Rows[rowIndex]["2MIN"] = pEvent.GameTime.ToString();
                                }

                                if (pEvent.Category == Category.TimePenalty2)
                                {
                                    dt.Rows[rowIndex]["2MIN(1)"] = pEvent.GameTime.ToString();
                                }

                                if (pEvent.Category == Category.TimePenaltyDisqualification)
                                {
                                    dt.Rows[rowIndex]["2MIN + D"] = pEvent.GameTime.ToString();
                                    dt.Rows[rowIndex]["SPIELSTAND"] = pEvent.Score.ToString();
                                }

                                if (pEvent.Category == Category.Disqualification)
                                {
                                    dt.Rows[rowIndex]["D"] = pEvent.GameTime.ToString();
                                    dt.Rows[rowIndex]["SPIELSTAND"] = pEvent.Score.ToString();
                                }

                                if (pEvent.Category == Category.BlueCard)
                                {
                                    dt.Rows[rowIndex]["D + B"] = pEvent.GameTime.ToString();
                                    dt.Rows[rowIndex]["SPIELSTAND"] = pEvent.Score.ToString();
                                }
                            }
                        }
                    }
                }
            }

            DataTable dtSortedByGK = null;
            // CopyToDataTable throws on an empty sequence, hence the row count check. Goalkeepers
            // sort first, key 0 against 1. NR then sorts naturally: 1, 2, 10 stay in numeric
            // order, and official codes follow numbers. For example, "7" splits into ["", "7", ""]
            // and "OA" into ["OA"], and the empty first part sorts before "OA".
            if (dt != null && dt.Rows.Count > 0)
            {
                dtSortedByGK = dt.AsEnumerable()
                .OrderBy(r => r.Field<bool>("Torwart") == true ? 0 : 1)
                .ThenBy((r => r.Field<string>("NR")), new NaturalSortComparer<string>(true))
                .CopyToDataTable();
            }

            if (dtSortedByGK != null)
            {
                // The helper columns only serve the sort. Dropping them keeps them out of the HTML
                // table.
                dtSortedByGK.Columns.Remove("Torwart");
                dtSortedByGK.Columns.Remove("Offizieller");
            }

            return dtSortedByGK;
        }

        /// <summary>
        /// Compares strings by splitting them into alternating text and digit runs, comparing digit
        /// runs as integers so "9" sorts before "10". Split results are cached per input string in
        /// table.
        /// </summary>
        public class NaturalSortComparer<T> : IComparer<string>, IDisposable
        {
            private bool isAscending;

            public NaturalSortComparer(bool inAscendingOrder = true)
            {
                this.isAscending = inAscendingOrder;
            }

            #region IComparer<string> Members

            /// <summary>
            /// Equal strings return 0 at once. Otherwise spaces are removed and each string is
            /// split, keeping the captured digit runs, so "12b" gives ["", "12", "b"]. The first
            /// part pair that compares unequal decides, and descending order negates the result.
            /// </summary>
            int IComparer<string>.Compare(string x, string y)
            {
                if (x == y)
                    return 0;

                string[] x1, y1;
                // The cache key is the original string with its spaces. The cache grows with every
                // distinct value and is emptied only by Dispose. After Dispose, table is null and
                // Compare must not be called.
                if (!table.TryGetValue(x, out x1))
                {
                    x1 = Regex.Split(x.Replace(" ", ""), "([0-9]+)");
                    table.Add(x, x1);
                }
                if (!table.TryGetValue(y, out y1))
                {
                    y1 = Regex.Split(y.Replace(" ", ""), "([0-9]+)");
                    table.Add(y, y1);
                }

                int returnVal;

                for (int i = 0; i < x1.Length && i < y1.Length; i++)
                {
                    if (x1[i] != y1[i])
                    {
                        // Parts such as "01" and "1" compare equal, and later parts decide.
                        returnVal = PartCompare(x1[i], y1[i]);
                        if (returnVal != 0)
                            return isAscending ? returnVal : -returnVal;
                    }
                }
                // When every shared part matches, the value with fewer parts sorts first. "A"
                // splits into ["A"] and so sorts before "A1", which splits into ["A", "1", ""].
                if (y1.Length > x1.Length)
                {
                    returnVal = -1;
                }
                else if (x1.Length > y1.Length)
                {
                    returnVal = 1;
                }
                else
                {
                    returnVal = 0;
                }
                return isAscending ? returnVal : -returnVal;
            }

            /// <summary>
            /// Compares two parts as integers when both parse, so "007" equals "7". If either part
            /// is not an int, including digit runs too large for int, it falls back to
            /// culture-sensitive string CompareTo. For example, "b" against "12" compares as text.
            /// </summary>
            private static int PartCompare(string left, string right)
            {
                int x, y;
                if (!int.TryParse(left, out x))
                    return left.CompareTo(right);

                if (!int.TryParse(right, out y))
                    return left.CompareTo(right);

                return x.CompareTo(y);
            }

            #endregion

            #region IDisposable Members

            /// <summary>
            /// Empties and releases the split cache. The comparer cannot compare after this.
            /// </summary>
            public void Dispose()
            {
                // remove references to any managed objects
                table.Clear();
                table = null;
            }
            #endregion

            #region Instance variable
            /// <summary>
            /// Per-instance cache from each compared string to its split parts, shared by all
            /// Compare calls on the same comparer.
            /// </summary>
            private Dictionary<string, string[]> table = new Dictionary<string, string[]>();
            #endregion
        }
    }
}
