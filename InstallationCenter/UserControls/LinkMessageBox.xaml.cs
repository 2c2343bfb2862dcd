/*
 * Shows a modal message box whose text can end with a clickable link that opens a URL through the
 * shell. The static Show method builds the window, fills its text block, configures the buttons
 * and blocks on ShowDialog. It then returns the result recorded by the button handlers.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;

namespace InstallationCenter.UserControls
{
    public partial class LinkMessageBox : Window
    {
        private string _url;
        /// <summary>
        /// Stays None when the dialog is closed without either button, for example from the title
        /// bar, and Show returns that value.
        /// </summary>
        private MessageBoxResult _result = MessageBoxResult.None;

        public LinkMessageBox()
        {
            InitializeComponent();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            _result = MessageBoxResult.OK;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            _result = MessageBoxResult.Cancel;
            Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(_url))
                {
                    // UseShellExecute lets the system open the URL with its default handler. Any
                    // exception from the launch is swallowed, so a failed link leaves the dialog
                    // open and unchanged.
                    var psi = new ProcessStartInfo(_url) { UseShellExecute = true };
                    Process.Start(psi);
                }
            }
            catch (Exception)
            {
                // Ignore URL launch failures
            }
        }

        public static MessageBoxResult Show(Window owner, string message, string caption, string linkText, string url, string tooltipText = null, MessageBoxButton buttons = MessageBoxButton.OK)
        {
            // _url can be set in the initializer because Show is inside the class. The hyperlink
            // handler reads it later.
            var msgBox = new LinkMessageBox
            {
                Owner = owner,
                Title = caption,
                _url = url
            };

            // Clear existing content
            msgBox.TxtMessage.Inlines.Clear();

            // Add message text
            msgBox.TxtMessage.Inlines.Add(new Run(message));

            // Add link if provided
            if (!string.IsNullOrEmpty(linkText) && !string.IsNullOrEmpty(url))
            {
                // The space keeps the link text from running into the end of the message.
                msgBox.TxtMessage.Inlines.Add(new Run(" "));

                var hyperlink = new Hyperlink(new Run(linkText));
                hyperlink.Click += msgBox.Hyperlink_Click;

                // Set tooltip
                hyperlink.ToolTip = string.IsNullOrEmpty(tooltipText) ? linkText : tooltipText;

                msgBox.TxtMessage.Inlines.Add(hyperlink);
            }

            // Configure buttons
            if (buttons == MessageBoxButton.OK)
            {
                // Only MessageBoxButton.OK hides Cancel and every other value shows it. The result
                // can still only be OK, Cancel or None.
                msgBox.BtnCancel.Visibility = Visibility.Collapsed;
            }
            else
            {
                msgBox.BtnCancel.Visibility = Visibility.Visible;
            }

            // Show dialog
            msgBox.ShowDialog();
            return msgBox._result;
        }
    }
}
