/*
 * Main menu window of the match report. Each button opens another window, and most of them close
 * the menu so that window takes its place. Loading the grid sets which buttons are usable, based
 * on saved settings and on whether the current session's match has been sealed.
 */
using System.Windows;

using Spielbericht.Properties;
using Core = Spielbericht.Core;

namespace Spielbericht
{
    /// <summary>
    /// Interaktionslogik für Menue.xaml
    /// </summary>
    public partial class Menue : Window
    {
        public Menue()
        {
            // Loads the XAML, which creates the named buttons that Grid_Loaded later reads.
            InitializeComponent();
        }

        //Klick auf Button Heimmannschaft
        private void btnHomeTeam_Click(object sender, RoutedEventArgs e)
        {
            SquadHome squadHome = new SquadHome();
            squadHome.Show();
            // The menu closes only after the new window is shown, so the squad window replaces it.
            Close();
        }

        //Klick auf Button Gastmannschaft
        private void btnGuestTeam_Click(object sender, RoutedEventArgs e)
        {
            SquadGuest squadGuest = new SquadGuest();
            squadGuest.Show();
            Close();
        }

        //Klick auf Button Drucken
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            Print print = new Print();
            // Unlike the other buttons, this does not close the menu, so it stays open behind the
            // print window.
            print.Show();
        }

        //Klick auf Button Offiziellen
        private void btnOfficials_Click(object sender, RoutedEventArgs e)
        {
            Officals o = new Officals();
            o.Show();
            Close();
        }

        //Klick auf Button Ergebnis
        private void btnResult_Click(object sender, RoutedEventArgs e)
        {
            Result r = new Result();
            r.Show();
            Close();
        }

        //Klick auf Button Spielablauf
        private void btnGameRunning_Click(object sender, RoutedEventArgs e)
        {
            GameRunning g = new GameRunning();
            g.Show();
            Close();
        }

        //Klick auf Button Verlassen
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Only Yes shuts down the application. No and Cancel both leave the menu open.
            if (MessageBox.Show("Sind Sie sicher, dass Sie den Spielbericht beenden möchten?", "", MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                Application.Current.Shutdown();
            }
        }

        //Klick auf Button Verplomben
        private void btnSeal_Click(object sender, RoutedEventArgs e)
        {
            Sealing s = new Sealing();
            s.Show();
            Close();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // Exit stays disabled unless both squad flags are true. For example, with the home
            // squad entered but not the guest squad, Exit is unavailable.
            if (Settings.Default.frmSquadHome == false || Settings.Default.frmSquadGuest == false)
            {
                btnExit.IsEnabled = false;
            }

            // This check runs after the squad check, so a sealed match always re-enables Exit.
            // Print, Seal and New Game keep their XAML state.
            if (Core.SessionController.Instance.CurrentSim.Sealed == true || Core.SessionController.Instance.CurrentSim.EmergencySealed == true)
            {
                btnHomeTeam.IsEnabled = false;
                btnGuestTeam.IsEnabled = false;
                btnOfficials.IsEnabled = false;
                btnGameRunning.IsEnabled = false;
                btnResult.IsEnabled = false;
                btnExit.IsEnabled = true;
            }
        }

        private void btnNewGame_Click(object sender, RoutedEventArgs e)
        {
            Start start = new Start();
            start.Show();
            Close();
        }
    }
}
