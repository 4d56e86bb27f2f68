/*
 * This code backs the result page of a match report window and works on the shared CurrentMatch
 * and CurrentSim held by the SessionController singleton. When the grid loads, it copies their
 * values into the controls and recomputes the winner, and it disables every input when the SIM is
 * sealed or emergency-sealed. Each navigation button first copies the controls back through
 * SaveEntries, then writes the SIM with the shared SimCreator, and then opens the next window.
 * Focus handlers clear a lone "0" so that typing replaces it. Leaving a final-score field checks
 * it against the half-time score and then sets the winner and the match points.
 */
using Spielbericht.Core;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using EvraFen;

namespace Spielbericht
{
    /// <summary>
    /// Interaction logic for Result.xaml
    /// </summary>
    public partial class Result : Window
    {
        /// <summary>
        /// A single static instance is shared by every Result window. Each button calls it only
        /// after SaveEntries, so the written SIM reflects what the controls hold at that moment.
        /// </summary>
        private static SimCreator simCreator = new SimCreator();
        public Result()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting Handled to true discards the typed characters. Only digits get through, as the
        /// fields hold whole numbers, and only typed text passes through this handler.
        /// </summary>
        public void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Any run of non-digit characters matches. For example, "7" passes, while "-" or "7a"
            // is discarded, so a minus sign cannot be typed.
            Regex regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// ShowDialog blocks, so this window closes only after the Officals dialog has been closed.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            EvraFen.ESB.Match match = SessionController.Instance.CurrentMatch;
            SIM sim = SessionController.Instance.CurrentSim;
            SaveEntries(match, sim);
            simCreator.createSimFile(sim);
            Officals officals = new Officals();
            officals.ShowDialog();
            this.Close();
        }

        /// <summary>
        /// Saves and writes the SIM like the other buttons, then opens GameRunning non-modally and
        /// closes this window.
        /// </summary>
        private void btnEvents_Click(object sender, RoutedEventArgs e)
        {
            EvraFen.ESB.Match match = SessionController.Instance.CurrentMatch;
            SIM sim = SessionController.Instance.CurrentSim;
            SaveEntries(match, sim);
            simCreator.createSimFile(sim);
            GameRunning gf = new GameRunning();
            gf.Show();
            this.Close();
        }

        /// <summary>
        /// Unlike the other buttons, this leaves the Result window open beside the Print window.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            EvraFen.ESB.Match match = SessionController.Instance.CurrentMatch;
            SIM sim = SessionController.Instance.CurrentSim;
            SaveEntries(match, sim);
            simCreator.createSimFile(sim);
            Print print = new Print();
            print.Show();
        }

        /// <summary>
        /// Saves and writes the SIM before the Sealing window opens, so sealing works on the
        /// current entries.
        /// </summary>
        private void btnSeal_Click(object sender, RoutedEventArgs e)
        {
            EvraFen.ESB.Match match = SessionController.Instance.CurrentMatch;
            SIM sim = SessionController.Instance.CurrentSim;
            SaveEntries(match, sim);
            simCreator.createSimFile(sim);
            Sealing seal = new Sealing();
            seal.Show();
            this.Close();
        }

        /// <summary>
        /// SetProtest rebuilds the protest text from both check boxes, which replaces anything
        /// already typed in txtProtest.
        /// </summary>
        private void cbProtest_Click(object sender, RoutedEventArgs e)
        {
            SetProtest();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            EvraFen.ESB.Match match = SessionController.Instance.CurrentMatch;
            SIM sim = SessionController.Instance.CurrentSim;
            // The combo index is the enum's numeric value. SaveEntries maps index 0, index 1 and
            // any other index back to NothingSelected, OK and NOK, so the round trip holds only
            // while those members have the values 0, 1 and 2.
            cbPass.SelectedIndex = Convert.ToInt32(sim.PassportCheck);
            cbField.SelectedIndex = Convert.ToInt32(sim.Field);
            txtStaff.Text = sim.Staff.ToString();
            cbDress.SelectedIndex = Convert.ToInt32(sim.Clothing);
            cbBall.SelectedIndex = Convert.ToInt32(sim.Balls);

            txtSpectator.Text = match.Spectator.ToString();
            txtHtResultHome.Text = match.GoalsHT1.ToString();
            txtHtResultGuest.Text = match.GoalsHT2.ToString();
            txtResultHome.Text = match.GoalsEnd1.ToString();
            txtResultGuest.Text = match.GoalsEnd2.ToString();
            txtRefereeReport.Text = sim.RefereeReport;
            txtProtest.Text = sim.Protest;
            cbProtestHome.IsChecked = sim.ProtestHome;
            cbProtestGuest.IsChecked = sim.ProtestGuest;

            // The winner comes from the stored final goals only. For example, 25:23 shows the home
            // team's name and 20:20 shows "Unentschieden". Points are not touched here; only the
            // LostFocus handlers set them.
            if (match.GoalsEnd1 > match.GoalsEnd2)
            {
                txtWinner.Text = match.HomeTeam.Name;
            }
            else if (match.GoalsEnd2 > match.GoalsEnd1)
            {
                txtWinner.Text = match.GuestTeam.Name;
            }
            else
            {
                txtWinner.Text = "Unentschieden";
            }

            // Either flag locks every input field. The navigation buttons still run SaveEntries
            // and write the file, but with the values loaded here unchanged.
            if (sim.Sealed || sim.EmergencySealed)
            {
                cbPass.IsEnabled = false;
                cbField.IsEnabled = false;
                txtStaff.IsEnabled = false;
                cbDress.IsEnabled = false;
                cbBall.IsEnabled = false;
                txtSpectator.IsEnabled = false;
                txtHtResultHome.IsEnabled = false;
                txtHtResultGuest.IsEnabled = false;
                txtResultHome.IsEnabled = false;
                txtResultGuest.IsEnabled = false;
                txtRefereeReport.IsEnabled = false;
                txtProtest.IsEnabled = false;
                cbProtestHome.IsEnabled = false;
                cbProtestGuest.IsEnabled = false;
            }

            // The winner field is always read-only because it is derived from the final score.
            txtWinner.IsEnabled = false;
        }

        /// <summary>
        /// Blank or whitespace-only text counts as 0. Other text goes to Convert.ToInt32, which
        /// throws on non-digit text and on values beyond the int range, such as "9999999999". The
        /// digit filter does not stop that many digits.
        /// </summary>
        private static int ParseNumber(string text)
        {
            return string.IsNullOrWhiteSpace(text) ? 0 : Convert.ToInt32(text);
        }

        /// <summary>
        /// Copies the controls into match and sim and then attaches the match to the SIM, so
        /// createSimFile writes the edited score. PointsHome and PointsGuest are not set here.
        /// </summary>
        private void SaveEntries(EvraFen.ESB.Match match, SIM sim)
        {
            match.Spectator = ParseNumber(txtSpectator.Text);
            match.GoalsHT1 = ParseNumber(txtHtResultHome.Text);
            match.GoalsHT2 = ParseNumber(txtHtResultGuest.Text);
            match.GoalsEnd1 = ParseNumber(txtResultHome.Text);
            match.GoalsEnd2 = ParseNumber(txtResultGuest.Text);
            sim.Match = match;

            // SelectedIndex is -1 when nothing is selected, and that falls into the final branch.
            // The same three-way mapping repeats for field, clothing and balls.
            if (cbPass.SelectedIndex == 0)
            {
                sim.PassportCheck = EvraFen.Selection.NothingSelected;
            }
            else if (cbPass.SelectedIndex == 1)
            {
                sim.PassportCheck = EvraFen.Selection.OK;
            }
            else
            {
                sim.PassportCheck = EvraFen.Selection.NOK;
            }

            if (cbField.SelectedIndex == 0)
            {
                sim.Field = EvraFen.Selection.NothingSelected;
            }
            else if (cbField.SelectedIndex == 1)
            {
                sim.Field = EvraFen.Selection.OK;
            }
            else
            {
                sim.Field = EvraFen.Selection.NOK;
            }

            if (cbDress.SelectedIndex == 0)
            {
                sim.Clothing = EvraFen.Selection.NothingSelected;
            }
            else if (cbDress.SelectedIndex == 1)
            {
                sim.Clothing = EvraFen.Selection.OK;
            }
            else
            {
                sim.Clothing = EvraFen.Selection.NOK;
            }

            if (cbBall.SelectedIndex == 0)
            {
                sim.Balls = EvraFen.Selection.NothingSelected;
            }
            else if (cbBall.SelectedIndex == 1)
            {
                sim.Balls = EvraFen.Selection.OK;
            }
            else
            {
                sim.Balls = EvraFen.Selection.NOK;
            }

            sim.Staff = ParseNumber(txtStaff.Text);
            sim.RefereeReport = txtRefereeReport.Text;
            // Convert.ToBoolean on a null IsChecked value yields false, so an indeterminate check
            // box is stored as no protest.
            sim.ProtestHome = Convert.ToBoolean(cbProtestHome.IsChecked);
            sim.ProtestGuest = Convert.ToBoolean(cbProtestGuest.IsChecked);
            sim.Protest = txtProtest.Text;
        }

        /// <summary>
        /// If only one side is checked, the text names that team with an empty reason line. If both
        /// are checked, it holds two paragraphs with the home team first. The result is a template
        /// that the user then completes.
        /// </summary>
        private void SetProtest()
        {
            if (cbProtestHome.IsChecked == true)
            {
                txtProtest.IsEnabled = true;
                if (cbProtestGuest.IsChecked == true)
                {
                    txtProtest.Text = "Einspruch durch " + SessionController.Instance.CurrentMatch.HomeTeam.Name.ToString() + " eingelegt. \r\nBegründung: \r\nEinspruch durch " + SessionController.Instance.CurrentMatch.GuestTeam.Name.ToString() + " eingelegt\r\nBegründung:";
                }
                else
                {
                    txtProtest.Text = "Einspruch durch " + SessionController.Instance.CurrentMatch.HomeTeam.Name.ToString() + " eingelegt\r\nBegründung:";
                }
            }
            else if (cbProtestGuest.IsChecked == true)
            {
                // This branch is reached only when the home box is unchecked.
                txtProtest.IsEnabled = true;
                if (cbProtestHome.IsChecked == true)
                {
                    txtProtest.Text = "Einspruch durch " + SessionController.Instance.CurrentMatch.HomeTeam.Name.ToString() + " eingelegt. \r\nBegründung: \r\nEinspruch durch " + SessionController.Instance.CurrentMatch.GuestTeam.Name.ToString() + " eingelegt\r\nBegründung:";
                }
                else
                {
                    txtProtest.Text = "Einspruch durch " + SessionController.Instance.CurrentMatch.GuestTeam.Name.ToString() + " eingelegt\r\nBegründung:";
                }
            }
            else
            {
                // With neither side checked, the box is disabled and cleared, and any typed reason
                // is lost.
                txtProtest.IsEnabled = false;
                txtProtest.Text = "";
            }
        }

        /// <summary>
        /// A blank field left this way is read back as 0 by ParseNumber and by the LostFocus
        /// handlers.
        /// </summary>
        private void txtHtResultGuest_GotFocus(object sender, RoutedEventArgs e)
        {
            if (txtHtResultGuest.Text == "0")
            {
                txtHtResultGuest.Text = "";
            }
        }

        private void txtHtResultHome_GotFocus(object sender, RoutedEventArgs e)
        {
            if (txtHtResultHome.Text == "0")
            {
                txtHtResultHome.Text = "";
            }
        }

        private void txtResultGuest_GotFocus(object sender, RoutedEventArgs e)
        {
            if (txtResultGuest.Text == "0")
            {
                txtResultGuest.Text = "";
            }
        }

        /// <summary>
        /// Empty fields count as 0 here. Only exact emptiness is tested, so whitespace-only text
        /// goes to Convert.ToInt32. The points are written straight into CurrentMatch because
        /// SaveEntries never sets them.
        /// </summary>
        private void txtResultGuest_LostFocus(object sender, RoutedEventArgs e)
        {
            string winner;
            int homeGoals = 0;
            int halfTimeGuestGoals = 0;
            int guestGoals = 0;

            if (txtResultHome.Text != "")
            {
                homeGoals = Convert.ToInt32(txtResultHome.Text);
            }

            if (txtResultGuest.Text != "")
            {
                guestGoals = Convert.ToInt32(txtResultGuest.Text);
            }

            if (txtHtResultGuest.Text != "")
            {
                halfTimeGuestGoals = Convert.ToInt32(txtHtResultGuest.Text);
            }

            EvraFen.ESB.Match match = SessionController.Instance.CurrentMatch;

            // Only the guest side is checked here, against its own half-time score. For example,
            // half-time 12 and final 10 leads to the warning, and the winner and points keep their
            // previous values.
            if (guestGoals >= halfTimeGuestGoals)
            {
                // Two points go to the winner and none to the loser, and a draw gives one point
                // each. For example, 25:23 gives 2:0, and 23:23 gives 1:1.
                if (homeGoals > guestGoals)
                {
                    winner = match.HomeTeam.Name.ToString();
                    SessionController.Instance.CurrentMatch.PointsHome = 2;
                    SessionController.Instance.CurrentMatch.PointsGuest = 0;
                }
                else if (guestGoals > homeGoals)
                {
                    winner = match.GuestTeam.Name.ToString();
                    SessionController.Instance.CurrentMatch.PointsHome = 0;
                    SessionController.Instance.CurrentMatch.PointsGuest = 2;
                }
                else
                {
                    winner = "Unentschieden";
                    SessionController.Instance.CurrentMatch.PointsHome = 1;
                    SessionController.Instance.CurrentMatch.PointsGuest = 1;
                }

                txtWinner.Text = winner;
            }
            else
            {
                // The warning does not stop focus from leaving, and the invalid score stays in the
                // field. SaveEntries stores it unchanged.
                MessageBox.Show("Das Endergebnis Gast darf nicht kleiner als das Halbzeitergebnis Gast sein", "SIS|Spielbericht - Ergebniseingabe", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Same placeholder clearing as the other score fields. The home half-time field has its
        /// own handler above.
        /// </summary>
        private void txtResultHome_GotFocus(object sender, RoutedEventArgs e)
        {
            if (txtResultHome.Text == "0")
            {
                txtResultHome.Text = "";
            }
        }

        /// <summary>
        /// Same half-time check, winner and points for the home side.
        /// </summary>
        private void txtResultHome_LostFocus(object sender, RoutedEventArgs e)
        {
            int homeGoals = 0;
            int halfTimeHomeGoals = 0;
            int guestGoals = 0;

            // Each score is read independently, so the winner uses the current text of both final
            // fields, whichever field was just edited.
            if (txtResultHome.Text != "")
            {
                homeGoals = Convert.ToInt32(txtResultHome.Text);
            }

            if (txtHtResultHome.Text != "")
            {
                halfTimeHomeGoals = Convert.ToInt32(txtHtResultHome.Text);
            }

            if (txtResultGuest.Text != "")
            {
                guestGoals = Convert.ToInt32(txtResultGuest.Text);
            }

            string winner;

            EvraFen.ESB.Match match = SessionController.Instance.CurrentMatch;

            // A home final score below the home half-time score only warns. The winner and the
            // points are left unchanged.
            if (homeGoals >= halfTimeHomeGoals)
            {
                if (homeGoals > guestGoals)
                {
                    winner = match.HomeTeam.Name.ToString();
                    SessionController.Instance.CurrentMatch.PointsHome = 2;
                    SessionController.Instance.CurrentMatch.PointsGuest = 0;
                }
                else if (guestGoals > homeGoals)
                {
                    winner = match.GuestTeam.Name.ToString();
                    SessionController.Instance.CurrentMatch.PointsHome = 0;
                    SessionController.Instance.CurrentMatch.PointsGuest = 2;
                }
                else
                {
                    winner = "Unentschieden";
                    SessionController.Instance.CurrentMatch.PointsHome = 1;
                    SessionController.Instance.CurrentMatch.PointsGuest = 1;
                }

                txtWinner.Text = winner;
            }
            else
            {
                MessageBox.Show("Das Endergebnis Heim darf nicht kleiner als das Halbzeitergebnis Heim sein", "SIS|Spielbericht - Ergebniseingabe", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Saves and writes the SIM before returning to the menu, then closes this window.
        /// </summary>
        private void btnMenue_Click(object sender, RoutedEventArgs e)
        {
            EvraFen.ESB.Match match = SessionController.Instance.CurrentMatch;
            SIM sim = SessionController.Instance.CurrentSim;
            SaveEntries(match, sim);
            simCreator.createSimFile(sim);
            Menue menue = new Menue();
            menue.Show();
            this.Close();
        }

        private void cbProtestGuest_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
