/*
 * Code-behind for the profile selection control. It hooks a Loaded handler and filters typed input
 * so that text boxes wired to it accept only digits, dots and minus signs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.ComponentModel;

namespace Apps.SharedStages.FishEye.ProfileSelection.Views
{
    /// <summary>
    /// Interaction logic for ProfileSelectionView.xaml
    /// </summary>
    public partial class ProfileSelectionView : UserControl
    {
        public ProfileSelectionView()
        {
            InitializeComponent();
            this.Loaded += ProfileBurnView_Loaded;
        }

        private void ProfileBurnView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void CalibModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SliderReversed")
			{
            }
        }
    

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            // Setting Handled to true rejects the typed text if it has any character other than
            // 0-9, '.' or '-'. For example, "1a" is blocked and "-3.5" passes. Only the new text
            // is tested, not the box's full content.
            e.Handled = Regex.IsMatch(e.Text, "[^0-9.-]+");
        }
    }
}
