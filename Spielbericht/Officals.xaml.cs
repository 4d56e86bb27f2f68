/*
 * Window code that shows and edits the officials of the current match: two referees with travel
 * costs and allowance, two replacement referees when both referees are marked absent, a timekeeper
 * and a secretary. Grid_Loaded copies values from the shared SessionController.Instance objects
 * CurrentMatch and CurrentSim into the controls. The KeyUp handlers recompute the cost totals. The
 * activate buttons and SetVisibility switch referees between competed and absent, and they use the
 * button captions and the visibility of the replacement name box as their state. Each navigation
 * button first calls SaveToSIM, which writes the controls back into the match and sim and has the
 * static SimCreator write the sim file, and then opens the next window.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Syncfusion.Windows.Shared;
using System.Xml.Serialization;
using System.IO.Packaging;
using Spielbericht.Core;
using EvraFen.ESB;
using EvraFen;

namespace Spielbericht
{
    /// <summary>
    /// Interaction logic for Officals.xaml
    /// </summary>
    public partial class Officals : Window
    {
        /// <summary>
        /// Shared by every instance of this window; it is used only at the end of SaveToSIM to
        /// write the current sim.
        /// </summary>
        static SimCreator simCreator = new SimCreator();

        public Officals()
        {
            InitializeComponent();
        }

        //Lade alle Daten in die internen Strukturen
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // All reads and writes here go to the session's match object, which SaveToSIM later
            // reads back and replaces parts of.
            var match = SessionController.Instance.CurrentMatch;
            // A loaded referee keeps the stored name: the name boxes are locked and only the cost
            // boxes stay editable. CalcRef runs after the costs are copied so the totals match
            // them at once.
            if (match.Referee1.Loaded)
            {
                txtReferee1Name.IsEnabled = false;
                txtReferee1FirstName.IsEnabled = false;
                txtReferee1Name.Text = match.Referee1.LastName;
                txtReferee1FirstName.Text = match.Referee1.FirstName;
                if (match.Referee1.Cost != null)
                {
                    txtReferee1km.Value = match.Referee1.Cost.TravelCosts;
                    txtReferee1Expenses.Value = match.Referee1.Cost.Allowance;
                    CalcRef();
                }
            }
            else
            {
                // A referee who was not loaded gets its name copied only when both parts are
                // non-empty, so a half-filled name leaves the boxes with the text they already
                // have.
                if ((match.Referee1.FirstName != string.Empty) && (match.Referee1.LastName != string.Empty))
                {
                    txtReferee1Name.Text = match.Referee1.LastName;
                    txtReferee1FirstName.Text = match.Referee1.FirstName;
                }
                // Costs are copied whether or not a name is present; a referee saved as absent has
                // a null Cost, so its boxes are not filled here.
                if (match.Referee1.Cost != null)
                {
                    txtReferee1km.Value = match.Referee1.Cost.TravelCosts;
                    txtReferee1Expenses.Value = match.Referee1.Cost.Allowance;
                    CalcRef();
                }
            }

            // Same handling as for SR-1, applied to the second referee's boxes.
            if (match.Referee2.Loaded)
            {
                txtReferee2Name.IsEnabled = false;
                txtReferee2FirstName.IsEnabled = false;
                txtReferee2Name.Text = match.Referee2.LastName;
                txtReferee2FirstName.Text = match.Referee2.FirstName;
                if (match.Referee2.Cost != null)
                {
                    txtReferee2km.Value = match.Referee2.Cost.TravelCosts;
                    txtReferee2Expenses.Value = match.Referee2.Cost.Allowance;
                    CalcRef();
                }
            }
            else
            {
                if ((match.Referee2.FirstName != string.Empty) && (match.Referee2.LastName != string.Empty))
                {
                    txtReferee2Name.Text = match.Referee2.LastName;
                    txtReferee2FirstName.Text = match.Referee2.FirstName;
                }
                if (match.Referee2.Cost != null)
                {
                    txtReferee2km.Value = match.Referee2.Cost.TravelCosts;
                    txtReferee2Expenses.Value = match.Referee2.Cost.Allowance;
                    CalcRef();
                }
            }

            // Name boxes of referees that were not loaded are enabled here, so the branches below
            // can still disable them again for an absent referee.
            if (!match.Referee1.Loaded)
            {
                txtReferee1Name.IsEnabled = true;
                txtReferee1FirstName.IsEnabled = true;
            }
            if (!match.Referee2.Loaded)
            {
                txtReferee2Name.IsEnabled = true;
                txtReferee2FirstName.IsEnabled = true;
            }

            // Both referees absent: SetVisibility switches on the current visibility of the
            // replacement name box. When that box is hidden, SetVisibility shows the replacement
            // rows, locks both referee rows and zeroes their costs. The replacement referees and
            // their Cost objects are then read without null checks, so the sim must hold both
            // whenever both referees are stored as absent.
            if (!match.Referee1.Competed && !match.Referee2.Competed)
            {
                SetVisibility();
                if (!match.Referee1.Competed)
                {
                    txtreplaceref1Name.Text = SessionController.Instance.CurrentSim.ReplacementReferee1.LastName;
                    txtreplaceref1FirstName.Text = SessionController.Instance.CurrentSim.ReplacementReferee1.FirstName;
                    txtReplaceRef1Ridecost.Value = SessionController.Instance.CurrentSim.ReplacementReferee1.Cost.TravelCosts;
                    txtReplaceRef1Expenses.Value = SessionController.Instance.CurrentSim.ReplacementReferee1.Cost.Allowance;
                }
                if (!match.Referee2.Competed)
                {
                    txtreplaceref2Name.Text = SessionController.Instance.CurrentSim.ReplacementReferee2.LastName;
                    txtreplaceref2FirstName.Text = SessionController.Instance.CurrentSim.ReplacementReferee2.FirstName;
                    txtReplaceRef2Ridecost.Value = SessionController.Instance.CurrentSim.ReplacementReferee2.Cost.TravelCosts;
                    txtReplaceRef2Expenses.Value = SessionController.Instance.CurrentSim.ReplacementReferee2.Cost.Allowance;
                }
                // Recomputes the replacement totals from the values just copied in.
                CalcRepRef();
            }
            else if (!match.Referee1.Competed)
            {
                // Only SR-1 absent: its row is locked and the button offers reactivation. The
                // caption is the state that btnReferee1Activ_Click tests, so it must match that
                // string exactly.
                txtReferee1Name.IsEnabled = false;
                txtReferee1FirstName.IsEnabled = false;
                txtReferee1km.IsEnabled = false;
                txtReferee1Expenses.IsEnabled = false;
                btnReferee1Activ.Content = "SR-1 aktivieren";
            }
            else if (!match.Referee2.Competed)
            {
                // Only SR-2 absent; this branch is reached only when SR-1 competed.
                txtReferee2Name.IsEnabled = false;
                txtReferee2FirstName.IsEnabled = false;
                txtReferee2km.IsEnabled = false;
                txtReferee2Expenses.IsEnabled = false;
                btnReferee2Activ.Content = "SR-2 aktivieren";
            }
            // The timekeeper is shown when at least one name part is non-empty; otherwise the
            // boxes keep their default text.
            if ((match.Timekeeper.FirstName != string.Empty) || (match.Timekeeper.LastName != string.Empty))
            {
                txtTimekeeperFirstName.Text = match.Timekeeper.FirstName.ToString() != "" ? match.Timekeeper.FirstName : "";
                txtTimekeeperName.Text = match.Timekeeper.LastName.ToString() != "" ? match.Timekeeper.LastName : "";
                txtTimekeeperID.Text = match.Timekeeper.IdNumber.ToString() != "" ? match.Timekeeper.IdNumber.ToString() : "";
            }
            // Same rule for the secretary as for the timekeeper.
            if ((match.Secretary.FirstName != string.Empty) || (match.Secretary.LastName != string.Empty))
            {
                txtSecretaryFirstName.Text = match.Secretary.FirstName.ToString() != "" ? match.Secretary.FirstName : "";
                txtSecretaryName.Text = match.Secretary.LastName.ToString() != "" ? match.Secretary.LastName : "";
                txtSecretaryID.Text = match.Secretary.IdNumber.ToString() != "" ? match.Secretary.IdNumber.ToString() : "";
            }
        }

        //Setzte die Grundeinstellungen des Textboxs zurück
        private void ClearText(System.Windows.Controls.TextBox txt)
        {
            // Only the exact default texts are removed, so anything the user typed survives a
            // later focus. These are the same three strings that SaveToSIM treats as empty.
            if (txt.Text == "Name")
            {
                txt.Text = "";
                return;
            }
            if (txt.Text == "Vorname")
            {
                txt.Text = "";
                return;
            }
            if (txt.Text == "Ausweisnr.")
            {
                txt.Text = "";
                return;
            }
        }

        // Berechnung für die Schiedsrichterabrechnung / Gesamt
        private void CalcRef()
        {
            // An empty box counts as 0. Example: 12.50 travel plus 20.00 allowance gives 32.50; with
            // the second referee at 0 the overall total is 32.50.
            txtReferee1Total.Value = txtReferee1km.Value + txtReferee1Expenses.Value;
            txtReferee2Total.Value = txtReferee2km.Value + txtReferee2Expenses.Value;
            // The overall total adds both referees whatever their Competed flag is. An absent
            // referee adds 0 only because the handlers that deactivate it set its boxes to 0
            // first.
            txtRefereeTotal.Value = txtReferee1Total.Value + txtReferee2Total.Value;
        }

        // Berechnung für die Schiedsrichterabrechnung / Gesamt
        private void CalcRepRef()
        {
            // Example: 8.00 ride cost plus 15.00 expenses gives 23.00 for replacement 1; with
            // 10.00 plus 15.00 (25.00) for replacement 2, the overall replacement total is 48.00.
            txtReplaceRef1Total.Value = txtReplaceRef1Ridecost.Value + txtReplaceRef1Expenses.Value;
            txtReplaceRef2Total.Value = txtReplaceRef2Ridecost.Value + txtReplaceRef2Expenses.Value;
            txtReplaceRefsTotal.Value = txtReplaceRef1Total.Value + txtReplaceRef2Total.Value;
        }

        /* Setze bei Focus den Text im Textbox zurück, so wird der Inhalt gelöscht */
        private void txtReferee1Name_GotFocus(object sender, RoutedEventArgs e)
        {
            // Each focus handler passes its own box to ClearText, so only the focused box loses
            // its default text.
            ClearText(txtReferee1Name);
        }
        private void txtReferee1FirstName_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearText(txtReferee1FirstName);
        }
        private void txtReferee2Name_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearText(txtReferee2Name);
        }


        private void txtReferee2FirstName_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearText(txtReferee2FirstName);
        }

        private void txtTimekeeperName_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearText(txtTimekeeperName);
        }
        private void txtTimekeeperFirstName_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearText(txtTimekeeperFirstName);
        }
        private void txtTimekeeperID_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearText(txtTimekeeperID);
        }
        private void txtSecretaryName_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearText(txtSecretaryName);
        }
        private void txtSecretaryFirstName_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearText(txtSecretaryFirstName);
        }
        private void txtSecretaryID_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearText(txtSecretaryID);
        }
        
        private void txtreplaceref1Name_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearText(txtreplaceref1Name);
        }
        private void txtreplaceref1FirstName_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearText(txtreplaceref1FirstName);
        }
        private void txtreplaceref2Name_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearText(txtreplaceref2Name);
        }
        private void txtreplaceref2FirstName_GotFocus(object sender, RoutedEventArgs e)
        {
            ClearText(txtreplaceref2FirstName);
        }

        /*Änderungen im Textfeld werden berücksichtig, also bei der manuellen eingabe der Kilometeranzahl o.ä.*/
        private void txtReferee1km_KeyUp(object sender, KeyEventArgs e)
        {
            // Totals are recomputed on every key release, so they follow the typing without
            // waiting for the box to lose focus.
            CalcRef();
        }

        private void txtReferee1Expenses_KeyUp(object sender, KeyEventArgs e)
        {
            CalcRef();
        }

        private void txtReferee2km_KeyUp(object sender, KeyEventArgs e)
        {
            CalcRef();
        }

        private void txtReferee2Expenses_KeyUp(object sender, KeyEventArgs e)
        {
            CalcRef();
        }

        /// <summary>
        /// Replacement cost boxes feed CalcRepRef instead of CalcRef, so the referee totals and the
        /// replacement totals never mix.
        /// </summary>
        private void txtReplaceRef1Ridecost_KeyUp(object sender, KeyEventArgs e)
        {
            CalcRepRef();
        }

        private void txtReplaceRef1Expenses_KeyUp(object sender, KeyEventArgs e)
        {
            CalcRepRef();
        }

        private void txtReplaceRef2Ridecost_KeyUp(object sender, KeyEventArgs e)
        {
            CalcRepRef();
        }

        private void txtReplaceRef2Expenses_KeyUp(object sender, KeyEventArgs e)
        {
            CalcRepRef();
        }

        //Setzt die Ansicht auf nicht angetreten
        private void SetVisibility()
        {
            // Toggles between two modes, keyed only by whether txtreplaceref1Name is hidden.
            // Hidden means switching to "both absent". Anything else means switching back to "both
            // competed".
            var match = SessionController.Instance.CurrentMatch;
            if (txtreplaceref1Name.Visibility == Visibility.Hidden)
            {
                txtreplaceref1Name.Visibility = Visibility.Visible;
                txtreplaceref1FirstName.Visibility = Visibility.Visible;
                txtReplaceRef1Expenses.Visibility = Visibility.Visible;
                lblreplaceref1ridecost.Visibility = Visibility.Visible;
                txtReplaceRef1Total.Visibility = Visibility.Visible;
                txtreplaceref2Name.Visibility = Visibility.Visible;
                txtreplaceref2FirstName.Visibility = Visibility.Visible;
                txtReplaceRef2Expenses.Visibility = Visibility.Visible;
                txtReplaceRef2Ridecost.Visibility = Visibility.Visible;
                txtReplaceRef2Total.Visibility = Visibility.Visible;
                txtReplaceRefsTotal.Visibility = Visibility.Visible;
                lblreplaceref1ridecost.Visibility = Visibility.Visible;
                lblreplaceref2.Visibility = Visibility.Visible;
                lblreplaceref1.Visibility = Visibility.Visible;
                lblreplaceref1expenses.Visibility = Visibility.Visible;
                lblreplaceref2ridecost.Visibility = Visibility.Visible;
                lblRefereeTotal_Copy.Visibility = Visibility.Visible;
                txtReplaceRef1Ridecost.Visibility = Visibility.Visible;
                lblreplaceref2expenses.Visibility = Visibility.Visible;
                lblReferee1_RideCost_Copy5.Visibility = Visibility.Visible;
                lblReferee1_RideCost_Copy3.Visibility = Visibility.Visible;
                lblReferee1_RideCost_Copy1.Visibility = Visibility.Visible;

                // The captions set here are the state that the activate-button handlers read.
                txtReferee1Name.IsEnabled = false;
                txtReferee1FirstName.IsEnabled = false;
                txtReferee1km.IsEnabled = false;
                txtReferee1Expenses.IsEnabled = false;
                btnReferee1Activ.Content = "SR-1 aktivieren";

                txtReferee2Name.IsEnabled = false;
                txtReferee2FirstName.IsEnabled = false;
                txtReferee2km.IsEnabled = false;
                txtReferee2Expenses.IsEnabled = false;
                btnReferee2Activ.Content = "SR-2 aktivieren";

                // Both activate buttons are locked while the replacement rows are shown, so a
                // single referee cannot be reactivated while the page is in the both-absent mode.
                btnReferee1Activ.IsEnabled = false;
                btnReferee2Activ.IsEnabled = false;

                txtReplaceRefsTotal.IsEnabled = false;
                txtReplaceRef1Total.IsEnabled = false;
                txtReplaceRef2Total.IsEnabled = false;

                // SaveToSIM reads these flags to decide whether to save the referee rows or the
                // replacement rows.
                SessionController.Instance.CurrentMatch.Referee1.Competed = false;
                SessionController.Instance.CurrentMatch.Referee2.Competed = false;

                // Costs of absent referees are zeroed and the totals recomputed, so the referee
                // totals show 0.00.
                txtReferee1km.Value = 0.00M;
                txtReferee2km.Value = 0.00M;
                txtReferee1Expenses.Value = 0.00M;
                txtReferee2Expenses.Value = 0.00M;
                CalcRef();
            }
            else
            {
                // Hiding the rows does not clear their values; because both referees are then
                // marked competed, SaveToSIM saves the referee rows, and it replaces a stored
                // replacement only when none exists yet.
                txtreplaceref1Name.Visibility = Visibility.Hidden;
                txtreplaceref1FirstName.Visibility = Visibility.Hidden;
                txtReplaceRef1Expenses.Visibility = Visibility.Hidden;
                lblreplaceref1ridecost.Visibility = Visibility.Hidden;
                txtReplaceRef1Total.Visibility = Visibility.Hidden;
                txtreplaceref2Name.Visibility = Visibility.Hidden;
                txtreplaceref2FirstName.Visibility = Visibility.Hidden;
                txtReplaceRef2Expenses.Visibility = Visibility.Hidden;
                txtReplaceRef2Ridecost.Visibility = Visibility.Hidden;
                txtReplaceRef2Total.Visibility = Visibility.Hidden;
                txtReplaceRefsTotal.Visibility = Visibility.Hidden;
                lblreplaceref1ridecost.Visibility = Visibility.Hidden;
                lblreplaceref2.Visibility = Visibility.Hidden;
                lblreplaceref1.Visibility = Visibility.Hidden;
                lblreplaceref1expenses.Visibility = Visibility.Hidden;
                lblreplaceref2ridecost.Visibility = Visibility.Hidden;
                lblRefereeTotal_Copy.Visibility = Visibility.Hidden;
                txtReplaceRef1Ridecost.Visibility = Visibility.Hidden;
                lblreplaceref2expenses.Visibility = Visibility.Hidden;
                lblReferee1_RideCost_Copy5.Visibility = Visibility.Hidden;
                lblReferee1_RideCost_Copy3.Visibility = Visibility.Hidden;
                lblReferee1_RideCost_Copy1.Visibility = Visibility.Hidden;

                // As in Grid_Loaded, the names of loaded referees stay locked, while the cost
                // boxes are always enabled again.
                if (match.Referee1.Loaded) { txtReferee1Name.IsEnabled = false; txtReferee1FirstName.IsEnabled = false; }
                else if (!match.Referee1.Loaded) { txtReferee1Name.IsEnabled = true; txtReferee1FirstName.IsEnabled = true; }
                txtReferee1km.IsEnabled = true;
                txtReferee1Expenses.IsEnabled = true;
                btnReferee1Activ.Content = "SR-1 deaktivieren";

                if (match.Referee2.Loaded) { txtReferee2Name.IsEnabled = false; txtReferee2FirstName.IsEnabled = false; }
                else if (!match.Referee2.Loaded) { txtReferee2Name.IsEnabled = true; txtReferee2FirstName.IsEnabled = true; }
                // The sim's referee report text is cleared when the referees are switched back to
                // competed.
                SessionController.Instance.CurrentSim.RefereeReport = "";
                txtReferee2km.IsEnabled = true;
                txtReferee2Expenses.IsEnabled = true;
                btnReferee2Activ.Content = "SR-2 deaktivieren";
                
                btnReferee1Activ.IsEnabled = true;
                btnReferee2Activ.IsEnabled = true;
                // Both flags are set back to true here, so the next save takes the referee rows
                // again.
                SessionController.Instance.CurrentMatch.Referee1.Competed = true;
                SessionController.Instance.CurrentMatch.Referee2.Competed = true;
            }
        }

        //Schreibe die Daten in die Match Datei
        private void SaveToSIM(EvraFen.ESB.Match match, EvraFen.SIM sim)
        {
            // The flags are copied before any Person is replaced, because the code below swaps
            // match.Referee1 and match.Referee2 for new objects. Those new objects carry over only
            // Loaded, the names, the costs and the password.
            bool Referee1Loaded = false;
            bool Referee2Loaded = false;
            bool Referee1Competed = true;
            bool Referee2Competed = true;

            // New Person and Cost objects are built for each save instead of changing the existing
            // ones.
            EvraFen.Person referee = new EvraFen.Person();
            EvraFen.Cost cost = new EvraFen.Cost();
            EvraFen.Person referee2 = new EvraFen.Person();
            EvraFen.Cost cost2 = new EvraFen.Cost();
            EvraFen.Person timekeeper = new EvraFen.Person();
            EvraFen.Person secretary = new EvraFen.Person();

            if (match.Referee1.Loaded)
            {
                Referee1Loaded = true;
            }
            if (match.Referee2.Loaded)
            {
                Referee2Loaded = true;
            }
            if (!match.Referee1.Competed)
            {
                Referee1Competed = false;
            }
            if (!match.Referee2.Competed)
            {
                Referee2Competed = false;
            }
                if (Referee1Competed)
                {
                    // Referees
                    if (Referee1Loaded)
                    {
                        referee.Loaded = true;
                    }
                    // Empty boxes and boxes still showing the default text are both saved as an
                    // empty name.
                    referee.LastName = ((txtReferee1Name.Text != "") && (txtReferee1Name.Text != "Name")) ? txtReferee1Name.Text.ToString() : "";
                    referee.FirstName = ((txtReferee1FirstName.Text != "") && (txtReferee1FirstName.Text != "Vorname")) ? txtReferee1FirstName.Text.ToString() : "";
                    // An empty cost box has the Value 0, so it is saved as 0.
                    cost.TravelCosts = txtReferee1km.Value.Value;
                    cost.Allowance = txtReferee1Expenses.Value.Value;
                    referee.Cost = cost;
                    // The password is taken from the previous Referee1 object, so it survives the
                    // replacement.
                    referee.Password = match.Referee1.Password;
                    match.Referee1 = referee;
                    // When called from the buttons, match and CurrentMatch are the same object, so
                    // this keeps the session pointing at the new referee.
                    SessionController.Instance.CurrentMatch.Referee1 = match.Referee1;
                }
                else
                {
                    // Absent SR-1: the replacement row is turned into a Person with costs; the
                    // Referee1 object itself is kept, with its flags and name unchanged.
                    referee.LastName = ((txtreplaceref1Name.Text != "") && (txtreplaceref1Name.Text != "Name")) ? txtreplaceref1Name.Text.ToString() : "";
                    referee.FirstName = ((txtreplaceref1FirstName.Text != "") && (txtreplaceref1FirstName.Text != "Vorname")) ? txtreplaceref1FirstName.Text.ToString() : "";
                    cost.TravelCosts = txtReplaceRef1Ridecost.Value.Value;
                    cost.Allowance = txtReplaceRef1Expenses.Value.Value;
                    referee.Cost = cost;

                    // Grid_Loaded fills and shows the replacement rows only when both referees
                    // are absent. Hidden rows hold nothing loaded, so they replace the stored
                    // replacement referee only when there is none yet, as Grid_Loaded needs one.
                    if (txtreplaceref1Name.Visibility == Visibility.Visible || sim.ReplacementReferee1 == null)
                    {
                        sim.ReplacementReferee1 = referee;
                        SessionController.Instance.CurrentSim.ReplacementReferee1 = sim.ReplacementReferee1;
                    }
                    // The absent referee loses its Cost, so Grid_Loaded shows no costs for it when
                    // the window is opened again.
                    SessionController.Instance.CurrentMatch.Referee1.Cost = null;
                }

                // SR-2 follows the same two paths as SR-1, using its own boxes and
                // ReplacementReferee2.
                if (Referee2Competed)
                {
                    // Referees
                    if (Referee2Loaded)
                    {
                        referee2.Loaded = true;
                    }
                    referee2.LastName = (txtReferee2Name.Text != "" && txtReferee2Name.Text != "Name") ? txtReferee2Name.Text.ToString() : "";
                    referee2.FirstName = (txtReferee2FirstName.Text != "" && txtReferee2FirstName.Text != "Vorname") ? txtReferee2FirstName.Text.ToString() : "";
                    cost2.TravelCosts = txtReferee2km.Value.Value;
                    cost2.Allowance = txtReferee2Expenses.Value.Value;
                    referee2.Cost = cost2;
                    referee2.Password = match.Referee2.Password;
                    match.Referee2 = referee2;
                    SessionController.Instance.CurrentMatch.Referee2 = match.Referee2;
                }
                else
                {
                    referee2.LastName = ((txtreplaceref2Name.Text != "") && (txtreplaceref2Name.Text != "Name")) ? txtreplaceref2Name.Text.ToString() : "";
                    referee2.FirstName = ((txtreplaceref2FirstName.Text != "") && (txtreplaceref2FirstName.Text != "Vorname")) ? txtreplaceref2FirstName.Text.ToString() : "";
                    cost2.TravelCosts = txtReplaceRef2Ridecost.Value.Value;
                    cost2.Allowance = txtReplaceRef2Expenses.Value.Value;
                    referee2.Cost = cost2;

                    // As for SR-1, hidden rows only stand in when no replacement referee is stored.
                    if (txtreplaceref2Name.Visibility == Visibility.Visible || sim.ReplacementReferee2 == null)
                    {
                        sim.ReplacementReferee2 = referee2;
                        SessionController.Instance.CurrentSim.ReplacementReferee2 = sim.ReplacementReferee2;
                    }
                    // As for SR-1, the absent second referee keeps its identity but loses its
                    // costs.
                    SessionController.Instance.CurrentMatch.Referee2.Cost = null;
                }

            // Timekeeper
            if (txtTimekeeperName.Text.ToString() != "Name" || txtTimekeeperFirstName.Text.ToString() != "Vorname")
            {
                timekeeper.LastName = txtTimekeeperName.Text.ToString() != "Name" ? txtTimekeeperName.Text.ToString() : "";
                timekeeper.FirstName = txtTimekeeperFirstName.Text.ToString() != "Vorname" ? txtTimekeeperFirstName.Text.ToString() : "";
                timekeeper.IdNumber = ((txtTimekeeperID.Text.ToString() != "") && (txtTimekeeperID.Text.ToString() != "Ausweisnr.")) ? txtTimekeeperID.Text.ToString() : "";
                match.Timekeeper = timekeeper;
                SessionController.Instance.CurrentMatch.Timekeeper = match.Timekeeper;
            }

            // Secretary
            if (txtSecretaryName.Text.ToString() != "Name" || txtSecretaryFirstName.Text.ToString() != "Vorname")
            {
                secretary.LastName = txtSecretaryName.Text.ToString() != "Name" ? txtSecretaryName.Text.ToString() : "";
                secretary.FirstName = txtSecretaryFirstName.Text.ToString() != "Vorname" ? txtSecretaryFirstName.Text.ToString() : "";
                secretary.IdNumber = ((txtSecretaryID.Text.ToString() != "") && (txtSecretaryID.Text.ToString() != "Ausweisnr.")) ? txtSecretaryID.Text.ToString() : "";
                match.Secretary = secretary;
                SessionController.Instance.CurrentMatch.Secretary = match.Secretary;

            }
            // The sim is given the updated session match before the whole sim is written to its
            // file.
            SessionController.Instance.CurrentSim.Match = SessionController.Instance.CurrentMatch;
            simCreator.createSimFile(SessionController.Instance.CurrentSim);
            return;
        }

        /// <summary>
        /// Saves before leaving, then opens the menu window and closes this one.
        /// </summary>
        private void btnMenue_Click(object sender, RoutedEventArgs e)
        {
            SaveToSIM(SessionController.Instance.CurrentMatch, SessionController.Instance.CurrentSim);
            Menue winMenue = new Menue();
            winMenue.Show();
            this.Close();
        }

        /// <summary>
        /// The caption is the toggle state. "SR-1 deaktivieren" means the referee is active and is
        /// now being marked absent; any other caption reactivates it. Both paths zero the cost
        /// boxes, so 12.50 entered before a click shows 0.00 afterwards. Reactivating unlocks the
        /// names only for a referee who was not loaded.
        /// </summary>
        private void btnReferee1Activ_Click(object sender, RoutedEventArgs e)
        {
            if (btnReferee1Activ.Content.ToString() == "SR-1 deaktivieren")
            {
                txtReferee1Name.IsEnabled = false;
                txtReferee1FirstName.IsEnabled = false;
                txtReferee1km.IsEnabled = false;
                txtReferee1Expenses.IsEnabled = false;
                btnReferee1Activ.Content = "SR-1 aktivieren";
                SessionController.Instance.CurrentMatch.Referee1.Competed = false;

                txtReferee1km.Value = 0.00M;
                txtReferee1Expenses.Value = 0.00M;
                txtReferee1Total.Value = 0.00M;
                CalcRef();
            }
            else
            {
                if (SessionController.Instance.CurrentMatch.Referee1.Loaded)
                {
                    txtReferee1Name.IsEnabled = false;
                    txtReferee1FirstName.IsEnabled = false;
                }
                else
                {
                    txtReferee1Name.IsEnabled = true;
                    txtReferee1FirstName.IsEnabled = true;
                }
                txtReferee1km.IsEnabled = true;
                txtReferee1Expenses.IsEnabled = true;
                btnReferee1Activ.Content = "SR-1 deaktivieren";
                SessionController.Instance.CurrentMatch.Referee1.Competed = true;

                txtReferee1km.Value = 0.00M;
                txtReferee1Expenses.Value = 0.00M;
                txtReferee1Total.Value = 0.00M;
                CalcRef();
            }
        }

        /// <summary>
        /// Same toggle as for SR-1; the different order of the steps does not change the result,
        /// since CalcRef runs last on both paths.
        /// </summary>
        private void btnReferee2Activ_Click(object sender, RoutedEventArgs e)
        {
            if (btnReferee2Activ.Content.ToString() == "SR-2 deaktivieren")
            {
                txtReferee2Name.IsEnabled = false;
                txtReferee2FirstName.IsEnabled = false;
                txtReferee2km.IsEnabled = false;
                txtReferee2km.Value = 0.00M;
                txtReferee2Expenses.Value = 0.00M;
                txtReferee2Total.Value = 0.00M;
                txtReferee2Expenses.IsEnabled = false;
                btnReferee2Activ.Content = "SR-2 aktivieren";
                SessionController.Instance.CurrentMatch.Referee2.Competed = false;
                CalcRef();
            }
            else
            {
                if (SessionController.Instance.CurrentMatch.Referee2.Loaded)
                {
                    txtReferee2Name.IsEnabled = false;
                    txtReferee2FirstName.IsEnabled = false;
                }
                else
                {
                    txtReferee2Name.IsEnabled = true;
                    txtReferee2FirstName.IsEnabled = true;
                }
                txtReferee2km.IsEnabled = true;
                txtReferee2Expenses.IsEnabled = true;
                txtReferee2km.Value = 0.00M;
                txtReferee2Expenses.Value = 0.00M;
                txtReferee2Total.Value = 0.00M;
                btnReferee2Activ.Content = "SR-2 deaktivieren";
                SessionController.Instance.CurrentMatch.Referee2.Competed = true;
                CalcRef();
            }
        }

        /// <summary>
        /// Switches between the both-absent mode and the both-competed mode; each click reverses
        /// the previous one.
        /// </summary>
        private void btnRefNotCompeted_Click(object sender, RoutedEventArgs e)
        {

            SetVisibility();
        }

        /// <summary>
        /// Saves, then continues to the result window.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            SaveToSIM(SessionController.Instance.CurrentMatch, SessionController.Instance.CurrentSim);
            Result winResult = new Result();
            winResult.Show();
            this.Close();
        }

        /// <summary>
        /// Saves, then returns to the guest squad window.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            SaveToSIM(SessionController.Instance.CurrentMatch, SessionController.Instance.CurrentSim);
            SquadGuest winSquadGuest = new SquadGuest();
            winSquadGuest.Show();
            this.Close();
        }
    }
}
