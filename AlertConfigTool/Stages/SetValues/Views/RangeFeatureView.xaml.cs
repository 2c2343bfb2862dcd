using System.Windows.Controls;

namespace AlertConfig.Stages.SetValues.Views
{
    /// <summary>
    /// Interaction logic for RangeFeatureView.xaml
    /// </summary>
    public partial class RangeFeatureView: UserControl
    {
        /// <summary>
        /// Only loads the XAML layout; there is no other code-behind.
        /// </summary>
        public RangeFeatureView()
        {
            this.InitializeComponent();
        }
    }
}
