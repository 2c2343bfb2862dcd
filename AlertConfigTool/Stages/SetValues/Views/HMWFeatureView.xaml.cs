using System.Windows.Controls;

namespace AlertConfig.Stages.SetValues.Views
{
    /// <summary>
    /// Interaction logic for HMWFeatureView.xaml
    /// </summary>
    public partial class HMWFeatureView: UserControl
    {
        /// <summary>
        /// Only loads the XAML layout; there is no other code-behind.
        /// </summary>
        public HMWFeatureView()
        {
            this.InitializeComponent();
        }
    }
}
