/*
 * Builds a one-page press report PDF for the current match, either before the game or after it,
 * and opens it. Each print handler creates a PdfDocument and first calls RenderHead, which adds
 * the page, creates its XGraphics and draws the header text. It then calls HomeTeam, GuestTeam and
 * Goals, which each build a separate MigraDoc document holding one table and render only that
 * table onto the shared XGraphics at fixed coordinates. The string "before" or "after" decides
 * whether the tables stay blank or are filled from the match's player events and scores. Lineups
 * come from SessionController.Instance.CurrentSim, and images come from embedded resources through
 * GetMigraDocImage.
 */
using PdfSharpCore.Drawing;
using PdfSharpCore.Drawing.Layout;
using PdfSharpCore.Pdf;
using PdfSharpCore.Utils;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using SixLabors.ImageSharp.PixelFormats;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Table = MigraDocCore.DocumentObjectModel.Tables.Table;
using Style = MigraDocCore.DocumentObjectModel.Style;
using VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment;
using EvraFen;
using EvraFen.ESB;
using EvraFen.Events;
using Spielbericht.Core;

namespace Spielbericht
{
    /// <summary>
    /// Interaktionslogik für Print.xaml
    /// </summary>
    public partial class Print : Window
    {
        #region Constructor
        public Print()
        {
            // Loads the window's XAML-defined content; it has to run before any control of the
            // window is used.
            InitializeComponent();
        }

        #endregion

        #region Events

        private void btnPressBeforeGameBegin_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Closes the window. The report methods are static and keep no state on the instance, so
        /// nothing built for a print survives here between clicks.
        /// </summary>
        public void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnTest_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Draws the embedded SIS_Logo.png onto gfx near the top right of the page. A throwaway
        /// MigraDoc document holds the image in one paragraph and is prepared, and then only the
        /// image object is rendered through the renderer.
        /// </summary>
        private static void GetLogo(PdfDocument document, PdfPage page, XGraphics gfx)
        {

            gfx.MUH = PdfFontEncoding.Unicode;

            var mdocument = new MigraDocCore.DocumentObjectModel.Document();
            Paragraph paragraph = mdocument.AddSection().AddParagraph();
            ImageSource.IImageSource filename = GetMigraDocImage("SIS_Logo.png");
            Image image = paragraph.AddImage(filename);
            image.Height = "2,59cm";
            image.Width = "8cm";

            var renderer = new DocumentRenderer(mdocument);
            // Formats the document first. RenderObject draws from that prepared layout, which is
            // why every render in this file calls PrepareDocument just before it.
            renderer.PrepareDocument();
            // The image lands at x 12 cm and y 0.25 cm. The "12cm" argument is the layout width
            // given to the renderer, wider than the 8 cm image.
            renderer.RenderObject(gfx, XUnit.FromCentimeter(12), XUnit.FromCentimeter(0.25), "12cm",
              image);
        }

        /// <summary>
        /// Draws the embedded Grey_Background.png as a 25 × 5.1 cm band from the page's top-left
        /// corner, by the same throwaway-document route as GetLogo. PDF content paints in call
        /// order, so anything meant to show on top of the band has to be drawn after this call.
        /// </summary>
        private static void ColorHeader(PdfDocument document, PdfPage page, XGraphics gfx)
        {

            gfx.MUH = PdfFontEncoding.Unicode;

            var mdocument = new MigraDocCore.DocumentObjectModel.Document();
            Paragraph paragraph = mdocument.AddSection().AddParagraph();
            ImageSource.IImageSource filename = GetMigraDocImage("Grey_Background.png");
            Image image = paragraph.AddImage(filename);
            image.Height = "5,1cm";
            image.Width = "25cm";

            var renderer = new DocumentRenderer(mdocument);
            renderer.PrepareDocument();
            // Placed at the page origin, so the band's top-left corner meets the page's top-left
            // corner.
            renderer.RenderObject(gfx, XUnit.FromCentimeter(0), XUnit.FromCentimeter(0), "12cm",
              image);
        }

        /// <summary>
        /// Adds the report's page to document and hands it and its XGraphics back through the out
        /// parameters. The logo and the three table methods all draw through that one gfx, so this
        /// method must run before them. It draws the logo, then the header lines in regular
        /// 10-point Arial at x 25 points, stepping 10 points from y 25 down to y 95, and finally
        /// the bold team captions above the two lineup tables.
        /// </summary>
        private static void RenderHead(Match match, PdfDocument document, out PdfPage page, out XGraphics gfx)
        {
            #region Header

            page = document.AddPage();
            // XGraphics measures in points from the top-left corner by default, so every y below
            // counts down from the top edge.
            gfx = XGraphics.FromPdfPage(page);

            XTextFormatter tf2 = new XTextFormatter(gfx);
            XRect layoutRectangle = new XRect(40, 100, 250, 220);
            XFont defaultFont = new XFont("Arial", 10, XFontStyle.Bold);
            XFont defaultFont_normal = new XFont("Arial", 10, XFontStyle.Regular);

            GetLogo(document, page, gfx);

            // Each header line is drawn top-left aligned inside a rectangle that starts at that
            // line's position and is as large as the page; only the rectangle's corner decides
            // where the text goes.
            gfx.DrawString("Datum: " + match.GameDate.ToShortDateString(), defaultFont_normal, XBrushes.Black,
               new XRect(25, 25, page.Width, page.Height),
               XStringFormats.TopLeft);

            gfx.DrawString("Spielklasse: " + match.LeagueName, defaultFont_normal, XBrushes.Black,
          new XRect(25, 35, page.Width, page.Height),
          XStringFormats.TopLeft);

            gfx.DrawString("Heim: " + match.HomeTeam.Name, defaultFont_normal, XBrushes.Black,
            new XRect(25, 45, page.Width, page.Height),
            XStringFormats.TopLeft);

            gfx.DrawString("Gast: " + match.GuestTeam.Name, defaultFont_normal, XBrushes.Black,
            new XRect(25, 55, page.Width, page.Height),
            XStringFormats.TopLeft);

            gfx.DrawString("Anwurfzeit: " + match.GameBegin.ToShortTimeString(), defaultFont_normal, XBrushes.Black,
            new XRect(25, 65, page.Width, page.Height),
            XStringFormats.TopLeft);

            // The hall line shows the name, street and postcode with city only when the hall name
            // is not the literal "unbekannt". For that value the label "Halle: " is printed with
            // nothing after it.
            gfx.DrawString(match.Hall.Name.ToString() != "unbekannt" ? "Halle: " + match.Hall.Name + ", " + match.Hall.Street + ", " + match.Hall.PostcodeCity : "Halle: ", defaultFont_normal, XBrushes.Black,
            new XRect(25, 75, page.Width, page.Height),
            XStringFormats.TopLeft);

            // Spectator is joined to the label as its plain text form, with no formatting applied.
            gfx.DrawString("Zuschauer: " + match.Spectator, defaultFont_normal, XBrushes.Black,
            new XRect(25, 85, page.Width, page.Height),
            XStringFormats.TopLeft);

            // Each referee text starts empty and stays empty when neither the listed referee nor a
            // replacement applies; the joining step below relies on that.
            string referee1 = "";
            string referee2 = "";
            string refereeName = "";


            // A listed referee counts only if marked Competed and has a non-empty last name.
            // Otherwise the replacement for that slot is used when one exists. The second slot
            // follows the same rule.
            if (match.Referee1.Competed && match.Referee1.LastName != string.Empty)
            {
                referee1 = match.Referee1.LastName + ", " + match.Referee1.FirstName;
            }
            else
            {
                // The replacement is read from the session's current simulation, not from the
                // match argument.
                if (SessionController.Instance.CurrentSim.ReplacementReferee1 != null)
                {
                    referee1 = SessionController.Instance.CurrentSim.ReplacementReferee1.LastName +
                     ", " + SessionController.Instance.CurrentSim.ReplacementReferee1.FirstName;
                }
            }

            if (match.Referee2.Competed && match.Referee2.LastName != string.Empty)
            {
                referee2 = match.Referee2.LastName + ", " + match.Referee2.FirstName;
            }
            else
            {
                if (SessionController.Instance.CurrentSim.ReplacementReferee2 != null)
                {
                    referee2 = SessionController.Instance.CurrentSim.ReplacementReferee2.LastName +
                    ", " + SessionController.Instance.CurrentSim.ReplacementReferee2.FirstName;
                }
            }

            // Joins the two names with " / " when both are set, uses the single one when only one
            // is set, and leaves just the label when neither is set. For example, if only the
            // second slot resolves, the line shows that name alone with no separator.
            if (referee1 != string.Empty && referee2 != string.Empty)
            {
                refereeName = referee1 + " / " + referee2;
            }
            else if (referee1 != string.Empty && referee2 == string.Empty)
            {
                refereeName = referee1;
            }
            else if (referee1 == string.Empty && referee2 != string.Empty)
            {
                refereeName = referee2;
            }

            gfx.DrawString("Schiedsrichter: " + refereeName, defaultFont_normal, XBrushes.Black,
            new XRect(25, 95, page.Width, page.Height),
            XStringFormats.TopLeft);

            // The bold captions sit just above the tables that HomeTeam and GuestTeam render. 110
            // points is about 3.88 cm, against the home table's top at 4.5 cm, and 475 points is
            // about 16.76 cm, against the guest table's top at 17.2 cm.
            gfx.DrawString("Heim: " + match.HomeTeam.Name, defaultFont, XBrushes.Black,
            new XRect(25, 110, page.Width, page.Height),
            XStringFormats.TopLeft);

            gfx.DrawString("Gast: " + match.GuestTeam.Name, defaultFont, XBrushes.Black,
            new XRect(25, 475, page.Width, page.Height),
            XStringFormats.TopLeft);
            #endregion
        }

        /// <summary>
        /// Builds the home lineup table in its own MigraDoc document and renders only the table
        /// onto gfx, 9 mm from the left and 45 mm from the top. The table has two heading rows,
        /// then MaxPlayer player rows filled in sorted order, then one row for each official
        /// position from OA to OD. With "after", it also writes the game time of each matching
        /// player event into the penalty columns, and for some categories the score as well.
        /// </summary>
        public static void HomeTeam(PdfDocument document, PdfPage page, XGraphics gfx, Match match, string sTemporalSection)
        {
            gfx.MUH = PdfFontEncoding.Unicode;

            // ein paar Stile stehen vor Ablauf der Arbeit:
            // Mehr als die Schriftart und größe werden hier nicht vergeben

            XFont defaultFont_normaler = new XFont("Verdana", 9);

            // Each table method builds its own MigraDoc document, so its "Table" style and its
            // section stay apart from the documents of the other tables.
            var document_HomeTeam = new MigraDocCore.DocumentObjectModel.Document();

            Style style = document_HomeTeam.Styles["Normal"];

            // The "Table" style derives from "Normal" and sets 9-point Verdana. It exists only
            // inside this document, which is why each table method registers it again.
            MigraDocCore.DocumentObjectModel.Style cellStyle = document_HomeTeam.Styles.AddStyle("Table", "Normal");
            cellStyle.Font.Name = "Verdana";
            Unit fontsize = 9;
            cellStyle.Font.Size = fontsize;

            // This single section is the table's parent, giving it access to the document's styles
            // during layout.
            Section section = document_HomeTeam.AddSection();

            document_HomeTeam.LastSection.AddParagraph("Mannschaftsaufstellungen", "Heading1");

            // Die MigraDoc Tabelle wird nach den Zellen aufgebaut. 
            Table table_HomeTeam = new Table();
            table_HomeTeam.Style = "Table";


            table_HomeTeam.Borders.Width = 0.75;

            // Rows begin at the table's own left edge; the table's place on the page comes only
            // from the x argument to RenderObject.
            table_HomeTeam.Rows.LeftIndent = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(0);

            // With HeightRule Exactly, every row is 0.53 cm tall whatever it holds, so the row
            // count fixes the table's height. With MaxPlayer 14 there are 2 + 14 + 4 = 20 rows,
            // 10.6 cm in all.
            table_HomeTeam.Rows.HeightRule = RowHeightRule.Exactly;

            table_HomeTeam.Rows.Height = "0,53cm";

            // Cell text is centered vertically within the fixed row height.
            table_HomeTeam.Rows.VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Center;

            // There are ten columns, in this order: Nr, Name, Passnr., V, three 2min columns, D,
            // D+B and Spiel-stand. All are 1 cm wide except Name at 5 cm and Passnr. at 2 cm, 15
            // cm in total. The cell indexes 0 to 9 used below follow this order.
            Column column = table_HomeTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_HomeTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(5));
            column.Format.Alignment = ParagraphAlignment.Left;

            column = table_HomeTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(2));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_HomeTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_HomeTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_HomeTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_HomeTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_HomeTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_HomeTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_HomeTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;


            // Erste Kopfzeile
            Row row2 = table_HomeTeam.AddRow();
            // The font set on each heading row overrides the table style; both heading rows use
            // bold 9-point Verdana.
            row2.Format.Font.Bold = true;
            row2.Format.Font.Name = "Verdana";
            row2.Format.Font.Size = 9;
            // HeadingFormat marks the row as a heading, which MigraDoc repeats at the top when a
            // table breaks across pages.
            row2.HeadingFormat = true;
            row2.Shading.Color = Colors.White;

            row2.Cells[0].AddParagraph("Nr");
            // MergeDown 1 stretches this cell and the others marked the same way over both heading
            // rows. Cell 4 with MergeRight 2 spans columns 4 to 6 under one "Hinausstellung"
            // label, so only cells 4, 5 and 6 of the second heading row get text.
            row2.Cells[0].MergeDown = 1;
            row2.Cells[1].AddParagraph("Name");
            row2.Cells[1].MergeDown = 1;
            row2.Cells[2].AddParagraph("Passnr.");
            row2.Cells[2].MergeDown = 1;
            row2.Cells[3].AddParagraph("V");
            row2.Cells[3].MergeDown = 1;
            row2.Cells[4].AddParagraph("Hinausstellung");
            row2.Cells[4].MergeRight = 2;
            row2.Cells[7].AddParagraph("D");
            row2.Cells[7].MergeDown = 1;
            row2.Cells[8].AddParagraph("D+B");
            row2.Cells[8].MergeDown = 1;
            row2.Cells[9].AddParagraph("Spiel-stand");
            row2.Cells[9].MergeDown = 1;


            // Zweite Kopfzeile
            row2 = table_HomeTeam.AddRow();
            row2.HeadingFormat = true;
            row2.Format.Font.Bold = true;
            row2.Format.Font.Name = "Verdana";
            row2.Format.Font.Size = 9;
            row2.Shading.Color = Colors.White;

            row2.Cells[4].AddParagraph("2min");
            row2.Cells[5].AddParagraph("2min");
            row2.Cells[6].AddParagraph("2min");

            // Creates MaxPlayer empty rows up front at indexes 2 onward, so the form shows that
            // many player lines even when fewer players are listed. The loop below fills these
            // rows by index instead of appending new ones.
            for (int i = 0; i < match.MaxPlayer; i++)
            {
                row2 = table_HomeTeam.AddRow();
                // Player rows are not bold and take 9-point Verdana from the table style.
                row2.Format.Font.Bold = false;
            }

            // The lineup is read from the session's current match, while MaxPlayer and the events
            // come from the match argument. Both print handlers pass the session's match, so the
            // two agree.
            List<Passport> passports_HomeTeam = SessionController.Instance.CurrentSim.Match.HomeTeam.Passports;

            // Goalkeepers sort first, then everyone else, and each group is ordered by shirt
            // number. For example, field player 7, goalkeeper 12 and goalkeeper 1 come out as 1,
            // 12, 7.
            passports_HomeTeam = passports_HomeTeam.OrderBy(o => o.Position.Goalkeeper ? 0 : 1).ThenBy(o => o.Player.ShirtNumber).ToList();

            // This is the usable width of the Name column: its width less its left and right
            // padding. It is read through the last row added, whose cells share the table's
            // columns.
            Unit unitSection1 = (Unit)(row2.Cells[1].Column.Width - (row2.Cells[1].Column.LeftPadding +
          row2.Cells[1].Column.RightPadding));

            // Rows 0 and 1 are headings, so the first player goes to index 2. The counter advances
            // only for players actually written, so skipped passports leave no gaps.
            int row = 2;

            foreach (Passport passport in passports_HomeTeam)
            {
                // Inactive passports and the four official positions are skipped here; officials
                // get their own rows after the player block.
                if (passport.Active && passport.Position.PositionName != PositionName.OfficalA
                    && passport.Position.PositionName != PositionName.OfficalB
                    && passport.Position.PositionName != PositionName.OfficalC
                    && passport.Position.PositionName != PositionName.OfficalD)
                {
                    row2 = table_HomeTeam.Rows[row];
                    row2.Cells[0].AddParagraph(passport.Player.ShirtNumber.ToString());
                    row2.Cells[1].AddParagraph(passport.Player.LastName + ", " + passport.Player.FirstName);
                    // The Tag holds the pass number as text. The event pass later finds a player's
                    // row by comparing this Tag with the event's pass number.
                    row2.Cells[1].Tag = passport.PassNumber.ToString();
                    row2.Cells[2].AddParagraph(passport.PassNumber.ToString());

                    double width = gfx.MeasureString(passport.Player.LastName + ", " + passport.Player.FirstName, defaultFont_normaler).Width;

                    // A name at least as wide as that value, measured in regular 9-point Verdana,
                    // drops to 8 points in that one cell; the row height does not change.
                    if (width >= unitSection1.Value)
                        row2.Cells[1].Format.Font.Size = 8;

                    row++;
                }
            }


            Passport passportOfficalA;
            try
            {
                // Single throws when no passport, or more than one, has this position. The catch
                // then appends an OA row with no name and no Tag, so no event can attach to it.
                // Cells 2, 5 and 6 get an X in both branches.
                passportOfficalA = passports_HomeTeam.Single(s => s.Position.PositionName == PositionName.OfficalA);

                row2 = table_HomeTeam.AddRow();
                row2.Cells[0].AddParagraph("OA");
                row2.Cells[1].AddParagraph(passportOfficalA.Player.LastName + ", " + passportOfficalA.Player.FirstName);
                // Officials are tagged with "LastName, FirstName" instead of a pass number, so the
                // event pass matches them in its name comparison branch.
                row2.Cells[1].Tag = passportOfficalA.Player.LastName + ", " + passportOfficalA.Player.FirstName;
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }
            catch (Exception ex)
            {
                // This is the fallback for OA: the row still appears, but cell 1 has neither text
                // nor Tag.
                row2 = table_HomeTeam.AddRow();
                row2.Cells[0].AddParagraph("OA");
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }


            Passport passportOfficalB;
            try
            {
                // Same rule as for OA, applied to OfficalB: the OB row is named only when exactly
                // one passport matches and stays blank otherwise.
                passportOfficalB = passports_HomeTeam.Single(s => s.Position.PositionName == PositionName.OfficalB);

                row2 = table_HomeTeam.AddRow();
                row2.Cells[0].AddParagraph("OB");
                row2.Cells[1].AddParagraph(passportOfficalB.Player.LastName + ", " + passportOfficalB.Player.FirstName);
                row2.Cells[1].Tag = passportOfficalB.Player.LastName + ", " + passportOfficalB.Player.FirstName;
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }
            catch (Exception ex)
            {
                row2 = table_HomeTeam.AddRow();
                row2.Cells[0].AddParagraph("OB");
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }

            Passport passportOfficalC;
            try
            {
                // Same rule applied to OfficalC for the OC row.
                passportOfficalC = passports_HomeTeam.Single(s => s.Position.PositionName == PositionName.OfficalC);

                row2 = table_HomeTeam.AddRow();
                row2.Cells[0].AddParagraph("OC");
                row2.Cells[1].AddParagraph(passportOfficalC.Player.LastName + ", " + passportOfficalC.Player.FirstName);
                row2.Cells[1].Tag = passportOfficalC.Player.LastName + ", " + passportOfficalC.Player.FirstName;
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }
            catch (Exception ex)
            {
                row2 = table_HomeTeam.AddRow();
                row2.Cells[0].AddParagraph("OC");
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }

            Passport passportOfficalD;
            try
            {
                // Same rule applied to OfficalD for the OD row, which is the last row of the
                // table.
                passportOfficalD = passports_HomeTeam.Single(s => s.Position.PositionName == PositionName.OfficalD);

                row2 = table_HomeTeam.AddRow();
                row2.Cells[0].AddParagraph("OD");
                row2.Cells[1].AddParagraph(passportOfficalD.Player.LastName + ", " + passportOfficalD.Player.FirstName);
                row2.Cells[1].Tag = passportOfficalD.Player.LastName + ", " + passportOfficalD.Player.FirstName;
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }
            catch (Exception ex)
            {
                row2 = table_HomeTeam.AddRow();
                row2.Cells[0].AddParagraph("OD");
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }

            // Only the "after" report fills in events. "before", or any other value, leaves the
            // player and official rows without event entries.
            if (sTemporalSection == "after")
            {
                DataTable table = new DataTable();

                DataTable data = Helper.ToDataTable(passports_HomeTeam);

                List<PlayerEvent> allPlayerEvents = match.PlayerEvents;

                // With no events at all, the table keeps only names, pass numbers and the X marks.
                if (allPlayerEvents.Count != 0)
                {
                    // Every row is compared with every event of the match, heading and unused rows
                    // included. Rows whose Tag is null never match. Because the list holds the
                    // whole match's events, an event is written here only when its pass number or
                    // name equals a Tag in this table.
                    for (int r = 0; r < table_HomeTeam.Rows.Count; r++)
                    {
                        foreach (PlayerEvent playerEvent in allPlayerEvents)
                        {
                            // First check: the Tag equals the pass number of the event's passport.
                            // This is how player rows match.
                            if (table_HomeTeam.Rows[r][1].Tag != null && table_HomeTeam.Rows[r][1].Tag.ToString() == playerEvent.Player.PassNumber)
                            {
                                row2 = table_HomeTeam.Rows[r];

                                // Warning goes to V (3). TimePenalty, TimePenalty2 and
                                // TimePenaltyDisqualification go to the three 2min columns (4, 5,
                                // 6). Disqualification goes to D (7) and BlueCard to D+B (8). The
                                // last three categories also write the event's Score into
                                // Spiel-stand (9). A second event of the same category adds a
                                // second paragraph to the same cell.
                                if (playerEvent.Category == Category.Warning)
                                {
                                    row2.Cells[3].AddParagraph(playerEvent.GameTime.ToString());
                                }
                                if (playerEvent.Category == Category.TimePenalty)
                                {
                                    row2.Cells[4].AddParagraph(playerEvent.GameTime.ToString());
                                }
                                if (playerEvent.Category == Category.TimePenalty2)
                                {
                                    row2.Cells[5].AddParagraph(playerEvent.GameTime.ToString());
                                }
                                if (playerEvent.Category == Category.TimePenaltyDisqualification)
                                {
                                    row2.Cells[6].AddParagraph(playerEvent.GameTime.ToString());
                                    row2.Cells[9].AddParagraph(playerEvent.Score.ToString());
                                }
                                if (playerEvent.Category == Category.Disqualification)
                                {
                                    row2.Cells[7].AddParagraph(playerEvent.GameTime.ToString());
                                    row2.Cells[9].AddParagraph(playerEvent.Score.ToString());
                                }
                                if (playerEvent.Category == Category.BlueCard)
                                {
                                    row2.Cells[8].AddParagraph(playerEvent.GameTime.ToString());
                                    row2.Cells[9].AddParagraph(playerEvent.Score.ToString());
                                }
                            }

                            else if (table_HomeTeam.Rows[r][1].Tag != null && table_HomeTeam.Rows[r][1].Tag.ToString() == playerEvent.Player.Player.LastName + ", " + playerEvent.Player.Player.FirstName)
                            {
                                // Second check, reached only when the pass number differs: the Tag
                                // equals "LastName, FirstName" of the event's player, which is how
                                // official rows match. The columns are mapped the same way as in
                                // the first check.
                                row2 = table_HomeTeam.Rows[r];

                                if (playerEvent.Category == Category.Warning)
                                {
                                    row2.Cells[3].AddParagraph(playerEvent.GameTime.ToString());
                                }
                                if (playerEvent.Category == Category.TimePenalty)
                                {
                                    row2.Cells[4].AddParagraph(playerEvent.GameTime.ToString());
                                }
                                if (playerEvent.Category == Category.TimePenalty2)
                                {
                                    row2.Cells[5].AddParagraph(playerEvent.GameTime.ToString());
                                }
                                if (playerEvent.Category == Category.TimePenaltyDisqualification)
                                {
                                    row2.Cells[6].AddParagraph(playerEvent.GameTime.ToString());
                                    row2.Cells[9].AddParagraph(playerEvent.Score.ToString());
                                }
                                if (playerEvent.Category == Category.Disqualification)
                                {
                                    row2.Cells[7].AddParagraph(playerEvent.GameTime.ToString());
                                    row2.Cells[9].AddParagraph(playerEvent.Score.ToString());
                                }
                                if (playerEvent.Category == Category.BlueCard)
                                {
                                    row2.Cells[8].AddParagraph(playerEvent.GameTime.ToString());
                                    row2.Cells[9].AddParagraph(playerEvent.Score.ToString());
                                }
                            }
                        }
                    }
                }
            }

            Unit unClubSite = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(8);

            // Tabelle auf Mitte
            double dWidth = (section.PageSetup.PageWidth.Centimeter - section.PageSetup.LeftMargin.Centimeter -
             section.PageSetup.RightMargin.Centimeter - unClubSite.Centimeter) / 2;


            // Rahmen um Tabelle
            table_HomeTeam.Borders.Width = 0.5;

            // Tabelle auf Dokument legen
            document_HomeTeam.LastSection.Add(table_HomeTeam);


            // Jetzt ist alles Bereit, MigraDoc rendert es und PDFSharp setzt es auf die Seite
            var renderer = new DocumentRenderer(document_HomeTeam);
            // Prepared right before rendering, as for every table in this file.
            renderer.PrepareDocument();
            // The table's top-left corner goes to 9 mm, 45 mm. With its 15 cm of columns, the
            // table ends at 15.9 cm, leaving 0.6 cm before the Goals table at 16.5 cm.
            renderer.RenderObject(gfx, XUnit.FromMillimeter(9), XUnit.FromMillimeter(45), page.Width, table_HomeTeam);
        }

        /// <summary>
        /// Builds the four-column score table for both halves and renders it 16.5 cm from the left
        /// and 4.5 cm from the top, beside the home lineup. With "before" it adds 40 empty rows.
        /// With "after" it adds one row with the half-time and final goals. Any other value leaves
        /// only the three heading rows, under the "Ergebnis" title.
        /// </summary>
        public static void Goals(PdfDocument document, PdfPage page, XGraphics gfx, Match match, string sTemporalSection)
        {
            gfx.MUH = PdfFontEncoding.Unicode;

            // ein paar Stile stehen vor Ablauf der Arbeit:
            // Mehr als die Schriftart und größe werden hier nicht vergeben

            XFont defaultFont_normal = new XFont("Verdana", 8, XFontStyle.Bold);

            var document_Goals = new MigraDocCore.DocumentObjectModel.Document();

            Style style = document_Goals.Styles["Normal"];

            // This table's style uses 8-point Verdana, one point smaller than the lineup tables.
            MigraDocCore.DocumentObjectModel.Style cellStyle = document_Goals.Styles.AddStyle("Table", "Normal");
            cellStyle.Font.Name = "Verdana";
            Unit fontsize = 8;
            cellStyle.Font.Size = fontsize;

            Section section = document_Goals.AddSection();

            document_Goals.LastSection.AddParagraph("Spielverlauf", "Heading1");

            // Die MigraDoc Tabelle wird nach den Zellen aufgebaut. 
            Table table_Goals = new Table();
            table_Goals.Style = "Table";


            table_Goals.Borders.Width = 0.75;

            // Rows are fixed at 0.53 cm. With "before" that gives 3 heading rows plus 40 blank
            // rows: 43 × 0.53 = 22.79 cm of table.
            table_Goals.Rows.HeightRule = RowHeightRule.Exactly;

            table_Goals.Rows.Height = "0,53cm";

            table_Goals.Rows.VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Center;

            // Four 1 cm columns, 4 cm wide in total.
            Column column = table_Goals.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_Goals.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_Goals.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_Goals.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            // Erste Kopfzeile
            Row row2 = table_Goals.AddRow();
            row2.HeadingFormat = true;
            // Heading rows center their text across the merged cells.
            row2.Format.Alignment = ParagraphAlignment.Center;
            row2.Format.Font.Bold = false;
            row2.Shading.Color = Colors.White;

            // The title is "Torfolge" only for "before"; every other value, "after" included, gets
            // "Ergebnis". The title spans all four columns through MergeRight 3.
            if (sTemporalSection == "before")
            {
                row2.Cells[0].AddParagraph("Torfolge");
            }
            else
            {
                row2.Cells[0].AddParagraph("Ergebnis");
            }

            row2.Cells[0].Format.Font.Bold = true;
            row2.Cells[0].MergeRight = 3;

            // Zweite Kopfzeile
            row2 = table_Goals.AddRow();
            row2.HeadingFormat = true;
            row2.Format.Alignment = ParagraphAlignment.Center;
            row2.Format.Font.Bold = true;
            row2.Shading.Color = Colors.White;

            // The second heading row splits the columns into 1. HZ over cells 0 and 1 and 2. HZ
            // over cells 2 and 3. The third heading row labels each pair H and G.
            row2.Cells[0].AddParagraph("1. HZ");
            row2.Cells[0].MergeRight = 1;
            row2.Cells[2].AddParagraph("2. HZ");
            row2.Cells[2].MergeRight = 1;

            // Dritte Kopfzeile
            row2 = table_Goals.AddRow();
            row2.HeadingFormat = true;
            row2.Format.Alignment = ParagraphAlignment.Center;
            row2.Format.Font.Bold = true;
            row2.Shading.Color = Colors.White;

            row2.Cells[0].AddParagraph("H");
            row2.Cells[1].AddParagraph("G");
            row2.Cells[2].AddParagraph("H");
            row2.Cells[3].AddParagraph("G");


            if (sTemporalSection == "before")
            {
                for (int i = 0; i < 40; i++)
                {
                    row2 = table_Goals.AddRow();
                    row2.HeadingFormat = false;
                    row2.Format.Font.Bold = false;
                    row2.Cells[0].AddParagraph("");
                    row2.Cells[1].AddParagraph("");
                    row2.Cells[2].AddParagraph("");
                    row2.Cells[3].AddParagraph("");
                }
            }

            if (sTemporalSection == "after")
            {
                // After the game, one data row puts GoalsHT1 and GoalsHT2 under 1. HZ and
                // GoalsEnd1 and GoalsEnd2 under 2. HZ, each under the H and G cells above it.
                row2 = table_Goals.AddRow();
                row2.Cells[0].AddParagraph(match.GoalsHT1.ToString());
                row2.Cells[1].AddParagraph(match.GoalsHT2.ToString());
                row2.Cells[2].AddParagraph(match.GoalsEnd1.ToString());
                row2.Cells[3].AddParagraph(match.GoalsEnd2.ToString());
            }

            Unit unClubSite = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(8);

            // Tabelle auf Mitte
            double dWidth = (section.PageSetup.PageWidth.Centimeter - section.PageSetup.LeftMargin.Centimeter -
             section.PageSetup.RightMargin.Centimeter - unClubSite.Centimeter) / 2;

            // Rahmen um Tabelle
            table_Goals.Borders.Width = 0.5;

            // Tabelle auf Dokument legen
            document_Goals.LastSection.Add(table_Goals);

            // Jetzt ist alles Bereit, MigraDoc rendert es und PDFSharp setzt es auf die Seite
            var renderer = new DocumentRenderer(document_Goals);
            renderer.PrepareDocument();
            // The y of 4.5 cm equals the home table's 45 mm top, so the two tables start level.
            renderer.RenderObject(gfx, XUnit.FromCentimeter(16.5), XUnit.FromCentimeter(4.5), page.Width, table_Goals);
        }

        /// <summary>
        /// Builds the guest lineup table with the same columns, heading rows, fixed row height,
        /// official rows and event mapping as HomeTeam, but from the guest team's passports. It
        /// renders the table 0.9 cm from the left and 17.2 cm from the top. With MaxPlayer 14 the
        /// home table ends at 4.5 + 10.6 = 15.1 cm, so the guest table starts 2.1 cm below it.
        /// </summary>
        public static void GuestTeam(PdfDocument document, PdfPage page, XGraphics gfx, Match match, string sTemporalSection)
        {
            gfx.MUH = PdfFontEncoding.Unicode;

            // ein paar Stile stehen vor Ablauf der Arbeit:
            // Mehr als die Schriftart und größe werden hier nicht vergeben

            XFont defaultFont_normaler = new XFont("Verdana", 9, XFontStyle.Bold);

            var document_GuestTeam = new MigraDocCore.DocumentObjectModel.Document();

            Style style = document_GuestTeam.Styles["Normal"];

            MigraDocCore.DocumentObjectModel.Style cellStyle = document_GuestTeam.Styles.AddStyle("Table", "Normal");
            cellStyle.Font.Name = "Verdana";
            Unit fontsize = 9;
            cellStyle.Font.Size = fontsize;

            Section section = document_GuestTeam.AddSection();

            document_GuestTeam.LastSection.AddParagraph("Mannschaftsaufstellungen", "Heading1");

            // Die MigraDoc Tabelle wird nach den Zellen aufgebaut. 
            Table table_GuestTeam = new Table();
            // The table takes the 9-point Verdana "Table" style registered just above in this
            // document.
            table_GuestTeam.Style = "Table";


            table_GuestTeam.Borders.Width = 0.75;

            table_GuestTeam.Rows.HeightRule = RowHeightRule.Exactly;

            table_GuestTeam.Rows.Height = "0,53cm";

            table_GuestTeam.Rows.VerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment.Center;

            // The column order and widths match the home table, so cell indexes 0 to 9 mean the
            // same here.
            Column column = table_GuestTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_GuestTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(5));
            column.Format.Alignment = ParagraphAlignment.Left;

            column = table_GuestTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(2));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_GuestTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_GuestTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_GuestTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_GuestTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_GuestTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_GuestTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            column = table_GuestTeam.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
            column.Format.Alignment = ParagraphAlignment.Center;

            // Erste Kopfzeile
            Row row2 = table_GuestTeam.AddRow();
            row2.Format.Font.Bold = true;
            row2.Format.Font.Name = "Verdana";
            row2.Format.Font.Size = 9;
            row2.HeadingFormat = true;
            row2.Shading.Color = Colors.White;

            // The heading cells and merges mirror HomeTeam: the merged Nr, Name, Passnr., V, D,
            // D+B and Spiel-stand cells, and "Hinausstellung" over columns 4 to 6.
            row2.Cells[0].AddParagraph("Nr");
            row2.Cells[0].MergeDown = 1;
            row2.Cells[1].AddParagraph("Name");
            row2.Cells[1].MergeDown = 1;
            row2.Cells[2].AddParagraph("Passnr.");
            row2.Cells[2].MergeDown = 1;
            row2.Cells[3].AddParagraph("V");
            row2.Cells[3].MergeDown = 1;
            row2.Cells[4].AddParagraph("Hinausstellung");
            row2.Cells[4].MergeRight = 2;
            row2.Cells[7].AddParagraph("D");
            row2.Cells[7].MergeDown = 1;
            row2.Cells[8].AddParagraph("D+B");
            row2.Cells[8].MergeDown = 1;
            row2.Cells[9].AddParagraph("Spiel-stand");
            row2.Cells[9].MergeDown = 1;


            // Zweite Kopfzeile
            row2 = table_GuestTeam.AddRow();
            row2.HeadingFormat = true;
            row2.Format.Font.Bold = true;
            row2.Format.Font.Name = "Verdana";
            row2.Format.Font.Size = 9;
            row2.Shading.Color = Colors.White;

            row2.Cells[4].AddParagraph("2min");
            row2.Cells[5].AddParagraph("2min");
            row2.Cells[6].AddParagraph("2min");

            // MaxPlayer empty rows are created up front from the match argument, as in HomeTeam.
            for (int i = 0; i < match.MaxPlayer; i++)
            {
                row2 = table_GuestTeam.AddRow();
                row2.Format.Font.Bold = false;
            }

            List<Passport> passports_GuestTeam = SessionController.Instance.CurrentSim.Match.GuestTeam.Passports;

            // Same ordering as the home list: goalkeepers first, each group by shirt number.
            passports_GuestTeam = passports_GuestTeam.OrderBy(o => o.Position.Goalkeeper ? 0 : 1).ThenBy(o => o.Player.ShirtNumber).ToList();

            Unit unitSection1 = (Unit)(row2.Cells[1].Column.Width - (row2.Cells[1].Column.LeftPadding +
          row2.Cells[1].Column.RightPadding));

            // Player rows start at index 2, after the two heading rows.
            int row = 2;

            foreach (Passport passport in passports_GuestTeam)
            {
                if (passport.Active && passport.Position.PositionName != PositionName.OfficalA
                    && passport.Position.PositionName != PositionName.OfficalB
                    && passport.Position.PositionName != PositionName.OfficalC
                    && passport.Position.PositionName != PositionName.OfficalD)
                {
                    // Player rows are filled by the running counter, so skipped inactive passports
                    // and officials leave no gaps.
                    row2 = table_GuestTeam.Rows[row];
                    row2.Cells[0].AddParagraph(passport.Player.ShirtNumber.ToString());
                    row2.Cells[1].AddParagraph(passport.Player.LastName + ", " + passport.Player.FirstName);
                    // The pass number stored as text in the Tag is what the event pass below
                    // compares against.
                    row2.Cells[1].Tag = passport.PassNumber.ToString();
                    row2.Cells[2].AddParagraph(passport.PassNumber.ToString());

                    // Here the width check measures with bold 9-point Verdana. Bold text is wider,
                    // so a name switches to 8 points at a shorter length than in HomeTeam.
                    double width = gfx.MeasureString(passport.Player.LastName + ", " + passport.Player.FirstName, defaultFont_normaler).Width;

                    if (width >= unitSection1.Value)
                        row2.Cells[1].Format.Font.Size = 8;

                    row++;
                }
            }

            Passport passportOfficalA;
            try
            {
                // As in HomeTeam, an OA row is appended whether or not a passport matches, and it
                // is named only when exactly one passport does.
                passportOfficalA = passports_GuestTeam.Single(s => s.Position.PositionName == PositionName.OfficalA);

                row2 = table_GuestTeam.AddRow();
                row2.Cells[0].AddParagraph("OA");
                row2.Cells[1].AddParagraph(passportOfficalA.Player.LastName + ", " + passportOfficalA.Player.FirstName);
                row2.Cells[1].Tag = passportOfficalA.Player.LastName + ", " + passportOfficalA.Player.FirstName;
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }
            catch (Exception ex)
            {
                // Fallback row without a name or Tag, used when the position has no passport or
                // several.
                row2 = table_GuestTeam.AddRow();
                row2.Cells[0].AddParagraph("OA");
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }

            Passport passportOfficalB;
            try
            {
                // Same rule for OB.
                passportOfficalB = passports_GuestTeam.Single(s => s.Position.PositionName == PositionName.OfficalB);

                row2 = table_GuestTeam.AddRow();
                row2.Cells[0].AddParagraph("OB");
                row2.Cells[1].AddParagraph(passportOfficalB.Player.LastName + ", " + passportOfficalB.Player.FirstName);
                row2.Cells[1].Tag = passportOfficalB.Player.LastName + ", " + passportOfficalB.Player.FirstName;
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }
            catch (Exception ex)
            {
                row2 = table_GuestTeam.AddRow();
                row2.Cells[0].AddParagraph("OB");
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }

            Passport passportOfficalC;
            try
            {
                // Same rule for OC.
                passportOfficalC = passports_GuestTeam.Single(s => s.Position.PositionName == PositionName.OfficalC);

                row2 = table_GuestTeam.AddRow();
                row2.Cells[0].AddParagraph("OC");
                row2.Cells[1].AddParagraph(passportOfficalC.Player.LastName + ", " + passportOfficalC.Player.FirstName);
                row2.Cells[1].Tag = passportOfficalC.Player.LastName + ", " + passportOfficalC.Player.FirstName;
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }
            catch (Exception ex)
            {
                row2 = table_GuestTeam.AddRow();
                row2.Cells[0].AddParagraph("OC");
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }


            Passport passportOfficalD;
            try
            {
                // Same rule for OD.
                passportOfficalD = passports_GuestTeam.Single(s => s.Position.PositionName == PositionName.OfficalD);

                row2 = table_GuestTeam.AddRow();
                row2.Cells[0].AddParagraph("OD");
                row2.Cells[1].AddParagraph(passportOfficalD.Player.LastName + ", " + passportOfficalD.Player.FirstName);
                row2.Cells[1].Tag = passportOfficalD.Player.LastName + ", " + passportOfficalD.Player.FirstName;
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }
            catch (Exception ex)
            {
                row2 = table_GuestTeam.AddRow();
                row2.Cells[0].AddParagraph("OD");
                row2.Cells[2].AddParagraph("X");
                row2.Cells[5].AddParagraph("X");
                row2.Cells[6].AddParagraph("X");
            }

            // Events are written only for "after", checked against every tagged row, exactly as in
            // HomeTeam.
            if (sTemporalSection == "after")
            {
                DataTable table = new DataTable();

                DataTable data = Helper.ToDataTable(passports_GuestTeam);

                List<PlayerEvent> allPlayerEvents = match.PlayerEvents;

                if (allPlayerEvents.Count != 0)
                {
                    for (int r = 0; r < table_GuestTeam.Rows.Count; r++)
                    {
                        foreach (PlayerEvent playerEvent in allPlayerEvents)
                        {
                            // Player rows match on pass number here, and official rows match on
                            // "LastName, FirstName" in the else branch. Columns 3 to 9 receive the
                            // same categories as in the home table.
                            if (table_GuestTeam.Rows[r][1].Tag != null && table_GuestTeam.Rows[r][1].Tag.ToString() == playerEvent.Player.PassNumber)
                            {
                                row2 = table_GuestTeam.Rows[r];

                                if (playerEvent.Category == Category.Warning)
                                {
                                    row2.Cells[3].AddParagraph(playerEvent.GameTime.ToString());
                                }
                                if (playerEvent.Category == Category.TimePenalty)
                                {
                                    row2.Cells[4].AddParagraph(playerEvent.GameTime.ToString());
                                }
                                if (playerEvent.Category == Category.TimePenalty2)
                                {
                                    row2.Cells[5].AddParagraph(playerEvent.GameTime.ToString());
                                }
                                if (playerEvent.Category == Category.TimePenaltyDisqualification)
                                {
                                    row2.Cells[6].AddParagraph(playerEvent.GameTime.ToString());
                                    row2.Cells[9].AddParagraph(playerEvent.Score.ToString());
                                }
                                if (playerEvent.Category == Category.Disqualification)
                                {
                                    row2.Cells[7].AddParagraph(playerEvent.GameTime.ToString());
                                    row2.Cells[9].AddParagraph(playerEvent.Score.ToString());
                                }
                                if (playerEvent.Category == Category.BlueCard)
                                {
                                    row2.Cells[8].AddParagraph(playerEvent.GameTime.ToString());
                                    row2.Cells[9].AddParagraph(playerEvent.Score.ToString());
                                }
                            }

                            else if (table_GuestTeam.Rows[r][1].Tag != null && table_GuestTeam.Rows[r][1].Tag.ToString() == playerEvent.Player.Player.LastName + ", " + playerEvent.Player.Player.FirstName)
                            {
                                row2 = table_GuestTeam.Rows[r];

                                if (playerEvent.Category == Category.Warning)
                                {
                                    row2.Cells[3].AddParagraph(playerEvent.GameTime.ToString());
                                }
                                if (playerEvent.Category == Category.TimePenalty)
                                {
                                    row2.Cells[4].AddParagraph(playerEvent.GameTime.ToString());
                                }
                                if (playerEvent.Category == Category.TimePenalty2)
                                {
                                    row2.Cells[5].AddParagraph(playerEvent.GameTime.ToString());
                                }
                                if (playerEvent.Category == Category.TimePenaltyDisqualification)
                                {
                                    row2.Cells[6].AddParagraph(playerEvent.GameTime.ToString());
                                    row2.Cells[9].AddParagraph(playerEvent.Score.ToString());
                                }
                                if (playerEvent.Category == Category.Disqualification)
                                {
                                    row2.Cells[7].AddParagraph(playerEvent.GameTime.ToString());
                                    row2.Cells[9].AddParagraph(playerEvent.Score.ToString());
                                }
                                if (playerEvent.Category == Category.BlueCard)
                                {
                                    row2.Cells[8].AddParagraph(playerEvent.GameTime.ToString());
                                    row2.Cells[9].AddParagraph(playerEvent.Score.ToString());
                                }
                            }
                        }
                    }
                }
            }

            // Tabelle auf Mitte
            Unit unClubSite = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(8);

            double dWidth = (section.PageSetup.PageWidth.Centimeter - section.PageSetup.LeftMargin.Centimeter -
             section.PageSetup.RightMargin.Centimeter - unClubSite.Centimeter) / 2;

            // The section's page size and margins are unset and read as 0, so dWidth would be
            // -4 cm. As in the home table the rows are not indented; RenderObject places the table.
            table_GuestTeam.Rows.LeftIndent = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(0);


            // Rahmen um Tabelle
            table_GuestTeam.Borders.Width = 0.5;

            // Tabelle auf Dokument legen
            document_GuestTeam.LastSection.Add(table_GuestTeam);

            // Jetzt ist alles Bereit, MigraDoc rendert es und PDFSharp setzt es auf die Seite
            var renderer = new DocumentRenderer(document_GuestTeam);
            // Prepared just before rendering, as the other tables are.
            renderer.PrepareDocument();
            // The x of 0.9 cm equals the home table's 9 mm left edge, so both lineups line up
            // along the same left edge.
            renderer.RenderObject(gfx, XUnit.FromCentimeter(0.9), XUnit.FromCentimeter(17.2), page.Width, table_GuestTeam);
        }
        #endregion

        #region Printing in between sections
        /// <summary>
        /// Creates the pre-game report: the header, both lineups without events and the Goals table
        /// with 40 blank rows, all on one page. It saves the PDF as the match's FileName plus
        /// "_presse_vor.pdf" and then opens it.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            Match match = SessionController.Instance.CurrentSim.Match;
            DateTime now = DateTime.Now;

            // Each click builds a new PdfDocument, so the report is always written from scratch.
            PdfDocument pdf = new PdfDocument();

            // The title metadata names both teams after the report label.
            pdf.Info.Title = "Pressebericht vor Spielbeginn " + match.HomeTeam.Name + " - " + match.GuestTeam.Name;
            pdf.Info.Author = "GardeLio Informationstechnologie GmbH";
            pdf.Info.Keywords = "Handballspielbericht";

            PdfPage page;
            XGraphics gfx;

            #region Header

            // RenderHead must come first, because it adds the page and creates the gfx that the
            // three table calls draw on. Each table call then places its table at its own fixed
            // coordinates.
            RenderHead(match, pdf, out page,   out gfx);

            HomeTeam(pdf, page, gfx, match, "before");
            GuestTeam(pdf, page, gfx, match, "before");
            Goals(pdf, page, gfx, match, "before");

            #endregion

            // Unless match.FileName carries a directory, this path is relative to the process's
            // current directory.
            string filename = match.FileName + "_presse_vor.pdf";

            // Any exception from Save or from opening the file ends in the same message box, which
            // asks the user to close the open document and try again; nothing is rethrown.
            try
            {
                pdf.Save(filename);

                // Starts the saved file by its path; a failure here is caught by the same handler
                // as a failed save.
                Process.Start(filename);
            }
            catch (Exception exception)
            {
                MessageBox.Show("Es ist ein Fehler aufgetreten. Bitte schließen Sie zuerst das geöffnete Dokument und versuchen Sie es dann erneut.",
                    "SIS|Spielbericht - Drucken", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Post-game report with the same page layout as btnPrint_Click. With "after", the lineups
        /// receive event times and scores and the Goals table shows one result row. It is saved as
        /// FileName plus "_presse_ende.pdf", so it does not replace the pre-game file.
        /// </summary>
        private void btnPrintAfterGame_Click(object sender, RoutedEventArgs e)
        {
            Match match = SessionController.Instance.CurrentSim.Match;

            PdfDocument pdf = new PdfDocument();

            pdf.Info.Title = "Pressebericht nach Spielabschluss " + match.HomeTeam.Name + " - " + match.GuestTeam.Name;
            pdf.Info.Author = "GardeLio Informationstechnologie GmbH";
            pdf.Info.Keywords = "Handballspielbericht";

            PdfPage page;
            XGraphics gfx;

            #region Header

            // Same call order as in the pre-game report; only the section string differs.
            RenderHead(match, pdf, out page, out gfx);

            HomeTeam(pdf, page, gfx, match, "after");
            GuestTeam(pdf, page, gfx, match, "after");
            Goals(pdf, page, gfx, match, "after");

            #endregion

            string filename = match.FileName + "_presse_ende.pdf";

            try
            {
                pdf.Save(filename);

                Process.Start(filename);
            }
            catch (Exception exception)
            {
                MessageBox.Show("Es ist ein Fehler aufgetreten. Bitte schließen Sie zuerst das geöffnete Dokument und versuchen Sie es dann erneut.",
                    "SIS|Spielbericht - Drucken", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion

        /// <summary>
        /// Loads an embedded image by file name and returns it as an image source for MigraDoc.
        /// </summary>
        protected static ImageSource.IImageSource GetMigraDocImage(string imageName)
        {
            // Installs the ImageSharp-based image source with Rgba32 pixels on first use and keeps
            // it, since ImageSourceImpl is static. An implementation already set elsewhere is left
            // in place.
            ImageSource.ImageSourceImpl = ImageSource.ImageSourceImpl ?? new ImageSharpImageSource<Rgba32>();
            // FromBinary gets the plain image name. The bytes come from the embedded resource
            // named "Spielbericht.Resources." plus that name, so "SIS_Logo.png" reads
            // "Spielbericht.Resources.SIS_Logo.png".
            return ImageSource.FromBinary(imageName, () => LoadAssemblyImage(
              string.Format("Spielbericht.Resources.{0}", imageName)));
        }

        /// <summary>
        /// Reads a manifest resource of the executing assembly into a byte array sized to the
        /// stream's length. An unknown name throws ArgumentException carrying that name.
        /// </summary>
        private static byte[] LoadAssemblyImage(string name)
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var resources = assembly.GetManifestResourceNames();

            // The using block disposes the stream both when the method returns the data and when
            // it throws.
            using (var stream = assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                {
                    throw new ArgumentException("No resource with name " + name);
                }

                int count = (int)stream.Length;
                byte[] data = new byte[count];
                // The whole resource is requested in a single Read call into an array of exactly
                // its length.
                stream.Read(data, 0, count);
                return data;
            }
        }

        private void btnMatchReport_Click(object sender, RoutedEventArgs e)
        {
            // Hands the current session's simulation and the "Lite" argument to
            // Core.PDFCreator.GetMatchReport; that report is built outside this window.
            Core.PDFCreator.GetMatchReport(SessionController.Instance.CurrentSim, "Lite");
        }
    }
}
