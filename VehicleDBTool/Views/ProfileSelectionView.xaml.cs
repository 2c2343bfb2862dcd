/*
 * Code-behind that only loads the profile selection control's XAML and holds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace VehicleDB.Views
{
    /// <summary>
    /// Interaction logic for ProfileSelectionView.xaml
    /// </summary>
    public partial class ProfileSelectionView : UserControl
    {
        public ProfileSelectionView()
        {
            InitializeComponent();
        }
    }
}
