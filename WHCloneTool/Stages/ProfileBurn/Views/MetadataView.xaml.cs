/*
 * A window that hides when closed, unless it was closed with force, so the same instance can be
 * shown again.
 */
namespace CloneTool.Stages.ProfileBurn.Views
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    /// <summary>
    /// Interaction logic for MetadataView.xaml
    /// </summary>
    public partial class MetadataView : Window
    {
        bool _forceClose = false;
        public MetadataView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Cancelling the close and hiding keeps the window reusable.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (_forceClose) return;
            e.Cancel = true;
            Hide();
        }
        new public void Close(bool force)
        {
            _forceClose = force;
            base.Close();
        }
    }
}
