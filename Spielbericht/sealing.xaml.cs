/*
 * Shows the window where a match report (SIM) is sealed, either normally after the home team,
 * guest team and referees confirm it with passwords, or as an emergency seal without passwords. On
 * load it pings a configured address to set the session's online flag. If the sim is already
 * sealed it locks the inputs; otherwise it pre-accepts any referee marked as not competed. Each
 * key press in a password box compares the typed text with the decrypted stored passwords and sets
 * a per-party flag, and normal sealing needs all four flags. Seal marks the sim, writes its file,
 * and when online posts it to "SIM", then "Mail", then "DB", each only after the previous post
 * succeeded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EvraFen;
using EvraFen.Utils;
using Spielbericht.Core;
using Spielbericht.Net;

namespace Spielbericht
{
    /// <summary>
    /// Interaction logic for sealing.xaml
    /// </summary>
    public partial class Sealing : Window
    {
        /// <summary>
        /// Per-party confirmation flags. CheckPassword sets them on a match, and Grid_Loaded sets
        /// them for referees who did not compete. Shown code never resets them to false, so a later
        /// wrong entry keeps an earlier acceptance.
        /// </summary>
        bool pwHome, pwGuest, pwReferee1, pwReferee2;
        /// <summary>
        /// Used by Seal to write the sim file before any network call.
        /// </summary>
        readonly SimCreator _simCreator = new SimCreator();
        /// <summary>
        /// Decrypts the stored passwords in CheckPassword.
        /// </summary>
        RijndaelManagedCryptController crypt = new RijndaelManagedCryptController();

        /// <summary>
        /// Copied from IsDebugRelease when the window is constructed; when true, BtnSeal_Click
        /// skips the four-password requirement.
        /// </summary>
        public bool debug = IsDebugRelease;
        /// <summary>
        /// As written this always returns false, so debug starts false.
        /// </summary>
        public static bool IsDebugRelease
        {
            get { return false; }
        }

        public Sealing()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Returns to the Result window and closes this one.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            Result result = new Result();
            result.Show();
            this.Close();
        }

        /// <summary>
        /// Ends the whole application, not just this window.
        /// </summary>
        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
		    Application.Current.Shutdown();
        }

        /// <summary>
        /// Proceeds unless No is chosen and checks no passwords. The confirmation messages appear
        /// before Seal runs, so they show even if the upload later fails.
        /// </summary>
        private async void BtnHardSeal_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Soll das Spiel wirklich Notversiegelt werden ?", " Bitte nennen Sie den Grund für die Notversiegelung ", MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.No)
            {
                MessageBox.Show(" Das Spiel wurde NOTVERSIEGELT ... ");
                MessageBox.Show(" ... denken Sie daran, dass die Spieldaten nur mit bestehender Internetverbindung übertragen werden können !!!");
                await Seal(true);
                // Seal only locks the inputs on its online path, so these lines also cover the
                // offline case.
                txtPasswordHome.IsEnabled = false;
                txtPasswordGuest.IsEnabled = false;
                txtPasswordReferee1.IsEnabled = false;
                txtPasswordReferee2.IsEnabled = false;
                BtnSeal.IsEnabled = false;
                BtnHardSeal.IsEnabled = false;
                btnBack.IsEnabled = false;
            }
        }

        /// <summary>
        /// Normal sealing requires all four flags, or debug.
        /// </summary>
        private async void BtnSeal_Click(object sender, RoutedEventArgs e)
        {
            if ((pwGuest && pwHome && pwReferee1 && pwReferee2) || debug)
                {
                    // Only Yes seals; No and Cancel both lead to the "not sealed" message.
                    if (MessageBox.Show("Sind Sie sicher, dass Sie das Spiel versiegeln möchten? ", "", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        MessageBox.Show("Das Spiel wurde erfolgreich versiegelt ... ");
                        MessageBox.Show("... denken Sie daran, dass die Spieldaten nur mit bestehender Internetverbindung übertragen werden können!!!");
                        await Seal(false);
                        // As after an emergency seal, all inputs are locked, also when Seal was
                        // offline.
                        txtPasswordHome.IsEnabled = false;
                        txtPasswordGuest.IsEnabled = false;
                        txtPasswordReferee1.IsEnabled = false;
                        txtPasswordReferee2.IsEnabled = false;
                        BtnSeal.IsEnabled = false;
                        BtnHardSeal.IsEnabled = false;
                        btnBack.IsEnabled = false;
                    }
                    else
                    {
                        MessageBox.Show("Das Spiel wurde noch NICHT versiegelt...");
                    }
                }
                else
                {
                    MessageBox.Show("Bitte geben Sie alle Kennwörter ein oder nutzen Sie die Notversiegelung", "SIS|Spielbericht - Versiegelung", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
        }

        /// <summary>
        /// Marks the current sim as sealed or emergency-sealed, saves it locally and, if the
        /// session is online, uploads it and reports each step in lblStatusText.
        /// </summary>
        private async System.Threading.Tasks.Task Seal(bool emergencySealed)
        {
            SIM sim = SessionController.Instance.CurrentSim;
            // Only the flag for the chosen kind is set; a flag that was already set is left as it
            // is.
            if (emergencySealed)
            { sim.EmergencySealed = true; }
            else
            { sim.Sealed = true; }
            // The file is written before any upload, so the sealed state persists even when
            // offline or when a post fails.
            _simCreator.createSimFile(sim);
            SessionController.Instance.CurrentSim = sim;
            // This flag is set by the ping in Grid_Loaded.
            if (SessionController.Instance.online)
            {
                var serverResult = false;
                try
                {
                    // An exception from the post counts the same as a false result.
                    serverResult = await RequestManager.DoPost<bool>("SIM", sim);
                }
                catch (Exception e)
                {
                    serverResult = false;
                }
                // The posts form a chain: mail is only sent after the SIM post succeeds, and the
                // DB entry is only made after the mail post succeeds.
                if (serverResult)
                {
                    if (emergencySealed)
                    { lblStatusText.Content += "Das Spiel wurde NOTVERSIEGELT!"; }
                    lblStatusText.Content += "\r\nDas Spiel wurde auf dem Server übertragen!";

                    var mailResult = false;
                    try
                    {
                        mailResult = await RequestManager.DoPost<bool>("Mail", sim);
                    }
                    catch (Exception e)
                    {
                        mailResult = false;
                    }
                    if (mailResult)
                    {
                        lblStatusText.Content += "\r\nDie Mails wurden verschickt!!";

                        var dbResult = false;
                        try
                        {
                            dbResult = await RequestManager.DoPost<bool>("DB", sim);
                        }
                        catch (Exception e)
                        {
                            dbResult = false;
                        }

                        if (dbResult)
                        { lblStatusText.Content += "\r\nDas Spiel wurde in die Datenbank eingetragen!!"; }
                        else
                        {
                           lblStatusText.Content += "\r\nDas Spiel konnte nicht in die Datenbank eingetragen werden!!";
                        }
                    }
                    else
                    {
                        // Uses "\r" alone, unlike the "\r\n" used on the success lines.
                        lblStatusText.Content += "\rEs wurden KEINE Mails verschickt!";
                    }
                }
                else
                {
                    // When the SIM post fails, no later post is attempted, and the status turns
                    // red listing all three as not done.
                    if (emergencySealed)
                    { lblStatusText.Content += "Das Spiel wurde NOTVERSIEGELT!"; }
                    lblStatusText.Content += "\rDas Spiel wurde nicht auf dem Server übertragen!";
                    lblStatusText.Content += "\rEs wurde keine Mail verschickt!";
                    lblStatusText.Content += "\rEs wurde kein Ergebnis eingetragen!";
                    lblStatusText.Foreground = System.Windows.Media.Brushes.Red;
                }
                    
                // Inputs are locked whenever online, whether or not the posts succeeded.
                // btnSendReport takes the window's own Visibility, which is Visible while the
                // window shows, so the upload can be retried.
                txtPasswordHome.IsEnabled = false;
                txtPasswordGuest.IsEnabled = false;
                txtPasswordReferee1.IsEnabled = false;
                txtPasswordReferee2.IsEnabled = false;
                BtnSeal.IsEnabled = false;
                BtnHardSeal.IsEnabled = false;
                btnBack.IsEnabled = false;
                btnSendReport.Visibility = this.Visibility;
                }
            else
            {
                // When offline, nothing is posted or locked here; the calling handlers lock the
                // inputs afterwards.
                lblStatusText.Content += "\rDas Spiel wurde Versiegelt \rEs besteht keine Verbindung mit dem Internet!\rBitte prüfen Sie Ihre Internetverbindung.";
                lblStatusText.Foreground = System.Windows.Media.Brushes.Red;
                lblStatusText.Background = System.Windows.Media.Brushes.Silver;
            }
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // The ping is synchronous, so the UI waits for a reply or timeout. Any exception, such
            // as a bad address, counts as offline.
            System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
            try
            {
                if (ping.Send(Properties.Settings.Default.PingAddress).Status == System.Net.NetworkInformation.IPStatus.Success)
                {
                    SessionController.Instance.online = true;
                }
                else
                {
                    SessionController.Instance.online = false;
                }
            }
            catch (Exception exc)
            {
                SessionController.Instance.online = false;
            }
            ping.Dispose();
            var sim = SessionController.Instance.CurrentSim;
            // A sim that is already sealed locks everything. The resend button appears only when
            // online, because Seal needs a connection to post.
            if (sim.Sealed || sim.EmergencySealed)
            {
                txtPasswordGuest.IsEnabled = false;
                txtPasswordHome.IsEnabled = false;
                txtPasswordReferee1.IsEnabled = false;
                txtPasswordReferee2.IsEnabled = false;
                BtnSeal.IsEnabled = false;
                BtnHardSeal.IsEnabled = false;
                btnBack.IsEnabled = false;
                if (SessionController.Instance.online)
                {
                    btnSendReport.Visibility = this.Visibility;
                }
            }
            else
            {
                // A referee who did not compete cannot enter a password, so the box is disabled
                // and the flag set to true. The else-if chain covers both referees, either one, or
                // neither.
                if ((sim.Match.Referee1.Competed == false) && (sim.Match.Referee2.Competed == false))
                {
                    txtPasswordReferee1.IsEnabled = false;
                    txtPasswordReferee2.IsEnabled = false;
                    pwReferee1 = true;
                    pwReferee2 = true;
                }
                else if ((sim.Match.Referee1.Competed == false))
                {
                    txtPasswordReferee1.IsEnabled = false;
                    pwReferee1 = true;
                }
                else if ((sim.Match.Referee2.Competed == false))
                {
                    txtPasswordReferee2.IsEnabled = false;
                    pwReferee2 = true;
                }
            }
        }

        /// <summary>
        /// Opens the Print window without closing this one.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            Print print = new Print();
            print.Show();
        }

        /// <summary>
        /// Resends by running Seal again with the sim's existing seal kind, which rewrites the file
        /// and repeats the posts. Sealed is checked first, so a sim with both flags is resent as a
        /// normal seal.
        /// </summary>
        private async void btnSendReport_Click(object sender, RoutedEventArgs e)
        {
            var sim = SessionController.Instance.CurrentSim;
            if (sim.EmergencySealed || sim.Sealed)
            {
                if (sim.Sealed)
                {
                    await Seal(false);
                }
                else if (sim.EmergencySealed)
                {
                    await Seal(true);
                }
            }
        }

        /// <summary>
        /// Maps the box to a party by a substring of its control name. If no name matches, team
        /// stays empty and CheckPassword changes nothing.
        /// </summary>
        private void txtPassword_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            string team = "";
            if (((PasswordBox)sender).Name.Contains("Home"))
            { team = "HomeTeam"; }
            else if (((PasswordBox)sender).Name.Contains("Guest"))
            { team = "GuestTeam"; }
            else if (((PasswordBox)sender).Name.Contains("Referee1"))
            { team = "referee1"; }
            else if (((PasswordBox)sender).Name.Contains("Referee2"))
            { team = "referee2"; }
            CheckPassword(sender as PasswordBox, team);
        }

        /// <summary>
        /// Decrypts the stored password(s) for the party and compares them with the box's text,
        /// colouring the box green on a match or red otherwise. Only the teams have a result
        /// password; for referees resultPassword stays null.
        /// </summary>
        private void CheckPassword(PasswordBox txt, string team)
        {
            // Reads CurrentMatch from the session, not CurrentSim.
            var match = SessionController.Instance.CurrentMatch;

            var bc = new BrushConverter();
            dynamic password = null;
            dynamic resultPassword = null;
            if (team == "HomeTeam")
            {
                try
                {
                    password = crypt.decrypt(match.HomeTeam.Password, "Passwort");
                    resultPassword = crypt.decrypt(match.HomeTeam.PasswordResult, "Ergebnispasswort");
                }
                catch (Exception e)
                {
                    // A failed decrypt nulls both values.
                    password = null;
                    resultPassword = null;
                }
            }
            else if (team == "GuestTeam")
            {
                try
                {
                    password = crypt.decrypt(match.GuestTeam.Password, "Passwort");
                    resultPassword = crypt.decrypt(match.GuestTeam.PasswordResult, "Ergebnispasswort");
                }
                catch (Exception e)
                {
                    password = null;
                    resultPassword = null;
                }
            }
            else if (team == "referee1")
            {
                try { password = crypt.decrypt(match.Referee1.Password, "Passwort"); }
                catch (Exception e)
                { password = null; }
            }
            else if (team == "referee2")
            {
                try
                {
                    password = crypt.decrypt(match.Referee2.Password, "Passwort");
                }
                catch (Exception e)
                {
                    password = null;
                }
            }

            // If both values are null, for example after a failed decrypt, the box colour and
            // flags stay unchanged.
            if (password != null || resultPassword != null)
            {
                // For a team, either the regular password or the result password is accepted.
                if (txt.Password == password || txt.Password == resultPassword)
                {
                    if (team == "HomeTeam")
                    {
                        txt.Background = (System.Windows.Media.Brush)bc.ConvertFrom("#5cb85c");
                        pwHome = true;
                    }
                    else if (team == "GuestTeam")
                    {
                        txt.Background = (System.Windows.Media.Brush)bc.ConvertFrom("#5cb85c");
                        pwGuest = true;
                    }
                    else if (team == "referee1")
                    {
                        txt.Background = (System.Windows.Media.Brush)bc.ConvertFrom("#5cb85c");
                        pwReferee1 = true;
                    }
                    else if (team == "referee2")
                    {
                        txt.Background = (System.Windows.Media.Brush)bc.ConvertFrom("#5cb85c");
                        pwReferee2 = true;
                    }
                }
                else
                {
                    // Red marks a mismatch, but a flag set by an earlier match stays true.
                    txt.Background = (System.Windows.Media.Brush)bc.ConvertFrom("#d9534f");
                }
            }
        }

        /// <summary>
        /// Clears the placeholder text "Password" when the box gains focus, so the user types into
        /// an empty box; any other content is kept.
        /// </summary>
        private void txtPasswordHome_GotFocus(object sender, RoutedEventArgs e)
        {
			if (txtPasswordHome.Password == "Password") {
	            txtPasswordHome.Password = "";
			}

        }

        /// <summary>
        /// Same placeholder clearing as for the home box.
        /// </summary>
        private void txtPasswordGuest_GotFocus(object sender, RoutedEventArgs e)
        {
			if (txtPasswordGuest.Password == "Password") {
	            txtPasswordGuest.Password = "";
			}
        }

        /// <summary>
        /// Same placeholder clearing as for the home box.
        /// </summary>
        private void txtPasswordReferee1_GotFocus(object sender, RoutedEventArgs e)
        {
			if (txtPasswordReferee1.Password == "Password") {
	            txtPasswordReferee1.Password = "";
			}
        }

        /// <summary>
        /// Same placeholder clearing as for the home box.
        /// </summary>
        private void txtPasswordReferee2_GotFocus(object sender, RoutedEventArgs e)
        {
			if (txtPasswordReferee2.Password == "Password") {
	            txtPasswordReferee2.Password = "";
			}
        }

        /// <summary>
        /// Opens the main menu window and closes this one.
        /// </summary>
        private void btnMenue_Click(object sender, RoutedEventArgs e)
        {
            Menue menue = new Menue();
            menue.Show();
            this.Close();
        }
    }
}
