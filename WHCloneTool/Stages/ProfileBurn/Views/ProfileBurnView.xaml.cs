/*
 * The burn stage's user control; CloneToolWindow sets its DataContext to ProfileBurnViewModel.
 */
namespace CloneTool.Stages.ProfileBurn.Views
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ProfileBurnView.xaml
    /// </summary>
    public partial class ProfileBurnView : UserControl
    {
        public ProfileBurnView()
        {
            InitializeComponent();
        }
    }
}
