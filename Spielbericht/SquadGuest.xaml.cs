/*
 * The window edits the guest squad of the current match in a Syncfusion grid bound to the
 * in-memory table dtGuest. Grid_Loaded builds the table's columns and fills rows and the four
 * official name boxes, either from passports posted back by the server or from passports the match
 * already holds, then sorts and binds the table. The cell-edit handlers allow a player to be
 * active only with a shirt number and only up to the match's MaxPlayer, then recount active
 * players, clear Farbe and call Helper.CheckDataTable. Back, Next and Menue repeat the limit check
 * and write the table and the official boxes through Helper.WritePassportsToSIM before opening the
 * next window, and a stored guest password or a seal locks the inputs until the unlock button is
 * pressed.
 */
using Spielbericht.Core;
using Spielbericht.Net;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using EvraFen;
using EvraFen.ESB;
using EvraFen.Utils;

namespace Spielbericht
{
	public partial class SquadGuest : Window
	{
		#region Variablen
		/// <summary>
		/// Static, so every SquadGuest window shares one instance; it is used only to decrypt the
		/// stored guest password in Grid_Loaded.
		/// </summary>
		static RijndaelManagedCryptController crypt = new RijndaelManagedCryptController();
		/// <summary>
		/// The grid's data source. Its columns exist only after Grid_Loaded has run, and
		/// Grid_Loaded swaps this reference for a sorted copy, so handlers must always read the
		/// field rather than keep an earlier reference.
		/// </summary>
		public DataTable dtGuest = new DataTable("Guest");
		/// <summary>
		/// Count of rows whose Aktiv is true, recomputed after each edit and before leaving the
		/// window.
		/// </summary>
		public int aplayer;
		#endregion
		#region Events
		public SquadGuest()
		{
			// The UI culture and the grid resource assembly are set before InitializeComponent, so
			// the grid built from XAML already uses them.
			System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("de-DE");
			GridResourceWrapper.SetResources(Application.Current.GetType().Assembly, "Spielbericht");

			InitializeComponent();

			Syncfusion.SfSkinManager.SfSkinManager.SetVisualStyle(dataGrid, Syncfusion.SfSkinManager.VisualStyles.Metro);

			// The grid events are wired once, here. Each handler assumes that dtGuest's columns
			// exist, which Grid_Loaded provides.
			dataGrid.CurrentCellBeginEdit += DataGrid_CurrentCellBeginEdit;
			dataGrid.CurrentCellValueChanged += DataGrid_CurrentCellValueChanged;
			dataGrid.CurrentCellEndEdit += DataGrid_CurrentCellEndEdit;
			dataGrid.RecordDeleted += DataGrid_RecordDeleted;
			dataGrid.RecordDeleting += DataGrid_RecordDeleting;
      dataGrid.AddNewRowInitiating += DataGrid_AddNewRowInitiating;
    }
    /// <summary>
    /// Bestätigung vor löschen des Spielers
    /// </summary>
    private void DataGrid_RecordDeleting(object sender, RecordDeletingEventArgs e)
    {

      // Only an answer of No cancels the delete; otherwise the grid goes ahead with it.
      if (MessageBox.Show("Sind Sie sicher das Sie den Ausgewählten Eintrag löschen möchten?", "VELTEVIK|Spielbericht - Gastkader", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
      {
        e.Cancel = true;
      }
    }
    private void DataGrid_AddNewRowInitiating(object sender, AddNewRowInitiatingEventArgs e)
    {
      //NEUE ZEILE, NOCH NICHT UNBEDINGT IN dtGuest
      var newRow = (DataRowView)e.NewObject;

      //DEFAULTWERTE FALSE SETZEN
      newRow["Torwart"] = false;
      // Aktiv starts false, so a new row never counts against MaxPlayer until its box is ticked.
      newRow["Aktiv"] = false;
      // IsNewlyAdded true lets every cell of this row be edited in DataGrid_CurrentCellBeginEdit,
      // until a valid activation sets it back to false.
      newRow["IsNewlyAdded"] = true;
    }
    private void DataGrid_RecordDeleted(object sender, RecordDeletedEventArgs args)
		{
			// Committing the changes removes rows left in Deleted state, so the field loop below
			// and the active-player counts never touch a deleted row.
			dtGuest.AcceptChanges();

			// Farbe is cleared on every row before CheckDataTable is called, the same two steps
			// the other edit handlers use.
			dtGuest.AsEnumerable().ToList().ForEach(r => r["Farbe"] = false);
			Helper.CheckDataTable(dtGuest);
		}
		/// <summary>
		/// Event wenn die zelle verlassen wird
		/// </summary>
		private void DataGrid_CurrentCellEndEdit(object sender, CurrentCellEndEditEventArgs args)
		{
			// Evaluate the current column index
			var grid = sender as SfDataGrid;
			// The grid's column index is converted to a visible-column index before it is used
			// with grid.Columns.
			int columnindex = GridIndexResolver.ResolveToGridVisibleColumnIndex(grid, 
                                                    args.RowColumnIndex.ColumnIndex);
      //SORTIERTES GRID: ZEILE IN dtGuest SUCHEN
      int rowindex = grid.SelectedIndex < 0 ? -1 : dtGuest.Rows.IndexOf(((DataRowView)grid.View.Records[grid.SelectedIndex].Data).Row);
      var column = grid.Columns[columnindex];
			Match Current_Match = SessionController.Instance.CurrentMatch;

			// With no selection the last table row is used, on the assumption that the edit was
			// made in the row just appended.
			if (rowindex < 0)
			{
				rowindex = dtGuest.Rows.Count - 1;
			}

			// Only these three columns trigger the shirt-number check and the Farbe refresh.
			if (column.MappingName == "Trikotnummer" || column.MappingName == "Aktiv" || column.MappingName == "Torwart")
			{
				//Ohne Rückennummer wird der Spieler nicht aktiv gesetzt
				if (column.MappingName == "Trikotnummer" && dtGuest.Rows[rowindex]["Trikotnummer"].ToString() == "" && Convert.ToBoolean(dtGuest.Rows[rowindex]["Aktiv"]))
				{
					MessageBox.Show("Bitte geben Sie eine Rückennummer zwischen 1 - 99 ein um den Spieler auf Aktiv zu setzen", "VELTEVIK|Spielbericht - Gastkader", MessageBoxButton.OK, MessageBoxImage.Warning);
					dtGuest.Rows[rowindex]["Aktiv"] = false;
				}

				//FARBE IN DATAGRID ZURÜCKSETZEN
				dtGuest.AsEnumerable().ToList().ForEach(r => r["Farbe"] = false);
				Helper.CheckDataTable(dtGuest);
			}
			else if (column.MappingName == "Geburtsdatum")
			{
				// Geburtsdatum is stored as text. If it is empty the user is warned and the
				// current cell moves to column index 2 of the same grid row.
				if (dtGuest.Rows[rowindex]["Geburtsdatum"].ToString() == "")
				{
					MessageBox.Show("Bitte geben Sie ein gültiges Datum ein");
					dataGrid.MoveCurrentCell(new RowColumnIndex(args.RowColumnIndex.RowIndex, 2), true);
				}
			}
			//aktive Spieler zählen
			aplayer = dtGuest.Select("Aktiv = 'True'").Length;
			lblPlayerCount.Content = "Anzahl aktiver Spieler: " + aplayer + "/" + Current_Match.MaxPlayer;
		}
    /// <summary>
    /// Event wenn die Zelle gewechselt wird
    /// </summary>
    private void DataGrid_CurrentCellValueChanged(object sender, CurrentCellValueChangedEventArgs args)
    {
      var grid = sender as SfDataGrid;
      Match Current_Match = SessionController.Instance.CurrentMatch;
      int columnindex = GridIndexResolver.ResolveToGridVisibleColumnIndex(grid, args.RowColumnIndex.ColumnIndex);
      GridColumn column = grid.Columns[columnindex];
      // The selected row is mapped to its table index in the same way as in
      // DataGrid_CurrentCellEndEdit.
      var rowindex = dataGrid.SelectedIndex < 0 ? -1 : dtGuest.Rows.IndexOf(((DataRowView)dataGrid.View.Records[dataGrid.SelectedIndex].Data).Row);
      // The check runs for any checkbox column, but it always looks at the row's Aktiv value, so
      // ticking Torwart on an active row also checks that row's number and the limit.
      if (column.GetType() == typeof(GridCheckBoxColumn))
      {
        if (rowindex == -1)
        {
          rowindex = dtGuest.Rows.Count - 1;
        }
        try
        {
          // The count below already includes this row, so a player is refused only when the total
          // goes past MaxPlayer. With MaxPlayer 16, ticking a 17th player gives 17 > 16, so Aktiv
          // is reset and the message shows. The 16th gives 16, so the player is accepted and
          // IsNewlyAdded is cleared, which locks that row's cells except Trikotnummer.
          if (Convert.ToBoolean(dtGuest.Rows[rowindex]["Aktiv"]))
          {
            if (dtGuest.Rows[rowindex]["Trikotnummer"].ToString() != "")
            {
              if (dtGuest.Select("Aktiv = 'true'").Length > SessionController.Instance.CurrentMatch.MaxPlayer)
              {
                dtGuest.Rows[rowindex]["Aktiv"] = false;
                MessageBox.Show("Die maximale Anzahl an aktiven Spielern wurde erreicht.", "VELTEVIK|Spielbericht - Gastkader", MessageBoxButton.OK, MessageBoxImage.Information);
              }
              else
              {
                dtGuest.Rows[rowindex]["IsNewlyAdded"] = false;
              }
            }
            else
            {
              // A player without a shirt number can't stay active.
              dtGuest.Rows[rowindex]["Aktiv"] = false;
              MessageBox.Show("Bitte geben Sie eine Rückennummer zwischen 1 - 99 ein.", "VELTEVIK|Spielbericht - Gastkader", MessageBoxButton.OK, MessageBoxImage.Information);
            }
          }
        }
        catch (Exception)
        {
          // Any exception during the checks leaves the row inactive.
          dtGuest.Rows[rowindex]["Aktiv"] = false;
        }
      }

      // aktive Spieler zählen
      aplayer = dtGuest.Select("Aktiv = 'true'").Length;
      // The label is refreshed here as well, so it is up to date even when the edit didn't finish
      // through DataGrid_CurrentCellEndEdit.
      lblPlayerCount.Content = "Anzahl aktiver Spieler: " + aplayer + "/" + Current_Match.MaxPlayer;
      //FARBE RÜCKSETZEN
      dtGuest.AsEnumerable().ToList().ForEach(r => r["Farbe"] = false);
      Helper.CheckDataTable(dtGuest);
    }
    /// <summary>
    /// Event wenn man versucht auf die Zellen zu kommen wie truppnummer green, active, torwart
    /// </summary>
    private void DataGrid_CurrentCellBeginEdit(object sender, CurrentCellBeginEditEventArgs e)
		{
      // Rows that aren't data records resolve to a negative index; for them the edit is neither
      // allowed nor cancelled here.
      var RecordIndex = GridIndexResolver.ResolveToRecordIndex(dataGrid, e.RowColumnIndex.RowIndex);

      if (RecordIndex >= 0)
      {
        // When the view is grouped, the index points into the displayed elements of the top-level
        // group rather than into Records.
        var record = dataGrid.View.GroupDescriptions.Count > 0 ?
                                            dataGrid.View.TopLevelGroup.DisplayElements[RecordIndex] as
                                            Syncfusion.Data.RecordEntry : dataGrid.View.Records[RecordIndex];

        var rowdata = (record.Data as DataRowView).Row;
        //NEU HINZUGEFÜGT ODER SPALTE TRIKOTNUMMER
        if (Convert.ToBoolean(rowdata["IsNewlyAdded"]) || e.Column.MappingName == "Trikotnummer")
        {
					e.Cancel = false;
				}
        else
        {
					e.Cancel = true;
				}
			}
		}
		/// <summary>
		/// Event wenn die zurück-Button gedrückt wird
		/// </summary>
		private void btnBack_Click(object sender, RoutedEventArgs e)
		{
			// The limit is checked again before leaving, because the edit handlers don't cover
			// every path that can leave too many rows active.
			aplayer = (dtGuest.Select("Aktiv = 'true'").Length);
			Match Current_Match = SessionController.Instance.CurrentMatch;
			// The table name is set again, so whichever DataTable dtGuest refers to carries the
			// name Guest when it is written.
			dtGuest.TableName = "Guest";

			if (aplayer > SessionController.Instance.CurrentMatch.MaxPlayer)
			{
				MessageBox.Show("Es dürfen nicht mehr wie " + SessionController.Instance.CurrentMatch.MaxPlayer + " Spieler auf Aktiv gesetzt werden.");
			}
			else
			{
				// Without braces the if guards only the write. With an empty table the official
				// boxes aren't written either, but the window still changes.
				if (dtGuest.Rows.Count > 0)
				Helper.WritePassportsToSIM(Current_Match, dtGuest, txtOfficalALastName, txtOfficalAFirstName, txtOfficalBLastName, txtOfficalBFirstName, txtOfficalCLastName, txtOfficalCFirstName, txtOfficalDLastName, txtOfficalDFirstName);
        // The next window is created before this one closes and is then shown modally.
        SquadHome f_home = new SquadHome();
        Close();
        f_home.ShowDialog();
      }
    }
    /// <summary>
    /// Event wenn die weiter-Button gedrückt wird
    /// </summary>
    private void btnNext_Click(object sender, RoutedEventArgs e)
		{
			// Same flow as btnBack_Click, but it leads to the Officals window.
			aplayer = (dtGuest.Select("Aktiv = 'true'").Length);
			Match Current_Match = SessionController.Instance.CurrentMatch;
			dtGuest.TableName = "Guest";

			if (aplayer > SessionController.Instance.CurrentMatch.MaxPlayer)
			{
				MessageBox.Show("Es dürfen nicht mehr wie " + SessionController.Instance.CurrentMatch.MaxPlayer + " Spieler auf Aktiv gesetzt werden.");
			}
			else
			{
        if (dtGuest.Rows.Count > 0)
        Helper.WritePassportsToSIM(Current_Match, dtGuest, txtOfficalALastName, txtOfficalAFirstName, txtOfficalBLastName, txtOfficalBFirstName, txtOfficalCLastName, txtOfficalCFirstName, txtOfficalDLastName, txtOfficalDFirstName);
        // As in btnBack_Click, the write happens only when the table has rows, and the navigation
        // happens either way.
        Officals f_next = new Officals();
        Close();
        f_next.ShowDialog();
      }
    }

    /// <summary>
    /// Event bei laden des Grids
    /// </summary>
    private async void Grid_Loaded(object sender, RoutedEventArgs e)
		{
			// The column order must match the object arrays passed to Rows.Add below: pass number,
			// first name, last name, birth date as text, shirt number, active, Farbe, Torwart,
			// IsNewlyAdded. Adding a column name twice throws, so this setup can run only once per
			// table.
			dtGuest.Columns.Add("Passnummer");
			dtGuest.Columns.Add("Vorname");
			dtGuest.Columns.Add("Nachname");
			dtGuest.Columns.Add("Geburtsdatum");
			dtGuest.Columns.Add("Trikotnummer", typeof(int));
			dtGuest.Columns.Add("Aktiv", typeof(bool));
			dtGuest.Columns.Add("Farbe", typeof(bool));
      dtGuest.Columns.Add("Torwart", typeof(bool));
      dtGuest.Columns.Add("IsNewlyAdded", typeof(bool));

      Match Current_Match = SessionController.Instance.CurrentMatch;
      SIM Current_SIM = SessionController.Instance.CurrentSim;
      // The caption shows the guest team's name.
      lblTeamName.Content = "Gastkader " + Current_Match.GuestTeam.Name;

      //LIVE ODER NICHT GUEST
      if (SessionController.Instance.online && Current_Match.GuestTeam.Passports.Count == 0)
      {
        //EMPFANGENE LISTE HOLEN
        PassportEnvelope envelope = new PassportEnvelope();
        // The server is asked only when online and the match holds no guest passports yet. The
        // result is stored on the match, so the next load takes the else branch below.
        envelope.Team = Current_Match.GuestTeam;
        envelope.TeamNr = Current_Match.GuestTeam.TeamNr;
        // The load awaits this request. The rows, the sorting and the binding that follow happen
        // only once it has returned.
        List<Passport> passports = await RequestManager.DoPost<List<Passport>>("Passport", envelope);

        //AUFLISTUNG VON EMPFANGENEN SPIELERLISTE
        SessionController.Instance.CurrentMatch.GuestTeam.Passports = passports;

        // An empty list leaves the grid empty and the official boxes unchanged.
        if (passports.Count > 0)
        {
          // The first passport's Squad flag decides for the whole list. When it is false, no
          // positions are read, every passport becomes a player row with Torwart false, and no
          // official boxes are filled.
          bool Squad = passports[0].Squad;

          foreach (Passport passport in passports)
          {
            if (Squad)
            {
              // Passports at the official positions A to D fill the matching name boxes and don't
              // appear in the grid.
              if (passport.Position.PositionName == PositionName.OfficalA)
              {
                txtOfficalALastName.Text = passport.Player.LastName;
                txtOfficalAFirstName.Text = passport.Player.FirstName;
              }
              else if (passport.Position.PositionName == PositionName.OfficalB)
              {
                txtOfficalBLastName.Text = passport.Player.LastName;
                txtOfficalBFirstName.Text = passport.Player.FirstName;
              }
              else if (passport.Position.PositionName == PositionName.OfficalC)
              {
                txtOfficalCLastName.Text = passport.Player.LastName;
                txtOfficalCFirstName.Text = passport.Player.FirstName;
              }
              else if (passport.Position.PositionName == PositionName.OfficalD)
              {
                txtOfficalDLastName.Text = passport.Player.LastName;
                txtOfficalDFirstName.Text = passport.Player.FirstName;
              }
              else
              {
                // Loaded rows get Farbe and IsNewlyAdded false, so only their shirt number can be
                // edited. Torwart is true only for the Goalkeeper position.
                dtGuest.Rows.Add(new object[] { passport.PassNumber,
                                                                  passport.Player.FirstName,
                                                                  passport.Player.LastName,
                                                                  passport.Player.Birthdate.ToShortDateString(),
                                                                  passport.Player.ShirtNumber,
                                                                  passport.Active,
                                                                  false,
                                                                  (passport.Position.PositionName == PositionName.Goalkeeper) ? true : false,
                                                                  false
                                                                });
              }


            }
            else
            {
              // Without Squad, every passport becomes a player row, including any at an official
              // position.
              dtGuest.Rows.Add(new object[] { passport.PassNumber,
                                                                passport.Player.FirstName,
                                                                passport.Player.LastName,
                                                                passport.Player.Birthdate.ToShortDateString(),
                                                                passport.Player.ShirtNumber,
                                                                passport.Active,
                                                                false,
                                                                false,
                                                                false
                                                              });
            }

          }
        }
      }
      else
      {
        // Passports the match already holds are used here. A null Position is allowed and produces
        // a non-goalkeeper player row.
        foreach (var passport in Current_Match.GuestTeam.Passports)
        {
          if (passport.Position != null && passport.Position.PositionName == PositionName.OfficalA)
          {
            txtOfficalALastName.Text = passport.Player.LastName;
            txtOfficalAFirstName.Text = passport.Player.FirstName;
          }
          else if (passport.Position != null && passport.Position.PositionName == PositionName.OfficalB)
          {
            txtOfficalBLastName.Text = passport.Player.LastName;
            txtOfficalBFirstName.Text = passport.Player.FirstName;
          }
          else if (passport.Position != null && passport.Position.PositionName == PositionName.OfficalC)
          {
            txtOfficalCLastName.Text = passport.Player.LastName;
            txtOfficalCFirstName.Text = passport.Player.FirstName;
          }
          else if (passport.Position != null && passport.Position.PositionName == PositionName.OfficalD)
          {
            txtOfficalDLastName.Text = passport.Player.LastName;
            txtOfficalDFirstName.Text = passport.Player.FirstName;
          }
          else
          {
            dtGuest.Rows.Add(new object[] { passport.PassNumber,
                                                                passport.Player.FirstName,
                                                                passport.Player.LastName,
                                                                passport.Player.Birthdate.ToShortDateString(),
                                                                passport.Player.ShirtNumber,
                                                                passport.Active,
                                                                false,
                                                                (passport.Position != null && passport.Position.PositionName == PositionName.Goalkeeper) ? true : false,
                                                                false
                                                              });
          }
        }
      }

      //Trikotfarben
      txtShirtColorPlayer.Text = Current_Match.GuestTeam.ShirtColorPlayer;
      // The kit colours come straight from the guest team.
      txtShirtColorKeeper.Text = Current_Match.GuestTeam.ShirtColorKeeper;

      // The three navigation buttons are enabled here, once the table has been filled.
      btnBack.IsEnabled = true;
			btnMenue.IsEnabled = true;
			btnNext.IsEnabled = true;

			//Verriegelung
			//FALLS PW WENN ODER NACHITRAGUNGSSIEGEL
			if((Current_SIM.Passwords != null && Current_SIM.Passwords.GuestBeforeGame != null) || Current_SIM.EmergencySealed || Current_SIM.Sealed)
			{
				// Locking applies when a guest password is stored or when either seal is set. With
				// a stored password, the decrypted password is shown in the box on a fixed
				// background colour.
				if (Current_SIM.Passwords != null && Current_SIM.Passwords.GuestBeforeGame != null)
				{
					txtPasswordGuest.Password = crypt.decrypt(Current_SIM.Passwords.GuestBeforeGame, "YOUR_ENCRYPTION_KEY");
					BrushConverter bc = new BrushConverter();
					txtPasswordGuest.Background = (Brush)bc.ConvertFrom("#5cb85c");
				}
        // Every input, the grid and the reload button are disabled. Only btnUnlocking_Click
        // enables them again.
        txtPasswordGuest.IsEnabled = false;
				txtShirtColorKeeper.IsEnabled = false;
				txtShirtColorPlayer.IsEnabled = false;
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

			//FALLS GASTPASSWORT HINTERLEGT UND NICHT VERSIEGELT
			if (!Current_SIM.EmergencySealed && !Current_SIM.Sealed && Current_SIM.Passwords != null &&
        Current_SIM.Passwords.GuestBeforeGame != null)
			{
                // Unlocking is offered only when a password is stored and neither seal is set, so
                // a sealed report stays locked.
                btnUnlocking.IsEnabled = true;
			}

			//aktive Spieler zählen
			aplayer = dtGuest.Select("Aktiv = 'true'").Length;
			// The label shows the loaded active count against MaxPlayer before any edit.
			lblPlayerCount.Content = "Anzahl aktiver Spieler: " + aplayer + "/" + Current_Match.MaxPlayer;

			DataTable sorted_passport_list = null;

      //List sortieren nach Active und Torwart, dann Rückennummer
      if (dtGuest != null && dtGuest.Rows.Count > 0)
      {
        // Active rows come first, then goalkeepers, then rows by ascending shirt number. For
        // example, rows (active GK 1), (inactive 3) and (active 7) become 1, 7, 3. Trikotnummer is
        // read as a non-nullable int, so each loaded row is expected to carry a number.
        sorted_passport_list = (from r in dtGuest.AsEnumerable()
                                orderby r.Field<bool>("Aktiv") ? 0 : 1,
                                r.Field<bool>("Torwart") ? 0 : 1,
                                r.Field<int>("Trikotnummer")
                                select r).CopyToDataTable();
        // The old table is cleared and replaced by the sorted copy, which has the same columns,
        // and the grid is bound to that copy below.
        dtGuest.Clear();
        dtGuest = sorted_passport_list;
      }

      // CheckDataTable runs on the final table before it is bound to the grid.
      Helper.CheckDataTable(dtGuest);
      dataGrid.ItemsSource = dtGuest;
    }
    /// <summary>
    /// Event wenn die Offical Textboxen ausgewählt werden "Removen des Inhaltes"
    /// </summary>
    private void txtOffical_GotFocus(object sender, RoutedEventArgs e)
		{
			// Focusing an official box hands it to Helper.ClearTextbox.
			Helper.ClearTextbox(sender);
		}
		/// <summary>
		/// Event wenn der Kader-neu-laden-Button gedrückt wird
		/// </summary>
		private void btnReloadSquad_Click(object sender, RoutedEventArgs e)
		{
			// Unlike the other buttons, reloading skips the MaxPlayer check and writes even an
			// empty table.
			dtGuest.TableName = "Guest";
			Helper.WritePassportsToSIM(SessionController.Instance.CurrentMatch, dtGuest, txtOfficalALastName, txtOfficalAFirstName, txtOfficalBLastName, txtOfficalBFirstName, txtOfficalCLastName, txtOfficalCFirstName, txtOfficalDLastName, txtOfficalDFirstName);
			SquadGuestReload f_squ = new SquadGuestReload();
			// This window is hidden rather than closed while the reload window runs modally.
			Hide();
			f_squ.ShowDialog();
		}
		/// <summary>
		/// Event wenn der Textbox ausgewählt wird "Removen des Inhaltes"
		/// </summary>
		private void txtPasswordGuest_GotFocus(object sender, RoutedEventArgs e)
		{
			// A filled password box takes focus again; an empty one is left alone.
			if (txtPasswordGuest.Password != "")
			{
				txtPasswordGuest.Focus();
			}
		}
		/// <summary>
		/// event beim nach drücken einer Taste
		/// </summary>
		private void txtPasswordGuest_KeyUp(object sender, KeyEventArgs e)
		{
			// The password is checked on every key release, with the arguments guest and before.
			Helper.CheckPassword(sender, "guest", "before");
		}
		/// <summary>
		/// Event wenn der Entriegeln-Button gedrückt wird
		/// </summary>
		private void btnUnlocking_Click(object sender, RoutedEventArgs e)
		{
			// If the box holds a password, it is cleared and the stored guest password is removed
			// from the SIM, so a later load no longer locks this page because of a password. A
			// seal still locks it.
			if (txtPasswordGuest.Password != "")
			{
				txtPasswordGuest.Password = "";
				SessionController.Instance.CurrentSim.Passwords.GuestBeforeGame = null;
				BrushConverter bc = new BrushConverter();
				txtPasswordGuest.Background = (Brush)bc.ConvertFrom("#5cb85c");
			}
			// The same controls that Grid_Loaded disables are enabled again.
			txtPasswordGuest.IsEnabled = true;
			txtShirtColorKeeper.IsEnabled = true;
			txtShirtColorPlayer.IsEnabled = true;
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
		/// <summary>
		/// Event wenn der Menü-Button gedrückt wird
		/// </summary>
		private void btnMenue_Click(object sender, RoutedEventArgs e)
		{
			// Same check and write as btnBack_Click and btnNext_Click.
			aplayer = (dtGuest.Select("Aktiv = 'true'").Length);
			Match Current_Match = SessionController.Instance.CurrentMatch;
			dtGuest.TableName = "Guest";

			if (aplayer > SessionController.Instance.CurrentMatch.MaxPlayer)
			{
				MessageBox.Show("Es dürfen nicht mehr wie " + SessionController.Instance.CurrentMatch.MaxPlayer + " Spieler auf Aktiv gesetzt werden.");
			}
			else
			{
				if (dtGuest.Rows.Count > 0)
				Helper.WritePassportsToSIM(Current_Match, dtGuest, txtOfficalALastName, txtOfficalAFirstName, txtOfficalBLastName, txtOfficalBFirstName, txtOfficalCLastName, txtOfficalCFirstName, txtOfficalDLastName, txtOfficalDFirstName);
				// The menu is shown without a dialog before this window closes, the reverse of the
				// order used by the Back and Next buttons.
				Menue f_menue = new Menue();
				f_menue.Show();
				Close();
			}
		}
		#endregion
	}
}
