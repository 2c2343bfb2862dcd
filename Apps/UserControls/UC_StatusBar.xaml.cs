/*
 * Shows user, serial number, vehicle and server fields in a status bar, along with a reconnect
 * button and a support button. UpdateLabels fills the fields and, for the checklist field, records
 * a file path that the support button later opens. The reconnect button first reconnects through
 * an MT_SeeQConnection built on TAPILAN_Wrapper.Instance; on success it runs whichever reconnect
 * callbacks the host assigned and reports the final result in a message box.
 */
using Apps;
using AlvoMex;
using IxteVos;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using TAPILAN;
using TAPILAN.Structs;

namespace Apps.UserControls
{
    /// <summary>
    /// Interaction logic for UC_StatusBar.xaml
    /// </summary>
    public partial class UC_StatusBar : UserControl
    {
        private MT_SeeQConnection _mtSeeQConnection; 

        /// <summary>
        /// Optional callbacks set by the host; after a successful reconnect, both run, the
        /// synchronous one first.
        /// </summary>
        public Callback_Reconnect CB_Reconnect;
        public Callback_ReconnectAsync CB_ReconnectAsync;

        /// <summary>
        /// Time of the last support launch; MinValue lets the first click through.
        /// </summary>
        private DateTime dtStart = DateTime.MinValue;
        /// <summary>
        /// File opened by the support button; it is set only when UpdateLabels receives an existing
        /// checklist file.
        /// </summary>
        private string _path;

        public UC_StatusBar()
        {
            InitializeComponent();
            tb_UsernameTitle.Text = this.FindResource("UserName")?.ToString() + ":";
            tb_SNTitle.Text = this.FindResource("SerialNumber")?.ToString() + ":";
            tb_VehicleTitle.Text = this.FindResource("SelectedVehicle")?.ToString() + ":";
            _mtSeeQConnection = new MT_SeeQConnection(TAPILAN_Wrapper.Instance);
            // Collapsed takes no layout space until UpdateReconnectButton shows the button; hiding
            // it there uses Hidden, which keeps its space.
            tb_Reconnect.Visibility = Visibility.Collapsed;
            this.Loaded += GUIBuilder;
        }

        private void GUIBuilder(object sender, RoutedEventArgs e)
        {
            this.UpdateLayout();
        }

        public void UpdateLabels(StatusBarField_e field, string fieldText)
        {
            switch (field)
            {
                case StatusBarField_e.FIELD_USERNAME:
                    tb_Username.Text = fieldText;
                    break;
                case StatusBarField_e.FIELD_SN:
                    tb_SN.Text = fieldText;
                    break;
                case StatusBarField_e.FIELD_VEHICLE:
                    tb_Vehicle.Text = fieldText;
                    break;
                case StatusBarField_e.FIELD_SERVERURL:
                    if (!String.IsNullOrEmpty(fieldText))
                    {
                        tb_ServerUrl.Visibility = Visibility.Visible;
                        tb_ServerUrl.Text = fieldText;
                    }
                    else tb_ServerUrl.Visibility = Visibility.Collapsed;
                    break;
                case StatusBarField_e.FIELD_CHECKLIST:
                    string path = fieldText;
                    // A missing file hides the support button but keeps the previous _path.
                    if (File.Exists(path))
                    {
                        tb_Support.Visibility = Visibility.Visible;
                        _path = path;
                    }
                    else tb_Support.Visibility = Visibility.Hidden;
                    break;
            }
        }
        public void UpdateReconnectButton(bool display)
        {
            tb_Reconnect.Visibility = display ? Visibility.Visible : Visibility.Hidden;
        }
        private async void btn_Reconnect_Click(object sender, RoutedEventArgs e)
        {
            // Each step overwrites res, so the message reflects the last step that ran: with both
            // callbacks set, the async callback's result decides it, and a failed reconnect skips
            // both callbacks.
            var res = _mtSeeQConnection.Reconnect();
            if (res == TAPI_result_e.TAPI_RES_OK)
            {
                if (CB_Reconnect != null)
                    res = CB_Reconnect();
                if (CB_ReconnectAsync != null)
                    res = await CB_ReconnectAsync();
            }
            
            // Passing the hosting window as owner ties the message boxes below to it.
            var parentWindow = Window.GetWindow(this);
            if (res == TAPI_result_e.TAPI_RES_OK)
            {
                MessageBox.Show(parentWindow, this.FindResource("ReconnectSuccess").ToString(), this.FindResource("Reconnect").ToString(), MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.Show(parentWindow, this.FindResource("ReconnectFail").ToString(), this.FindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            
        }

        private void btn_Support_Click(object sender, RoutedEventArgs e)
        {
            // Debounces launches by ignoring clicks within three seconds of the last one: clicks
            // at 0 s and 2 s open the file once, and a third click at 4 s opens it again.
            double sec = (DateTime.Now - dtStart).TotalSeconds;
            if (sec > 3)
            {
                dtStart = DateTime.Now;
                System.Diagnostics.Process.Start(_path);
            }
        }

        
    }
}
