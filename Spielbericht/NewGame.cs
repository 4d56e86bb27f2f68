/*
 * Lets the user pick a match for a new game report, shows its details and writes a SIM file for
 * it. On load the window either shows the session's current match or posts the stored login to the
 * server for a list of matches, which it keeps in the session. The game combo box holds up to six
 * matches; when it was filled from more than five matches, a "Weitere Spiele..." entry follows at
 * index 6 and opens AllGames. Choosing a match fills the form, derives a short name from league,
 * game number and team names, and makes that match the session's current match. The next button
 * checks the required fields, stores the active-player count on the current match, creates the SIM
 * file and opens SquadHome.
 */
using Spielbericht.Core;
using Spielbericht.Exceptions;
using Spielbericht.Net;
using EvraFen;
using EvraFen.ESB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Match = EvraFen.ESB.Match;

namespace Spielbericht
{
    /// <summary>
    /// Entry type for cbGame: ToString returns Text, which the combo box shows for items that are
    /// not UI elements, and Value is the match's position in SessionController.Instance.Matches. It
    /// differs only in case from WPF's ComboBoxItem, which Window_Loaded uses for disabled filler
    /// entries.
    /// </summary>
    public class ComboboxItem
    {
        public string Text { get; set; }
        public int Value { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public partial class NewGame : Window
    {
        /// <summary>
        /// Writes the SIM file in Button_Click; the same instance is used for the whole life of the
        /// window.
        /// </summary>
        private Core.SimCreator simCreator = new SimCreator();

        public NewGame()
        {
            this.InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only date, begin, end and game number are checked for text, and cbActivPlayer must
            // parse as an integer; every other field may be empty.
            if (dpDate.Text == "" || txtGameBegin.Text == "" || txtGameEnd.Text == "" || txtGameNumber.Text == "" || !int.TryParse(cbActivPlayer.Text, out int maxPlayer))
            {
                MessageBox.Show("Bitte geben Sie die erforderlichen Daten ein.");
                return;
            }

            // cbActivPlayer is editable; a text that holds no integer was refused above.
            Match m = SessionController.Instance.CurrentMatch;
            // MaxPlayer is stored on the session's current match before SIM is built from it, so
            // the created file carries the count parsed above.
            SessionController.Instance.CurrentMatch.MaxPlayer = maxPlayer;
            SIM sim = new SIM(m);
            simCreator.createSimFile(sim);

            SquadHome p = new SquadHome();
            // This window is closed before the next one is shown; ShowDialog then blocks until
            // SquadHome is closed.
            this.Close();
            p.ShowDialog();
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Same close-then-show order as Button_Click, returning to Start.
            Start p = new Start();
            this.Close();
            p.ShowDialog();
        }

        /// <summary>
        /// Keeps only ASCII digits, ASCII letters and underscore, in their original order;
        /// everything else is dropped, including hyphens, dots, "ß" and capital umlauts that the
        /// callers do not replace. An empty input gives an empty string.
        /// </summary>
        private static string RemoveSpecialCharacters(string str)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                if ((c >= '0' && c <= '9') || c == '_' || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Runs when the window loads; async because the match list may have to be fetched from the
        /// server. Only HttpRequestException and ResponseException are caught and shown in a
        /// message box.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The button starts disabled while the short name is empty or still the placeholder;
            // filling txtGameShortName below raises txtGameShortName_TextChanged, which enables it
            // again.
            if (txtGameShortName.Text != "SIM-Bezeichnung..." && txtGameShortName.Text != "")
            {
                btnNext.IsEnabled = true;
            }
            else
            {
                btnNext.IsEnabled = false;
            }
            if (SessionController.Instance.CurrentMatch != null)
            {
                Match m = SessionController.Instance.CurrentMatch;
                List<Match> ma = SessionController.Instance.Matches;
                this.txtGameBegin.Text = m.GameBegin.ToShortTimeString();
                this.txtGameEnd.Text = m.GameEnd.ToShortTimeString();
                this.dpDate.Text = m.GameDate.ToShortDateString();
                this.txtGuest.Text = m.GuestTeam.Name.ToString();
                this.txtHT.Text = m.half.ToString();
                this.txtHome.Text = m.HomeTeam.Name.ToString();
                this.txtLeague.Text = m.LeagueName.ToString();
                // Format "000" pads to at least three digits: 7 gives "007", 1234 stays "1234".
                this.txtGameNumber.Text = m.GameNumber.ToString("000");
                // Stadium line is "Name, Street PostcodeCity".
                this.txtStadion.Text = m.Hall.Name.ToString() + ", " + m.Hall.Street + " " + m.Hall.PostcodeCity;
                if (m.MaxPlayer != 0)
                {
                    this.cbActivPlayer.Text = m.MaxPlayer.ToString();
                }
                // A missing or empty short league name falls back to the full league name; both
                // branches build the same pattern.
                if (m.LeagueShortName == "" || m.LeagueShortName == null)
                {
                    // Example: league "Liga Ost", game number 7, home "Blau-Weiß Nord", guest
                    // "Jäger" gives "Liga_Ost_007_Blau-Weiß_Nord_Jaeger", which
                    // RemoveSpecialCharacters turns into "Liga_Ost_007_BlauWei_Nord_Jaeger". Only
                    // the league name is trimmed, so spaces at the ends of team names become
                    // underscores.
                    string Name = m.LeagueName.Trim().Replace(" ", "_")
                        + "_"
                        + m.GameNumber.ToString("000") + "_"
                        + m.HomeTeam.Name.Replace(" ", "_").Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue")
                        + "_"
                        + m.GuestTeam.Name.Replace(" ", "_").Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue");
                    this.txtGameShortName.Text = NewGame.RemoveSpecialCharacters(Name);
                }
                else
                {
                    string Name = m.LeagueShortName.Trim().Replace(" ", "_")
                        + "_"
                        + m.GameNumber.ToString("000") + "_"
                        + m.HomeTeam.Name.Replace(" ", "_").Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue")
                        + "_"
                        + m.GuestTeam.Name.Replace(" ", "_").Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue");
                    this.txtGameShortName.Text = NewGame.RemoveSpecialCharacters(Name);
                }
                // The fields came from a known match, so they are locked against editing.
                this.ChangeTextboxStatus(false);
                // Always adds exactly six entries so that the "Weitere Spiele..." entry lands at
                // index 6, the index ComboBox_SelectionChanged reserves for opening AllGames.
                // Value is the position in SessionController.Instance.Matches. Entries past the end
                // of that list stay empty and cannot be chosen.
                for (int i = 0; i <= 5; i++)
                {
                    ComboboxItem item = new ComboboxItem();

                    if (i >= ma.Count())
                    {
                        this.cbGame.Items.Add(new ComboBoxItem { IsEnabled = false });
                    }
                    else
                    {
                        item.Text = ma[i].GameBegin.ToString("dd.MM.yyyy HH:mm") + " | " + ma[i].LeagueName + " | " + ma[i].HomeTeam.Name + " - " + ma[i].GuestTeam.Name;
                        item.Value = i;
                        this.cbGame.Items.Add(item);
                    }
                }

                // Uses the same format as the list entries, built from GameBegin for both date and
                // time.
                this.cbGame.Text = m.GameBegin.ToString("dd.MM.yyyy HH:mm") + " | " + m.LeagueName + " | " + m.HomeTeam.Name + " - " + m.GuestTeam.Name;
                this.cbGame.Items.Add("Weitere Spiele...");


                Console.Write("You did it!");
            }
            else
            {
                // No current match yet: the matches are requested from the server with the
                // session's login and an Amount of 25.
                MatchEnvelope m = new MatchEnvelope();
                LoginEnvelope l = SessionController.Instance.Login;
                m.Amount = 25;
                m.Login = l;
                try
                {
                    List<Match> matches = await RequestManager.DoPost<List<Match>>("Match", m);
                    // Stored in the session because ComboBox_SelectionChanged looks matches up
                    // there by the entry's Value.
                    SessionController.Instance.Matches = matches;

                    // With an empty result the combo box stays empty and no message is shown.
                    if (matches.Count > 0)
                    {
                        // With more than five matches only the first six are listed and "Weitere
                        // Spiele..." lands at index 6. With one to five matches all are listed and
                        // no such entry exists, e.g. three matches give indices 0 to 2.
                        if (matches.Count > 5)
                        {
                            for (int i = 0; i <= 5; i++)
                            {
                                ComboboxItem item = new ComboboxItem();

                                if (i >= matches.Count())
                                {
                                    item.Text = "";
                                    item.Value = i;
                                    this.cbGame.Items.Add(item);
                                }
                                else
                                {
                                    item.Text = matches[i].GameBegin.ToString("dd.MM.yyyy HH:mm") + " | " + matches[i].LeagueName + " | " + matches[i].HomeTeam.Name + " - " + matches[i].GuestTeam.Name;
                                    item.Value = i;
                                    this.cbGame.Items.Add(item);
                                }
                            }

                            this.cbGame.Items.Add("Weitere Spiele...");
                        }
                        else
                        {
                            for (int i = 0; i < matches.Count; i++)
                            {
                                ComboboxItem item = new ComboboxItem();
                                item.Text = matches[i].GameBegin.ToString("dd.MM.yyyy HH:mm") + " | " + matches[i].LeagueName + " | " + matches[i].HomeTeam.Name + " - " + matches[i].GuestTeam.Name;
                                item.Value = i;
                                this.cbGame.Items.Add(item);
                            }
                        }
                        Console.Write("You did it!");
                    }
                }
                catch (System.Net.Http.HttpRequestException ex)
                {
                    MessageBox.Show("Die Spiele konnten nicht geladen werden! \r\n" + ex.Message);
                }
                catch (ResponseException ex)
                {
                    MessageBox.Show("Die Spiele konnten nicht geladen werden! \r\n" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Runs on every selection in cbGame. Index 6 is the "Weitere Spiele..." entry; when the
        /// combo box text is "Eigenes Spiel" neither branch does anything.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((cbGame.SelectedIndex != 6) && (cbGame.Text != "Eigenes Spiel"))
            {
                // Entries at indices 0 to 5 that can be selected are ComboboxItem instances, whose
                // Value indexes SessionController.Instance.Matches.
                int index = (cbGame.SelectedItem as ComboboxItem).Value;

                Match match = SessionController.Instance.Matches[index];

                this.txtGameBegin.Text = match.GameBegin.ToShortTimeString();
                this.txtGameEnd.Text = match.GameEnd.ToShortTimeString();
                this.dpDate.Text = match.GameDate.ToShortDateString();
                this.txtGuest.Text = match.GuestTeam.Name.ToString();
                this.txtHT.Text = match.half.ToString();
                this.txtHome.Text = match.HomeTeam.Name.ToString();
                this.txtLeague.Text = match.LeagueName.ToString();
                this.txtGameNumber.Text = match.GameNumber.ToString("000");
                this.txtStadion.Text = match.Hall.Name.ToString() + ", " + match.Hall.Street + " " + match.Hall.PostcodeCity;
                if (match.MaxPlayer != 0)
                {
                    this.cbActivPlayer.Text = match.MaxPlayer.ToString();
                }
                if (match.LeagueShortName == "" || match.LeagueShortName == null)
                {
                    string Name = match.LeagueName.Trim().Replace(" ", "_")
                        + "_"
                        + match.GameNumber.ToString("000") + "_"
                        + match.HomeTeam.Name.Replace(" ", "_").Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue")
                        + "_"
                        + match.GuestTeam.Name.Replace(" ", "_").Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue");
                    this.txtGameShortName.Text = NewGame.RemoveSpecialCharacters(Name);
                }
                else
                {
                    string Name = match.LeagueShortName.Trim().Replace(" ", "_")
                        + "_"
                        + match.GameNumber.ToString("000") + "_"
                        + match.HomeTeam.Name.Replace(" ", "_").Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue")
                        + "_"
                        + match.GuestTeam.Name.Replace(" ", "_").Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue");
                    this.txtGameShortName.Text = NewGame.RemoveSpecialCharacters(Name);
                }
                // A non-numeric cbActivPlayer text stores 0 here; Button_Click later overwrites
                // MaxPlayer with the parsed count.
                match.MaxPlayer = int.TryParse(cbActivPlayer.Text, out int maxPlayer) ? maxPlayer : 0;
                SessionController.Instance.CurrentMatch = match;
                // The file name is the derived short name with "/" replaced by "_".
                SessionController.Instance.CurrentMatch.FileName = this.txtGameShortName.Text.Replace("/", "_");
                SessionController.Instance.online = true;
                // As on load, fields that came from a chosen match are locked.
                this.ChangeTextboxStatus(false);
                return;
            }

            // Reached for index 6; AllGames is shown modally and this handler returns once it
            // closes.
            if (cbGame.Text != "Eigenes Spiel")
            {
                AllGames p = new AllGames();
                p.ShowDialog();
            }
        }

        /// <summary>
        /// false locks all the match fields, true unlocks them. txtGameShortName stays read-only in
        /// both modes, so it only ever changes through the name derived from match data.
        /// </summary>
        void ChangeTextboxStatus(bool edit)
        {
            if (edit == false)
            {
                this.txtGameBegin.IsReadOnly = true;
                this.txtGameEnd.IsReadOnly = true;
                this.dpDate.IsEnabled = false;
                this.txtGuest.IsReadOnly = true;
                this.txtHT.IsReadOnly = true;
                this.txtHome.IsReadOnly = true;
                this.txtLeague.IsReadOnly = true;
                this.txtGameNumber.IsReadOnly = true;
                this.txtStadion.IsReadOnly = true;
                this.txtGameShortName.IsReadOnly = true;
                this.cbHT.IsReadOnly = true;
            }
            else
            {
                this.txtGameBegin.IsReadOnly = false;
                this.txtGameEnd.IsReadOnly = false;
                this.dpDate.IsEnabled = true;
                this.txtGuest.IsReadOnly = false;
                this.txtHT.IsReadOnly = false;
                this.txtHome.IsReadOnly = false;
                this.txtLeague.IsReadOnly = false;
                this.txtGameNumber.IsReadOnly = false;
                this.txtStadion.IsReadOnly = false;
                this.txtGameShortName.IsReadOnly = true;
                this.cbHT.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Opens the drop-down as soon as the combo box gets focus, so the list shows without an
        /// extra click.
        /// </summary>
        private void cbGame_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as ComboBox).IsDropDownOpen = true;
        }

        /// <summary>
        /// This handler only enables the button, for any text other than the placeholder, including
        /// an empty one; Window_Loaded is the only place that disables it.
        /// </summary>
        private void txtGameShortName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtGameShortName.Text != "SIM-Bezeichnung...")
            {
                btnNext.IsEnabled = true;
            }
        }

        private void cbActivPlayer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Setting Handled to true rejects the typed text: "7" is let through, "a" or "7a" is
        /// refused.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Lets digits and dots through, enough to type a date such as dd.MM.yyyy by hand.
        /// </summary>
        private void DateValidation(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex(@"[^0-9\.]");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Lets only digits through; the colon is inserted by the TextChanged handlers of the time
        /// boxes, not typed.
        /// </summary>
        private void TimeValidation(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex(@"[^0-9]");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void txtGameBegin_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing two digits appends the colon, so only digits need to be accepted; deleting
            // back to two characters does not, so the hour can be corrected. Setting Text raises
            // TextChanged again, but with three characters nothing more happens. The caret is
            // moved to the end because replacing Text resets it.
            if (this.txtGameBegin.Text.Length == 2 && e.Changes.Any(c => c.AddedLength > 0))
            {
                this.txtGameBegin.Text = this.txtGameBegin.Text + ":";
                this.txtGameBegin.Focus();
                this.txtGameBegin.SelectionStart = this.txtGameBegin.Text.Length;
            }

            TimeSpan val;
            // Once five characters are present the text must parse as a TimeSpan: "09:30" is kept,
            // while "12:75" fails on the minutes and the box is cleared.
            if (this.txtGameBegin.Text.Length == 5 && TimeSpan.TryParse(this.txtGameBegin.Text, out val) == false)
            {
                this.txtGameBegin.Text = "";
            }
        }

        /// <summary>
        /// Same rules as txtGameBegin_TextChanged, applied to the end time.
        /// </summary>
        private void txtGameEnd_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.txtGameEnd.Text.Length == 2 && e.Changes.Any(c => c.AddedLength > 0))
            {
                this.txtGameEnd.Text = this.txtGameEnd.Text + ":";
                this.txtGameEnd.Focus();
                this.txtGameEnd.SelectionStart = this.txtGameEnd.Text.Length;
            }

            TimeSpan val;
            if (this.txtGameEnd.Text.Length == 5 && TimeSpan.TryParse(this.txtGameEnd.Text, out val) == false)
            {
                this.txtGameEnd.Text = "";
            }
        }
    }
}
