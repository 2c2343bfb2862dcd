/*
 * Lets the user pick one server from a combo box. The caller shows the window and then reads
 * Selected, which stays null if the window is closed by Cancel or without choosing.
 */
using AlvoMex;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace InstallationCenter
{
    /// <summary>
    /// Interaction logic for SelectServerWindow.xaml
    /// </summary>
    public partial class SelectServerWindow : Window
    {
        /// <summary>
        /// Set only by the OK handler, to the chosen item.
        /// </summary>
        public ServerData Selected;

        public SelectServerWindow(List<ServerData> servers)
        {
            InitializeComponent();
            this.cboServer.ItemsSource = servers;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (this.cboServer.SelectedItem != null)
            {
                this.Selected = this.cboServer.SelectedItem as ServerData;
                this.Close();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void cboServer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any selection change enables OK, and nothing disables it again, so the OK handler
            // still checks for a null selection.
            this.btnOK.IsEnabled = true;
        }
    }
}
