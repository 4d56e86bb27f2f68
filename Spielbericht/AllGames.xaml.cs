/*
 * Lists the session's matches in a grid and lets a double-click choose one for the window named
 * NewGame1. The double-clicked match becomes the current match. An entry describing it, holding
 * its index in Matches, is then added to that window's cbGame and selected before this window
 * closes.
 */
using EvraFen.ESB;
using Spielbericht.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Spielbericht
{
    /// <summary>
    /// Interaktionslogik für AllGames.xaml
    /// </summary>
    public partial class AllGames : Window
    {
        public AllGames()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The grid is bound to the session list itself, and a List raises no change
            // notifications, so matches added later do not appear on their own.
            List<Match> list = SessionController.Instance.Matches;

            dgGames.ItemsSource = list;
        }

        private void dgGames_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The grid may be sorted, so the selected match is looked up in Matches. The index is -1
            // when the double-click leaves no row selected, for example on the header.
            int index = SessionController.Instance.Matches.FindIndex(m => m == dgGames.SelectedItem);
            if (index < 0)
                return;
            Match match = SessionController.Instance.Matches[index];
            SessionController.Instance.CurrentMatch = match;

            // Declared dynamic, so cbGame is looked up at run time.
            dynamic window = null;
            for (int i = 0; i < Application.Current.Windows.Count; i++)
            {
                if (Application.Current.Windows[i].Name == "NewGame1")
                {
                    window = Application.Current.Windows[i] as NewGame;

                    break;
                }
            }
            ComboboxItem comboboxItem = new ComboboxItem();
            comboboxItem.Text = SessionController.Instance.CurrentMatch.GameBegin + " | " + SessionController.Instance.CurrentMatch.LeagueName + " | " + SessionController.Instance.CurrentMatch.HomeTeam.Name + " - " + SessionController.Instance.CurrentMatch.GuestTeam.Name;
            comboboxItem.Value = index;

            window.cbGame.Items.Add(comboboxItem);
            // New entries go last, so Count - 1 selects the one just added.
            window.cbGame.SelectedIndex = window.cbGame.Items.Count - 1;
            Close();
        }
    }
}
