/*
 * Loads the home team's passports from the server into an editable, checkable table and adds the
 * ticked players to the current match's home team. Grid_Loaded creates the columns of dtHome,
 * posts the home team to the "Passport" endpoint and binds the filled table. btnNext_Click finds
 * the open window named "SquadHome1", rejects ticked rows whose pass number its dtHome table
 * already holds, and appends the rest to
 * SessionController.Instance.CurrentMatch.HomeTeam.Passports. Either button then closes this
 * window and shows a new SquadHome dialog.
 */
using Newtonsoft.Json;
using EvraFen;
using EvraFen.ESB;
using Spielbericht.Core;
using Spielbericht.Net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.SfSkinManager;


namespace Spielbericht
{
    /// <summary>
    /// Interaktionslogik für SquadHomeReload.xaml
    /// </summary>
    public partial class SquadHomeReload : Window
    {
        /// <summary>
        /// Grid data: Aktiv is bool so it shows as a checkbox, and all other columns hold text.
        /// Grid_Loaded defines the columns.
        /// </summary>
        public DataTable dtHome = new DataTable("Home");
        public SquadHomeReload()
        {
            this.InitializeComponent();

            SfSkinManager.SetVisualStyle(dataGrid, Syncfusion.SfSkinManager.VisualStyles.Metro);
        }

        /// <summary>
        /// Whether the first returned passport is marked Squad decides the filtering for all of
        /// them. Example: if the first of four passports has Squad true and two are officials, two
        /// rows remain. If it has Squad false, all four stay. With no passports the grid gets no
        /// ItemsSource.
        /// </summary>
        private async void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            dtHome.Columns.Add("Passnummer");
            dtHome.Columns.Add("Vorname");
            dtHome.Columns.Add("Nachname");
            dtHome.Columns.Add("Geburtsdatum");
            dtHome.Columns.Add("Trikotnummer");
            // Rows are added unticked, so nothing is taken over until the user ticks a row.
            dtHome.Columns.Add("Aktiv", typeof(bool));

            Match currentMatch = SessionController.Instance.CurrentMatch;


            PassportEnvelope request = new PassportEnvelope();
            request.Team = currentMatch.HomeTeam;
            request.TeamNr = currentMatch.HomeTeam.TeamNr;
            var resultPassport = await RequestManager.DoPost<List<Passport>>("Passport", request);



            if (resultPassport.Count > 0)
            {
                bool squad = resultPassport[0].Squad;

                foreach (var passport in resultPassport)
                {
                    if (squad)
                    {
                        // Positions OfficalA to OfficalD are dropped, so a squad list offers only
                        // players.
                        if (passport.Position.PositionName != PositionName.OfficalA && passport.Position.PositionName != PositionName.OfficalB && passport.Position.PositionName != PositionName.OfficalC && passport.Position.PositionName != PositionName.OfficalD)
                        {
                            // The birthdate is stored as a short date string in the current
                            // culture. DateTime.TryParse in btnNext_Click parses it back with
                            // that same culture.
                            dtHome.Rows.Add(passport.PassNumber, passport.Player.FirstName, passport.Player.LastName, passport.Player.Birthdate.ToShortDateString(), passport.Player.ShirtNumber, false);
                        }
                    }
                    else
                    {
                        dtHome.Rows.Add(passport.PassNumber, passport.Player.FirstName, passport.Player.LastName, passport.Player.Birthdate.ToShortDateString(), passport.Player.ShirtNumber, false);
                    }

                }
                // Bound once the table is complete.
                dataGrid.ItemsSource = dtHome;
            }
        }
        /// <summary>
        /// The SquadHome dialog is built before this window closes, and ShowDialog blocks until it
        /// is closed.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            var formSquadHome = new SquadHome();
            this.Close();
            formSquadHome.ShowDialog();
        }
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            SquadHome window = null;
            Match currentMatch = SessionController.Instance.CurrentMatch;
            List<Passport> squadHome = new List<Passport>();

            // The first window named "SquadHome1" supplies the table of passports already present,
            // which the duplicate check reads.
            for (int i = 0; i < Application.Current.Windows.Count; i++)
            {
                if (Application.Current.Windows[i].Name == "SquadHome1")
                {
                    window = Application.Current.Windows[i] as SquadHome;
                    break;
                }
            }

            DataTable dt = window.dtHome;


            // Walks this window's rows, including any values the user edited in the grid.
            foreach (DataRow item in dtHome.Rows)
            {
                if (Convert.ToBoolean(item["Aktiv"]))
                {
                    // The query is deferred and runs at Count(). Pass numbers are compared as
                    // strings.
                    EnumerableRowCollection<DataRow> query = from r in dt.AsEnumerable()
                                                             where r.Field<string>("Passnummer") == item["Passnummer"].ToString()
                                                             select r;

                    // A pass number not found in the other window's table counts as a new player.
                    if (query == null || query.Count() == 0)
                    {
                        // The grid is editable. A row whose date or shirt number does not parse
                        // is reported and left out, and the other rows are still taken over.
                        if (!DateTime.TryParse(item["Geburtsdatum"].ToString(), out DateTime birthdate) || !int.TryParse(item["Trikotnummer"].ToString(), out int shirtNumber))
                        {
                            MessageBox.Show("Der Spieler " + item["Nachname"] + ", " + item["Vorname"] + " konnte nicht hinzugefügt werden, da Geburtsdatum oder Rückennummer ungültig sind", "VELTEVIK|Spielbericht - Pässe nachladen", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            continue;
                        }
                        // The new passport gets only its pass number, the player data and Squad =
                        // true.
                        var result = new Passport();
                        result.PassNumber = item["Passnummer"].ToString();

                        var player = new Person();
                        player.LastName = item["Nachname"].ToString();
                        player.FirstName = item["Vorname"].ToString();
                        player.Birthdate = birthdate;
                        player.ShirtNumber = shirtNumber;
                        result.Player = player;
                        result.Squad = true;

                        squadHome.Add(result);
                        // The passport is stored in the session's current match, so it outlives
                        // this window.
                        currentMatch.HomeTeam.Passports.Add(result);
                    }
                    else
                    {
                        // A row whose pass number already exists is reported and skipped, and the
                        // remaining rows are still processed.
                        MessageBox.Show("Der Spieler " + item["Nachname"] + ", " + item["Vorname"] + " konnte nicht hinzugefügt werden, da der Spieler bereits vorhanden ist in den Pässen", "VELTEVIK|Spielbericht - Pässe nachladen", MessageBoxButton.OK, MessageBoxImage.Asterisk);

                    }

                }



            }

            // The dialog opens after all rows are handled, even if none were added.
            var formSquadHome = new SquadHome();
            this.Close();
            formSquadHome.ShowDialog();

        }

    }
}
