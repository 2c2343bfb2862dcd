using System.Windows;

namespace Peripherals.Stages.Views
{
    /// <summary>
    /// Interaction logic for VideoView.xaml
    /// </summary>
    public partial class VideoView : Window
    {
        /// <summary>
        /// The window holds no logic; it takes its DataContext from the peripherals view before
        /// being shown.
        /// </summary>
        public VideoView()
        {
            InitializeComponent();
        }
    }
}
