using EvraFen.ESB;
using Spielbericht.Core;
using System;
using System.Net.NetworkInformation;
using System.Windows;

namespace Spielbericht
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With both fields filled the login is kept for the server's requests; with one left empty
        /// Start offers only opening a saved file. A ping decides online, as in Sealing.
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            if (txtLogin.Text != "" && txtPassword.Password != "")
            {
                SessionController.Instance.Login = new LoginEnvelope { Login = txtLogin.Text, Password = txtPassword.Password };
            }

            try
            {
                using (var ping = new Ping())
                {
                    SessionController.Instance.online = ping.Send(Properties.Settings.Default.PingAddress).Status == IPStatus.Success;
                }
            }
            catch (Exception)
            {
                SessionController.Instance.online = false;
            }

            Start start = new Start();
            start.Show();
            Close();
        }
    }
}
