using System.Windows.Controls;

namespace Apps.SharedStages.ConnectToSeeQ.Views
{
    /// <summary>
    /// Interaction logic for ConnectToSeeQView.xaml
    /// </summary>
    public partial class ConnectToSeeQView : UserControl
    {
        /// <summary>
        /// Only loads the XAML layout.
        /// </summary>
        public ConnectToSeeQView()
        {
            InitializeComponent();
        }
    }
}
