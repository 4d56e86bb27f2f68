/*
 * Lets users edit the home and guest squad grids during a game and turns the entered penalties
 * into match events when they leave. The constructor binds both grids to one new GridViewModel and
 * attaches one shared set of edit handlers to each grid; the handlers find their grid through
 * sender. The edit rules block a second score entry and reset seconds of 60 or more in time
 * columns. The back button copies and merges both grids' tables, builds a PlayerEvent for each
 * filled event column of each row, updates the current sim held by SessionController, saves it
 * through SimCreator and opens the result window.
 */
using EvraFen;
using EvraFen.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Spielbericht.Core;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.SfSkinManager;

namespace Spielbericht
{
    /// <summary>
    /// Interaktionslogik für GameRunning.xaml
    /// </summary>
    public partial class GameRunning : Window
    {
        /// <summary>
        /// Lives as long as the window and is used only by the back button to write out the sim.
        /// </summary>
        private SimCreator simCreator = new SimCreator();
        /// <summary>
        /// Binds each grid to its squad collection of one new GridViewModel, applies the Metro
        /// style and attaches the same handlers to both grids. Every handler must therefore get the
        /// grid from sender rather than assume home or guest.
        /// </summary>
        public GameRunning()
        {
            InitializeComponent();
            var gridViewModel = new ViewModel.GridViewModel();
            dgHome.ItemsSource = gridViewModel.SquadHomeDetails;
            dgGuest.ItemsSource = gridViewModel.SquadGuestDetails;
            // The visual style is set on each grid by name, so each grid needs its own call.
            SfSkinManager.SetVisualStyle(dgHome, Syncfusion.SfSkinManager.VisualStyles.Metro);
            SfSkinManager.SetVisualStyle(dgGuest, Syncfusion.SfSkinManager.VisualStyles.Metro);
            this.dgHome.CurrentCellEndEdit += new CurrentCellEndEditEventHandler(dataGrid_CurrentCellEndEdit);
            this.dgGuest.CurrentCellEndEdit += new CurrentCellEndEditEventHandler(dataGrid_CurrentCellEndEdit);
            this.dgHome.CurrentCellValueChanged += new CurrentCellValueChangedEventHandler(dataGrid_CurrentCellValueChanged);
            this.dgGuest.CurrentCellValueChanged += new CurrentCellValueChangedEventHandler(dataGrid_CurrentCellValueChanged);
            this.dgHome.CurrentCellBeginEdit += new CurrentCellBeginEditEventHandler(dataGrid_CurrentCellBeginEdit);
            this.dgGuest.CurrentCellBeginEdit += new CurrentCellBeginEditEventHandler(dataGrid_CurrentCellBeginEdit);
            this.dgHome.RecordDeleting += new RecordDeletingEventHandler(dataGrid_RecordDeleting);
            this.dgGuest.RecordDeleting += new RecordDeletingEventHandler(dataGrid_RecordDeleting);
        }

        /// <summary>
        /// Leaves RecordDeletingEventArgs untouched, so this handler neither cancels nor changes
        /// the deletion.
        /// </summary>
        private void dataGrid_RecordDeleting(object sender, RecordDeletingEventArgs e)
        {
            var dg = sender as SfDataGrid;
            DataTable dt = dg.ItemsSource as DataTable;
            if(dt != null)
            {
                var count = dt.Rows.Count;
            }         
        }

        /// <summary>
        /// Runs before a cell enters edit mode and reads the value the cell shows at that moment.
        /// In the Spielstand column, a value that is not empty means a score was already entered.
        /// The user is told that no further value can be entered, and the edit is cancelled once
        /// the message is confirmed with OK, so a score can only be typed into an empty cell.
        /// </summary>
        private void dataGrid_CurrentCellBeginEdit(object sender, CurrentCellBeginEditEventArgs e)
        {
            var text = (sender as SfDataGrid).SelectionController.CurrentCellManager.CurrentCell.Renderer.GetControlValue();
            if(e.Column.MappingName == "Spielstand")
            {
                if(text.ToString() != "")
                {
                    MessageBoxResult result = MessageBox.Show("Es kann kein weiterer Wert eingetragen werden", "SIS|Spielbericht - Spielverlauf", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    if (result == MessageBoxResult.OK)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Ends editing of the current cell on whichever grid raised the event and passes true to
        /// EndEdit.
        /// </summary>
        private void dataGrid_CurrentCellEndEdit(object sender, CurrentCellEndEditEventArgs args)
        {
            (sender as SfDataGrid).SelectionController.CurrentCellManager.EndEdit(true);
        }

        /// <summary>
        /// Checks time values in the five penalty columns after a cell value changes and ignores
        /// every other column.
        /// </summary>
        private void dataGrid_CurrentCellValueChanged(object sender, Syncfusion.UI.Xaml.Grid.CurrentCellValueChangedEventArgs e)
        {  
            var dataGrid = sender as SfDataGrid;
            var text = dataGrid.SelectionController.CurrentCellManager.CurrentCell.Renderer.GetControlValue();

            if (e.Column.MappingName == "ZweiMin1" || e.Column.MappingName == "ZweiMin2" || e.Column.MappingName == "ZweiMinDisqualifikation" || e.Column.MappingName == "Disqualifikation" || e.Column.MappingName == "BlaueKarte")
            {
                var zeit = text.ToString().Split(':');

                int x;
                int y;
                // Values with no colon or with parts that are not numbers are left as they are.
                // For example, "  :  " splits into two blank parts that fail to parse, so an
                // untouched time cell returns here.
                if (zeit.Length < 2 || !int.TryParse(zeit[0], out x) || !int.TryParse(zeit[1], out y))
                {
                    return;
                }

                // Seconds of 60 or more become 0 without carrying into the minutes, and the text
                // is rebuilt without zero padding: "12:75" gives x = 12 and y = 75 and becomes
                // "12:0".
                if(y >= 60)
                {
                    y = 0;
                    text = x.ToString() + ":" + y.ToString();

                    // The corrected text is written back through the dispatcher at ApplicationIdle
                    // priority. It therefore runs after the current event handling has finished
                    // rather than inside the value-changed notification. The delegate captures the
                    // rebuilt text.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate ()
                    {
                        dataGrid.SelectionController.CurrentCellManager.CurrentCell.Renderer.SetControlValue(text);
                    }));
                }
            }
        }

        /// <summary>
        /// Collects the entries of both grids into PlayerEvents on the session's current sim, saves
        /// that sim and replaces this window with the result window.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        { 
            //Daten holen vom aktuellsten Sim

            var sim = SessionController.Instance.CurrentSim;
            // These casts yield null when a grid's ItemsSource is not a DataTable, so only grids
            // bound to a DataTable contribute rows.
            DataTable dtHome = dgHome.ItemsSource as DataTable;
            DataTable dtGuest = dgGuest.ItemsSource as DataTable;
            // Starts as an empty table, so when neither grid supplies rows the loop below is
            // skipped and the sim is still saved unchanged.
            DataTable dt = new DataTable();

            if (dtHome != null && dtHome.Rows.Count > 0)
            {
                // The home table is copied so that merging does not alter the table bound to the
                // home grid. Merge then brings the guest rows into this copy, so one loop covers
                // both teams.
                dt = dtHome.Copy();

                if (dtGuest != null && dtGuest.Rows.Count > 0)
                {
                    dt.Merge(dtGuest);
                }                
            }
            else if (dtGuest != null)
            {
                // With no home rows, the guest table is copied on its own, even when it is empty.
                dt = dtGuest.Copy();
            }

            if (dt.Rows.Count > 0)
            {

                // Each row is one person and can yield up to six events, one for each filled
                // column among Verwarnung, ZweiMin1, ZweiMin2, ZweiMinDisqualifikation,
                // Disqualifikation and BlaueKarte. Every block builds its own Person and Passport
                // from the same name, shirt number and pass number columns.
                foreach (DataRow dr in dt.Rows)
                {
                    //Verwarnung
                    if (dr["Verwarnung"].ToString() != "")
                    {
                        // Warnings skip only empty cells; unlike the columns below, a "  :  "
                        // value is not filtered out here.
                        var playerEvent = new PlayerEvent();
                        playerEvent.Category = Category.Warning;
                        playerEvent.GameTime = dr["Verwarnung"].ToString();

                        var person = new Person();
                        person.FirstName = dr["Vorname"].ToString();
                        person.LastName = dr["Nachname"].ToString();

                        // Officials are listed as OA to OD instead of a shirt number and are
                        // stored with shirt number 0, as is a cell that holds no number.
                        if (dr["Trikotnummer"].ToString() == "OA" || dr["Trikotnummer"].ToString() == "OB" || dr["Trikotnummer"].ToString() == "OC" || dr["Trikotnummer"].ToString() == "OD")
                        {
                            person.ShirtNumber = 0;
                        }
                        else
                        {
                            person.ShirtNumber = int.TryParse(dr["Trikotnummer"].ToString(), out int shirtNumber) ? shirtNumber : 0;
                        }

                        // The passport is marked active and ties the pass number to the person; it
                        // then becomes the event's Player.
                        var passport = new Passport();
                        passport.Active = true;
                        passport.PassNumber = dr["Passnummer"].ToString();
                        passport.Player = person;

                        playerEvent.Player = passport;
                        // Every event built in this method is flagged as Written.
                        playerEvent.Written = true;

                        // The event is added unless PlayerEvents.Contains already reports an equal
                        // one.
                        if (!sim.Match.PlayerEvents.Contains(playerEvent) && playerEvent.Player != null)
                        {
                            sim.Match.PlayerEvents.Add(playerEvent);
                        }
                        // For a warning whose time is exactly "0", the equal event is removed from
                        // the list again right after the add check, so no such warning remains in
                        // the match.
                        if (sim.Match.PlayerEvents.Contains(playerEvent) && playerEvent.GameTime == "0")
                        {
                            sim.Match.PlayerEvents.Remove(playerEvent);
                        }
                    }

                    //1.ZweiMin1
                    if (dr["ZweiMin1"].ToString() != "" && dr["ZweiMin1"].ToString() != "  :  ")
                    {
                        var playerEvent = new PlayerEvent();
                        playerEvent.Category = Category.TimePenalty;
                        playerEvent.GameTime = dr["ZweiMin1"].ToString();

                        var person = new Person();
                        person.FirstName = dr["Vorname"].ToString();
                        person.LastName = dr["Nachname"].ToString();

                        // Uses the same shirt-number rule as the warning block: OA to OD and
                        // values that are not numbers become 0.
                        if (dr["Trikotnummer"].ToString() == "OA" || dr["Trikotnummer"].ToString() == "OB" || dr["Trikotnummer"].ToString() == "OC" || dr["Trikotnummer"].ToString() == "OD")
                        {
                            person.ShirtNumber = 0;
                        }
                        else
                        {
                            person.ShirtNumber = int.TryParse(dr["Trikotnummer"].ToString(), out int shirtNumber) ? shirtNumber : 0;
                        }

                        var passport = new Passport();
                        passport.Active = true;
                        passport.PassNumber = dr["Passnummer"].ToString();
                        passport.Player = person;

                        playerEvent.Player = passport;
                        playerEvent.Written = true;

                        if (!sim.Match.PlayerEvents.Contains(playerEvent) && playerEvent.Player != null)
                        {
                            sim.Match.PlayerEvents.Add(playerEvent);
                        }
                        // A time of "00:00" removes the equal event from the list again, so a zero
                        // time ends with no such penalty recorded.
                        if (sim.Match.PlayerEvents.Contains(playerEvent) && playerEvent.GameTime == "00:00")
                        {
                            sim.Match.PlayerEvents.Remove(playerEvent);
                        }
                    }

                    //ZweiMin2
                    if (dr["ZweiMin2"].ToString() != "" && dr["ZweiMin2"].ToString() != "  :  ")
                    {
                        var playerEvent = new PlayerEvent();
                        // The second penalty of a row uses its own category, TimePenalty2, which
                        // differs from TimePenalty used for the first.
                        playerEvent.Category = Category.TimePenalty2;
                        playerEvent.GameTime = dr["ZweiMin2"].ToString();

                        var person = new Person();
                        person.FirstName = dr["Vorname"].ToString();
                        person.LastName = dr["Nachname"].ToString();

                        if (dr["Trikotnummer"].ToString() == "OA" || dr["Trikotnummer"].ToString() == "OB" || dr["Trikotnummer"].ToString() == "OC" || dr["Trikotnummer"].ToString() == "OD")
                        {
                            person.ShirtNumber = 0;
                        }
                        else
                        {
                            person.ShirtNumber = int.TryParse(dr["Trikotnummer"].ToString(), out int shirtNumber) ? shirtNumber : 0;
                        }

                        var passport = new Passport();
                        passport.Active = true;
                        passport.PassNumber = dr["Passnummer"].ToString();
                        passport.Player = person;

                        playerEvent.Player = passport;
                        playerEvent.Written = true;

                        if (!sim.Match.PlayerEvents.Contains(playerEvent) && playerEvent.Player != null)
                        {
                            sim.Match.PlayerEvents.Add(playerEvent);
                        }
                        if (sim.Match.PlayerEvents.Contains(playerEvent) && playerEvent.GameTime == "00:00")
                        {
                            sim.Match.PlayerEvents.Remove(playerEvent);
                        }
                    }

                    //ZweiMinDisqualifikation + Spielstand
                    if (dr["ZweiMinDisqualifikation"].ToString() != "" && dr["ZweiMinDisqualifikation"].ToString() != "  :  ")
                    {
                        var playerEvent = new PlayerEvent();
                        playerEvent.Category = Category.TimePenaltyDisqualification;
                        playerEvent.GameTime = dr["ZweiMinDisqualifikation"].ToString();
                        // Only the disqualification, penalty-with-disqualification and blue-card
                        // events carry the row's Spielstand value as Score; warnings and time
                        // penalties leave Score unset.
                        playerEvent.Score = dr["Spielstand"].ToString();

                        var person = new Person();
                        person.FirstName = dr["Vorname"].ToString();
                        person.LastName = dr["Nachname"].ToString();
                        if (dr["Trikotnummer"].ToString() == "OA" || dr["Trikotnummer"].ToString() == "OB" || dr["Trikotnummer"].ToString() == "OC" || dr["Trikotnummer"].ToString() == "OD")
                        {
                            person.ShirtNumber = 0;
                        }
                        else
                        {
                            person.ShirtNumber = int.TryParse(dr["Trikotnummer"].ToString(), out int shirtNumber) ? shirtNumber : 0;
                        }

                        var passport = new Passport();
                        passport.Active = true;
                        passport.PassNumber = dr["Passnummer"].ToString();
                        passport.Player = person;

                        playerEvent.Player = passport;
                        playerEvent.Written = true;

                        if (!sim.Match.PlayerEvents.Contains(playerEvent) && playerEvent.Player != null)
                        {
                            sim.Match.PlayerEvents.Add(playerEvent);
                        }
                        if (sim.Match.PlayerEvents.Contains(playerEvent) && playerEvent.GameTime == "00:00")
                        {
                            sim.Match.PlayerEvents.Remove(playerEvent);
                        }
                    }

                    //Disquali + Spielstand
                    if (dr["Disqualifikation"].ToString() != "" && dr["Disqualifikation"].ToString() != "  :  ")
                    { 
                        var playerEvent = new PlayerEvent();
                        playerEvent.Category = Category.Disqualification;
                        playerEvent.GameTime = dr["Disqualifikation"].ToString();
                        playerEvent.Score = dr["Spielstand"].ToString();

                        var person = new Person();
                        person.FirstName = dr["Vorname"].ToString();
                        person.LastName = dr["Nachname"].ToString();
                        if (dr["Trikotnummer"].ToString() == "OA" || dr["Trikotnummer"].ToString() == "OB" || dr["Trikotnummer"].ToString() == "OC" || dr["Trikotnummer"].ToString() == "OD")
                        {
                            person.ShirtNumber = 0;
                        }
                        else
                        {
                            person.ShirtNumber = int.TryParse(dr["Trikotnummer"].ToString(), out int shirtNumber) ? shirtNumber : 0;
                        }

                        var passport = new Passport();
                        passport.Active = true;
                        passport.PassNumber = dr["Passnummer"].ToString();
                        passport.Player = person;

                        playerEvent.Player = passport;
                        playerEvent.Written = true;

                        if (!sim.Match.PlayerEvents.Contains(playerEvent) && playerEvent.Player != null)
                        {
                            sim.Match.PlayerEvents.Add(playerEvent);
                        }
                        if (sim.Match.PlayerEvents.Contains(playerEvent) && playerEvent.GameTime == "00:00")
                        {
                            sim.Match.PlayerEvents.Remove(playerEvent);
                        }
                    }

                    //BlaueKarte + Spielstand
                    if (dr["BlaueKarte"].ToString() != "" && dr["BlaueKarte"].ToString() != "  :  ")
                    {
                        var playerEvent = new PlayerEvent();
                        playerEvent.Category = Category.BlueCard;
                        playerEvent.GameTime = dr["BlaueKarte"].ToString();
                        playerEvent.Score = dr["Spielstand"].ToString();

                        var person = new Person();
                        person.FirstName = dr["Vorname"].ToString();
                        person.LastName = dr["Nachname"].ToString();
                        if (dr["Trikotnummer"].ToString() == "OA" || dr["Trikotnummer"].ToString() == "OB" || dr["Trikotnummer"].ToString() == "OC" || dr["Trikotnummer"].ToString() == "OD")
                        {
                            person.ShirtNumber = 0;
                        }
                        else
                        {
                            person.ShirtNumber = int.TryParse(dr["Trikotnummer"].ToString(), out int shirtNumber) ? shirtNumber : 0;
                        }

                        var passport = new Passport();
                        passport.Active = true;
                        passport.PassNumber = dr["Passnummer"].ToString();
                        passport.Player = person;

                        playerEvent.Player = passport;
                        playerEvent.Written = true;

                        if (!sim.Match.PlayerEvents.Contains(playerEvent) && playerEvent.Player != null)
                        {
                            sim.Match.PlayerEvents.Add(playerEvent);
                        }
                        if (sim.Match.PlayerEvents.Contains(playerEvent) && playerEvent.GameTime == "00:00")
                        {
                            sim.Match.PlayerEvents.Remove(playerEvent);
                        }
                    }
                }
            }

            //neue Daten sichern als Sim
            SessionController.Instance.CurrentSim = sim;
            // The sim, with its events added or removed above, is passed to
            // SimCreator.createSimFile.
            simCreator.createSimFile(sim);

            // The result window is created before this window closes and is shown modally only
            // afterwards. ShowDialog blocks, so this handler returns only once the result window
            // is closed.
            Result result = new Result();
            this.Close();
            result.ShowDialog();
        }
    }
}
