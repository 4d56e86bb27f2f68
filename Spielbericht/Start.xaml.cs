/*
 * Start window that offers a new match, opening a saved .sim file, or quitting. When the session
 * is offline or has no login, only the offline open button stays visible. Opening a file reads it
 * into SessionController.Instance.CurrentMatch and then shows either the Sealing or the Menue
 * window, depending on the session's CurrentSim flags.
 */
using Microsoft.Win32;
using EvraFen.ESB;
using Spielbericht.Core;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Spielbericht
{
    /// <summary>
    /// Interaktionslogik für Start.xaml
    /// </summary>
    public partial class Start : Window
    {
        private readonly SimCreator _simCreator = new SimCreator();

        public Start()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shutdown ends the application, not just this window.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

            this.Close();
            Application.Current.Shutdown();
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            var innerNewGame = new NewGame();
            this.Close();
            innerNewGame.ShowDialog();

        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {

            // Created first so the dialog's initial directory exists.
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "/SIM/"))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "/SIM/");
            }

            var openFileDialog = new OpenFileDialog
            {
                Filter = "SIM Dateien (*.sim)|*.sim",
                FilterIndex = 2,
                RestoreDirectory = true,
                InitialDirectory = AppDomain.CurrentDomain.BaseDirectory + @"SIM\"
            };


            if (openFileDialog.ShowDialog() != true)
                return;

            try
            {
                // The stream from OpenFile is disposed when the using block ends, while
                // readSimFile is given the file name.
                using (openFileDialog.OpenFile())
                {


                    var match = _simCreator.readSimFile(openFileDialog.FileName);
                    // Stored before the null check, so a failed read leaves CurrentMatch null.
                    SessionController.Instance.CurrentMatch = match;

                    if (match != null)
                    {
                        // A sealed or emergency-sealed match goes to the Sealing window, and any
                        // other match goes to the menu.
                        if (SessionController.Instance.CurrentSim.Sealed || SessionController.Instance.CurrentSim.EmergencySealed)
                        {
                            var sealing = new Sealing();
                            sealing.Show();
                            this.Close();
                        }
                        else
                        {
                            var menue = new Menue();
                            menue.Show();
                            this.Close();
                        }

                    }
                    else
                    {
                        MessageBox.Show("Die Datei entspricht nicht dem Gültigen Format!");
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception thrown while reading the file or opening the next window is shown
                // with its message.
                MessageBox.Show("Die Datei entspricht nicht dem Gültigen Format! \r\n" + ex.Message);
            }


        }

        private void gridStart_Loaded(object sender, RoutedEventArgs e)
        {
            // Offline or not logged in: the online new and open buttons are hidden and the offline
            // open button is shown.
            if (!SessionController.Instance.online || SessionController.Instance.Login == null)
            {
                BtnNewGame.Visibility = Visibility.Hidden;
                btnOpenGame.Visibility = Visibility.Hidden;
                btnOpenGame_Offline.Visibility = Visibility.Visible;
            }
        }
    }
}
