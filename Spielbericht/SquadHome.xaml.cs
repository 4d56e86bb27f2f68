/*
 * Shows the home team's squad for the current match in a Syncfusion grid backed by the DataTable
 * dtHome, and lets the user edit the roster, mark active players and goalkeepers, and fill in four
 * officials' names. Grid_Loaded builds the table's columns, fills it from the match's passports
 * (fetched from the server first when online and none are cached) and locks the form while a home
 * password is stored or the SIM is sealed. The cell-edit handlers keep shirt numbers, the active
 * flag and the active-player limit consistent, clearing Farbe on every row and calling
 * Helper.CheckDataTable after changes. The navigation buttons check the limit, write the table
 * back through Helper.WritePassportsToSIM and open the next window.
 */
using EvraFen;
using EvraFen.ESB;
using Spielbericht.Core;
using Spielbericht.Net;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;

namespace Spielbericht
{
    /// <summary>
    /// Interaction logic for SquadHome.xaml
    /// </summary>
    public partial class SquadHome : Window
    {
        /// <summary>
        /// One static instance shared by all windows of this type; Grid_Loaded uses it only to
        /// decrypt the stored home password for display.
        /// </summary>
        private static EvraFen.Utils.RijndaelManagedCryptController crypt = new EvraFen.Utils.RijndaelManagedCryptController();

        /// <summary>
        /// Gets its columns in Grid_Loaded, not here. Grid_Loaded may also replace it with a sorted
        /// copy, so handlers must always read the field rather than keep a reference to the table.
        /// </summary>
        public DataTable dtHome = new DataTable("Home");
        /// <summary>
        /// Count of rows whose Aktiv is true. It is recomputed before each use, because cell edits
        /// and deletions change it.
        /// </summary>
        public int aplayer;


        public SquadHome()
        {
            // Set before InitializeComponent so the controls built from XAML are created under the
            // German culture.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("de-DE");


            
            // Registers the grid's resources from the application assembly; this has to happen
            // before InitializeComponent creates the grid.
            Syncfusion.UI.Xaml.Grid.GridResourceWrapper.SetResources(Application.Current.GetType().Assembly, "Spielbericht");
            InitializeComponent();
            Syncfusion.SfSkinManager.SfSkinManager.SetVisualStyle(this.dataGrid, Syncfusion.SfSkinManager.VisualStyles.Metro);
            // Subscribed in code rather than in XAML; all six handlers work on dtHome through the
            // grid's view.
            this.dataGrid.CurrentCellBeginEdit += DataGrid_CurrentCellBeginEdit;
            this.dataGrid.CurrentCellValueChanged += DataGrid_CurrentCellValueChanged;
            this.dataGrid.CurrentCellEndEdit += DataGrid_CurrentCellEndEdit;
            this.dataGrid.RecordDeleted += DataGrid_RecordDeleted;
            this.dataGrid.RecordDeleting += DataGrid_RecordDeleting;
            this.dataGrid.AddNewRowInitiating += DataGrid_AddNewRowInitiating;
        }

        private void DataGrid_RecordDeleting(object sender, RecordDeletingEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Sind Sie sicher das Sie den Ausgewählten Eintrag löschen möchten?", "VELTEVIK|Spielbericht - Heimkader", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            // Only an explicit No cancels; Yes lets the grid remove the record and then raise
            // RecordDeleted.
            if (result == MessageBoxResult.No)
            {
                e.Cancel = true;
            }
        }

        private void DataGrid_AddNewRowInitiating(object sender, AddNewRowInitiatingEventArgs e)
        {
            // NewObject is the new row, which need not be in dtHome yet. Setting IsNewlyAdded to
            // true is what lets DataGrid_CurrentCellBeginEdit open all of its columns for editing.
            var newRow = (DataRowView)e.NewObject;
            // Torwart and Aktiv start as false rather than DBNull, so later Convert.ToBoolean
            // calls on these cells have a value to read.
            newRow["Torwart"] = false;
            newRow["Aktiv"] = false;
            newRow["IsNewlyAdded"] = true;
        }

        private void DataGrid_RecordDeleted(object sender, RecordDeletedEventArgs args)
        {
            // Committing the changes removes rows marked Deleted from the table, so the loop below
            // never reads a deleted row, which would throw.
            dtHome.AcceptChanges();

            // Farbe is reset on every row so Helper.CheckDataTable starts from false each time.
            dtHome.AsEnumerable().ToList().ForEach(r => r["Farbe"] = false);
            Helper.CheckDataTable(dtHome);
        }

        private void DataGrid_CurrentCellEndEdit(object sender, CurrentCellEndEditEventArgs args)
        {

            SfDataGrid grid = sender as SfDataGrid;
            // Turns the grid's column index, which can include non-data columns, into an index
            // into grid.Columns.
            int index = GridIndexResolver.ResolveToGridVisibleColumnIndex(grid, args.RowColumnIndex.ColumnIndex);
            // The grid may be sorted, so its index is turned into the index of the same row in
            // dtHome.
            int SelectedIndex = grid.SelectedIndex < 0 ? -1 : dtHome.Rows.IndexOf(((DataRowView)grid.View.Records[grid.SelectedIndex].Data).Row);
            GridColumn col = grid.Columns[index];
            Match match = SessionController.Instance.CurrentMatch;
            // With no selection, for example while editing the add-new row, the last table row is
            // used.
            if (SelectedIndex < 0)
            {
                SelectedIndex = (dtHome.Rows.Count - 1);
            }

            if (col.MappingName == "Trikotnummer" || col.MappingName == "Aktiv" || col.MappingName == "Torwart")
            {
                // For example, clearing the shirt number of a row whose Aktiv is true shows the
                // warning and sets Aktiv back to false, so no active player is left without a
                // number.
                if (col.MappingName == "Trikotnummer" && dtHome.Rows[SelectedIndex]["Trikotnummer"].ToString() == "" && Convert.ToBoolean(dtHome.Rows[SelectedIndex]["Aktiv"]))
                {
                    MessageBox.Show("Bitte geben Sie eine Rückennummer zwischen 1 - 99 ein um den Spieler auf Aktiv zu setzen", "VELTEVIK|Spielbericht - Heimkader", MessageBoxButton.OK, MessageBoxImage.Warning);
                    dtHome.Rows[SelectedIndex]["Aktiv"] = false;
                }

                dtHome.AsEnumerable().ToList().ForEach(r => r["Farbe"] = false);
                Helper.CheckDataTable(dtHome);
            }
            else if (col.MappingName == "Geburtsdatum" && dtHome.Rows[SelectedIndex]["Geburtsdatum"].ToString() == "")
            {
                MessageBox.Show("Bitte geben Sie ein gültiges Datum ein");
                // The edited cell's grid row, which counts the header row.
                RowColumnIndex rowindex = new RowColumnIndex(args.RowColumnIndex.RowIndex, 2);
                // Moves the current cell to column index 2 of the same row, so the user is taken
                // back to correct the date.
                dataGrid.MoveCurrentCell(rowindex);
            }
            // Recounted after every edit, so the label also reflects any Aktiv reset made above.
            aplayer = dtHome.Select("Aktiv = 'True'").Length;
            lblPlayerCount.Content = "Anzahl aktiver Spieler: " + aplayer + "/" + match.MaxPlayer;
        }
        private void DataGrid_CurrentCellValueChanged(object sender, CurrentCellValueChangedEventArgs args)
        {
            SfDataGrid grid = sender as SfDataGrid;
            Match match = SessionController.Instance.CurrentMatch;
            int index = GridIndexResolver.ResolveToGridVisibleColumnIndex(grid, args.RowColumnIndex.ColumnIndex);
            GridColumn col = grid.Columns[index];

            // As in DataGrid_CurrentCellEndEdit, the grid's index is turned into dtHome's.
            int SelectedIndex = dataGrid.SelectedIndex < 0 ? -1 : dtHome.Rows.IndexOf(((DataRowView)dataGrid.View.Records[dataGrid.SelectedIndex].Data).Row);

            // Runs for any checkbox column, Torwart included, but it only ever checks and resets
            // the row's Aktiv value.
            if (col.GetType() == typeof(GridCheckBoxColumn))
            {

                {
                    if (SelectedIndex == -1)
                    {
                        SelectedIndex = (dtHome.Rows.Count - 1);
                    }
                    try
                    {
                        // Nothing is checked when Aktiv is false, so unticking a player is never
                        // undone.
                        if (Convert.ToBoolean(dtHome.Rows[SelectedIndex]["Aktiv"]))
                        {
                            if (dtHome.Rows[SelectedIndex]["Trikotnummer"].ToString() != "")
                            {
                                // The count includes the row just ticked. With a MaxPlayer of 14
                                // and 14 rows already active, ticking another gives 15 > 14, so
                                // that row's Aktiv is set back to false.
                                if (dtHome.Select("Aktiv = 'true'").Length > SessionController.Instance.CurrentMatch.MaxPlayer)
                                {
                                    dtHome.Rows[SelectedIndex]["Aktiv"] = false;
                                    MessageBox.Show("Die maximale Anzahl an aktiven Spielern wurde erreicht.", "VELTEVIK|Spielbericht - Heimkader", MessageBoxButton.OK, MessageBoxImage.Information);
                                }
                            }
                            else
                            {
                                dtHome.Rows[SelectedIndex]["Aktiv"] = false;
                                MessageBox.Show("Bitte geben Sie eine Rückennummer zwischen 1 - 99 ein.", "VELTEVIK|Spielbericht - Heimkader", MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        dtHome.Rows[SelectedIndex]["Aktiv"] = false;
                    }
                }
            }
            // Refreshes the counter and clears Farbe after every value change, including changes
            // in non-checkbox columns.
            aplayer = dtHome.Select("Aktiv = 'True'").Length;
            lblPlayerCount.Content = "Anzahl aktiver Spieler: " + aplayer + "/" + match.MaxPlayer;
            dtHome.AsEnumerable().ToList().ForEach(r => r["Farbe"] = false);
            Helper.CheckDataTable(dtHome);
        }

        private void DataGrid_CurrentCellBeginEdit(object sender, CurrentCellBeginEditEventArgs e)
        {
            // A negative record index leaves e.Cancel untouched, so the grid's default decides
            // whether editing is allowed.
            int recordIndex = GridIndexResolver.ResolveToRecordIndex(dataGrid, e.RowColumnIndex.RowIndex);

            if (recordIndex >= 0)
            {
                // When the view is grouped, the record index points into the top-level group's
                // display elements instead of into Records.
                DataRow data = (((dataGrid.View.GroupDescriptions.Count > 0)
                                                                 ? (dataGrid.View.TopLevelGroup.DisplayElements[recordIndex] as RecordEntry).Data
                                                                 : dataGrid.View.Records[recordIndex].Data) as DataRowView).Row;
                // Existing rows allow editing only of Trikotnummer, while rows added in the grid
                // allow every column.
                if (Convert.ToBoolean(data["IsNewlyAdded"]) || e.Column.MappingName == "Trikotnummer")
                {
                    e.Cancel = false;
                    return;
                }
                e.Cancel = true;
                return;
            }

        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Counts active rows again, because no edit handler may have run since the last
            // change.
            aplayer = dtHome.Select("Aktiv = 'true'").Length;
            Match match = SessionController.Instance.CurrentMatch;
            // Names the table "Home" whatever table dtHome now refers to, before
            // Helper.WritePassportsToSIM receives it.
            dtHome.TableName = "Home";
            if (aplayer > SessionController.Instance.CurrentMatch.MaxPlayer)
            {
                MessageBox.Show("Es dürfen nicht mehr wie " + SessionController.Instance.CurrentMatch.MaxPlayer.ToString() + " Spieler auf Aktiv gesetzt werden.");
                return;
            }
            // With an empty table nothing is written back, and the officials' text boxes are not
            // passed on either.
            if (dtHome.Rows.Count > 0)
            {
                Helper.WritePassportsToSIM(match, dtHome, txtOfficalALastName, txtOfficalAFirstName, txtOfficalBLastName, txtOfficalBFirstName, txtOfficalCLastName, txtOfficalCFirstName, txtOfficalDLastName, txtOfficalDFirstName);
            }

            NewGame game = new NewGame();
            // This window is closed before the next one is shown modally, so it does not stay open
            // underneath.
            this.Close();
            game.ShowDialog();
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            aplayer = dtHome.Select("Aktiv = 'true'").Length;
            Match match = SessionController.Instance.CurrentMatch;
            dtHome.TableName = "Home";
            if (aplayer > SessionController.Instance.CurrentMatch.MaxPlayer)
            {
                MessageBox.Show("Es dürfen nicht mehr wie " + SessionController.Instance.CurrentMatch.MaxPlayer.ToString() + " Spieler auf Aktiv gesetzt werden.");
                return;
            }
            if (dtHome.Rows.Count > 0)
            {
                Helper.WritePassportsToSIM(match, dtHome, txtOfficalALastName, txtOfficalAFirstName, txtOfficalBLastName, txtOfficalBFirstName, txtOfficalCLastName, txtOfficalCFirstName, txtOfficalDLastName, txtOfficalDFirstName);
            }

            SquadGuest squadGuest = new SquadGuest();
            this.Close();
            squadGuest.ShowDialog();
        }

        private async void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // The column order must match the argument order of the dtHome.Rows.Add calls below:
            // pass number, first name, last name, date, shirt number, active, Farbe, goalkeeper,
            // newly-added flag.
            dtHome.Columns.Add("Passnummer");
            dtHome.Columns.Add("Vorname");
            dtHome.Columns.Add("Nachname");
            dtHome.Columns.Add("Geburtsdatum");
            dtHome.Columns.Add("Trikotnummer", typeof(int));
            dtHome.Columns.Add("Aktiv", typeof(bool));
            dtHome.Columns.Add("Farbe", typeof(bool));
            dtHome.Columns.Add("Torwart", typeof(bool));
            dtHome.Columns.Add("IsNewlyAdded", typeof(bool));

            EvraFen.ESB.Match match = SessionController.Instance.CurrentMatch;
            EvraFen.SIM sim = SessionController.Instance.CurrentSim;
            this.lblTeamName.Content = "Heimkader: " + match.HomeTeam.Name;

            // The server is asked only when the session is online and the match has no home
            // passports yet; otherwise the passports already on the match are used.
            if (SessionController.Instance.online && match.HomeTeam.Passports.Count == 0)
            {
                PassportEnvelope pe = new PassportEnvelope();
                pe.Team = match.HomeTeam;
                pe.TeamNr = match.HomeTeam.TeamNr;

                // The response replaces the match's passport list, so a later load of this window
                // takes the cached branch.
                var response = await RequestManager.DoPost<List<Passport>>("Passport", pe);
                SessionController.Instance.CurrentMatch.HomeTeam.Passports = response;

                if (response.Count > 0)
                {
                    // The first passport's Squad value decides for the whole list. When it is
                    // false, positions are ignored, no officials are filled in and no row is
                    // marked as goalkeeper.
                    bool squad = response[0].Squad;
                    foreach (var p in response)
                    {
                        if (squad)
                        {
                            if (p.Position != null && p.Position.PositionName == PositionName.OfficalA)
                            {
                                txtOfficalALastName.Text = p.Player.LastName;
                                txtOfficalAFirstName.Text = p.Player.FirstName;
                            }
                            else if (p.Position != null && p.Position.PositionName == PositionName.OfficalB)
                            {
                                txtOfficalBLastName.Text = p.Player.LastName;
                                txtOfficalBFirstName.Text = p.Player.FirstName;
                            }
                            else if (p.Position != null && p.Position.PositionName == PositionName.OfficalC)
                            {
                                txtOfficalCLastName.Text = p.Player.LastName;
                                txtOfficalCFirstName.Text = p.Player.FirstName;
                            }
                            else if (p.Position != null && p.Position.PositionName == PositionName.OfficalD)
                            {
                                txtOfficalDLastName.Text = p.Player.LastName;
                                txtOfficalDFirstName.Text = p.Player.FirstName;
                            }
                            else
                            {
                                // Passports whose position is none of the four officials become
                                // grid rows; the goalkeeper position sets Torwart, and Farbe and
                                // IsNewlyAdded start false.
                                dtHome.Rows.Add(p.PassNumber, p.Player.FirstName, p.Player.LastName, p.Player.Birthdate.ToShortDateString(), p.Player.ShirtNumber, p.Active, false, (p.Position != null && p.Position.PositionName == PositionName.Goalkeeper) ? true : false, false);
                            }
                        }
                        else
                        {
                            dtHome.Rows.Add(p.PassNumber, p.Player.FirstName, p.Player.LastName, p.Player.Birthdate.ToShortDateString(), p.Player.ShirtNumber, p.Active, false, false, false);
                        }
                    }
                }
            }
            else
            {
                // In this branch positions are always applied, as in the squad case above.
                foreach (var p in match.HomeTeam.Passports)
                {
                    if (p.Position != null && p.Position.PositionName == PositionName.OfficalA)
                    {
                        txtOfficalALastName.Text = p.Player.LastName;
                        txtOfficalAFirstName.Text = p.Player.FirstName;
                    }
                    else if (p.Position != null && p.Position.PositionName == PositionName.OfficalB)
                    {
                        txtOfficalBLastName.Text = p.Player.LastName;
                        txtOfficalBFirstName.Text = p.Player.FirstName;
                    }
                    else if (p.Position != null && p.Position.PositionName == PositionName.OfficalC)
                    {
                        txtOfficalCLastName.Text = p.Player.LastName;
                        txtOfficalCFirstName.Text = p.Player.FirstName;
                    }
                    else if (p.Position != null && p.Position.PositionName == PositionName.OfficalD)
                    {
                        txtOfficalDLastName.Text = p.Player.LastName;
                        txtOfficalDFirstName.Text = p.Player.FirstName;
                    }
                    else
                    {
                        dtHome.Rows.Add(p.PassNumber, p.Player.FirstName, p.Player.LastName, p.Player.Birthdate.ToShortDateString(), p.Player.ShirtNumber, p.Active, false, (p.Position != null && p.Position.PositionName == PositionName.Goalkeeper) ? true : false, false);
                    }
                }
            }
            txtShirtColorPlayer.Text = match.HomeTeam.ShirtColorPlayer;
            txtShirtColorKeeper.Text = match.HomeTeam.ShirtColorKeeper;

            btnBack.IsEnabled = true;
            btnMenue.IsEnabled = true;
            btnNext.IsEnabled = true;

            // A stored home password or a sealed SIM locks the officials' names, the password box,
            // the grid and the reload button.
            if ((sim.Passwords != null && sim.Passwords.HomeBeforeGame != null) || (sim.EmergencySealed || sim.Sealed))
            {
                if (sim.Passwords != null && sim.Passwords.HomeBeforeGame != null)
                {
                    // The stored password is decrypted only to fill the box, and its background
                    // brush is changed to show that a password is set.
                    txtPasswordHome.Password = crypt.decrypt(sim.Passwords.HomeBeforeGame, "YOUR_ENCRYPTION_KEY");
                    var bc = new System.Windows.Media.BrushConverter();
                    txtPasswordHome.Background = (System.Windows.Media.Brush)bc.ConvertFrom("#5cb85c");
                }
                txtPasswordHome.IsEnabled = false;
                txtOfficalAFirstName.IsEnabled = false;
                txtOfficalALastName.IsEnabled = false;
                txtOfficalBFirstName.IsEnabled = false;
                txtOfficalBLastName.IsEnabled = false;
                txtOfficalCFirstName.IsEnabled = false;
                txtOfficalCLastName.IsEnabled = false;
                txtOfficalDFirstName.IsEnabled = false;
                txtOfficalDLastName.IsEnabled = false;
                dataGrid.IsEnabled = false;
                btnReloadSquad.IsEnabled = false;
            }

            // Unlocking is offered only while a password is stored and neither seal is set.
            if (!sim.EmergencySealed && !sim.Sealed && sim.Passwords != null && sim.Passwords.HomeBeforeGame != null)
            {
                btnUnlocking.IsEnabled = true;
            }

            aplayer = dtHome.Select("Aktiv = 'true'").Length;
            lblPlayerCount.Content = "Anzahl aktiver Spieler: " + aplayer + "/" + match.MaxPlayer;

            DataTable orderedTable = null;

            if (dtHome != null && dtHome.Rows.Count > 0)
            {
                // Active rows come first, then goalkeepers, then ascending shirt number; for
                // example, active numbers 7 and 1 with an inactive 3 order as 1, 7, 3 when none is
                // a goalkeeper.
                orderedTable = dtHome.AsEnumerable().OrderBy(r => r.Field<bool>("Aktiv") ? 0 : 1).ThenBy(r => r.Field<bool>("Torwart") ? 0 : 1).ThenBy(r => r.Field<int>("Trikotnummer")).CopyToDataTable();
                dtHome.Clear();
                // The old table is emptied and the field now points to the sorted copy, which is
                // the table bound to the grid below.
                dtHome = orderedTable;
            }

            if (dtHome != null)
            {
                Helper.CheckDataTable(dtHome);
            }
            // The grid is bound only after sorting, so it shows the ordered table.
            dataGrid.ItemsSource = dtHome;

            if (!SessionController.Instance.online)
            {
                // Offline, going back to the previous window is not offered.
                btnBack.IsEnabled = false;
            }

        }

        private void txtOffical_GotFocus(object sender, RoutedEventArgs e)
        {
            Helper.ClearTextbox(sender);
        }
        private void btnReloadSquad_Click(object sender, RoutedEventArgs e)
        {
            Match match = SessionController.Instance.CurrentMatch;
            // Unlike the other navigation buttons, this one writes back without checking the
            // active-player limit.
            dtHome.TableName = "Home";
            if (dtHome.Rows.Count > 0)
            {
                Helper.WritePassportsToSIM(match, dtHome, txtOfficalALastName, txtOfficalAFirstName, txtOfficalBLastName, txtOfficalBFirstName, txtOfficalCLastName, txtOfficalCFirstName, txtOfficalDLastName, txtOfficalDFirstName);
            }

            SquadHomeReload squadHomeReload = new SquadHomeReload();
            // This window is only hidden, not closed, while the reload dialog is shown modally.
            this.Hide();
            squadHomeReload.ShowDialog();
        }

        private void txtPasswordHome_GotFocus(object sender, RoutedEventArgs e)
        {
            if (txtPasswordHome.Password != "")
            {
                txtPasswordHome.Focus();
            }
        }
        private void txtPasswordHome_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Helper.CheckPassword gets the box plus "home" and "before", matching the
            // HomeBeforeGame password in the SIM.
            Helper.CheckPassword(sender, "home", "before");
        }

        private void GridCheckBoxColumn_Changed(object sender, EventArgs e)
        {
            // Reached from the XAML checkbox column; it clears Farbe and calls
            // Helper.CheckDataTable, as the cell handlers do.
            dtHome.AsEnumerable().ToList().ForEach(r => r["Farbe"] = false);
            Helper.CheckDataTable(dtHome);
        }

        private void btnUnlocking_Click(object sender, RoutedEventArgs e)
        {

            // Clearing the password removes HomeBeforeGame from the current SIM as well, so a
            // later Grid_Loaded no longer locks the form.
            if (txtPasswordHome.Password != "")
            {
                txtPasswordHome.Password = "";
                SessionController.Instance.CurrentSim.Passwords.HomeBeforeGame = null;
                var bc = new System.Windows.Media.BrushConverter();
                txtPasswordHome.Background = (System.Windows.Media.Brush)bc.ConvertFrom("#5cb85c");
            }

            // Re-enables exactly the controls that Grid_Loaded disabled when it locked the form.
            txtPasswordHome.IsEnabled = true;
            txtOfficalAFirstName.IsEnabled = true;
            txtOfficalALastName.IsEnabled = true;
            txtOfficalBFirstName.IsEnabled = true;
            txtOfficalBLastName.IsEnabled = true;
            txtOfficalCFirstName.IsEnabled = true;
            txtOfficalCLastName.IsEnabled = true;
            txtOfficalDFirstName.IsEnabled = true;
            txtOfficalDLastName.IsEnabled = true;
            dataGrid.IsEnabled = true;
            btnReloadSquad.IsEnabled = true;
        }

        private void btnMenue_Click(object sender, RoutedEventArgs e)
        {
            // Same limit check and write-back as btnBack_Click and btnNext_Click before leaving
            // for the menu.
            aplayer = dtHome.Select("Aktiv = 'true'").Length;
            Match match = SessionController.Instance.CurrentMatch;
            dtHome.TableName = "Home";
            if (aplayer > SessionController.Instance.CurrentMatch.MaxPlayer)
            {
                MessageBox.Show("Es dürfen nicht mehr wie " + SessionController.Instance.CurrentMatch.MaxPlayer.ToString() + " Spieler auf Aktiv gesetzt werden.");
                return;
            }
            if (dtHome.Rows.Count > 0)
            {
                Helper.WritePassportsToSIM(match, dtHome, txtOfficalALastName, txtOfficalAFirstName, txtOfficalBLastName, txtOfficalBFirstName, txtOfficalCLastName, txtOfficalCFirstName, txtOfficalDLastName, txtOfficalDFirstName);
            }

            Menue menue = new Menue();

            // Here the menu is shown non-modally before this window closes, unlike the modal
            // dialogs opened by the other buttons.
            menue.Show();
            this.Close();
        }
    }

}
